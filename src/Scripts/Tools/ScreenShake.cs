using UnityEngine;

// On the main camera: shakes an object (the camera by default) by offsetting its position around where
// it would be, so other scripts can keep moving it. StartShake makes a shake that fades out over its
// duration; SetShake holds a steady shake until it is set again (Vector2.zero stops it).
public class ScreenShake : MonoBehaviour {

    // Settings: shakes also vibrate the device. Saved as "vibrate" by SettingsUI, read back by ProgressTracker.Init.
    public static bool SHOULD_VIBRATE = true;

    private GameObject shakeObject;
    private Vector2 shakeAmount;
    private float shakeDuration;
    private float shakeTimeLeft;
    private Vector2 steadyShake;
    private Vector3 appliedOffset;

    public GameObject GetShakeObject() {
        return gameObject;
    }

    public void StartShake(Vector2 amount, float duration, GameObject obj = null) {
        GameObject target = obj != null ? obj : GetShakeObject();
        if (target != shakeObject) {
            RemoveOffset();
            shakeObject = target;
        }
        shakeAmount = amount;
        shakeDuration = duration;
        shakeTimeLeft = duration;
        Vibrate();
    }

    public void SetShake(Vector2 shake, bool vibrate = false) {
        if (shakeObject == null || shakeTimeLeft <= 0) {
            RemoveOffset();
            shakeObject = GetShakeObject();
        }
        steadyShake = shake;
        if (vibrate) {
            Vibrate();
        }
    }

    private void Vibrate() {
        if (SHOULD_VIBRATE) {
            Handheld.Vibrate();
        }
    }

    private void RemoveOffset() {
        if (shakeObject != null) {
            shakeObject.transform.position -= appliedOffset;
        }
        appliedOffset = Vector3.zero;
    }

    void LateUpdate() {
        if (shakeObject == null) {
            return;
        }
        RemoveOffset();

        Vector2 offset = steadyShake;
        if (shakeTimeLeft > 0) {
            shakeTimeLeft -= Time.deltaTime;
            float strength = Mathf.Max(0f, shakeTimeLeft) / shakeDuration;
            Vector2 random = Random.insideUnitCircle;
            offset += new Vector2(random.x * shakeAmount.x, random.y * shakeAmount.y) * strength;
        }

        appliedOffset = new Vector3(offset.x, offset.y, 0);
        shakeObject.transform.position += appliedOffset;
    }
}
