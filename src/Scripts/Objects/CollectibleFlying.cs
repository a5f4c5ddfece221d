using UnityEngine;

// On a collectible: once picked up it flies to its counter on screen (e.g. the ticket container),
// then goes back to the object pool.
public class CollectibleFlying : MonoBehaviour {

    public void StartFlying(GameObject obj, GameObject target, float duration = 0.5f) {
        // Picked up already: no more hits while it flies
        Collider2D col = obj.GetComponent<Collider2D>();
        if (col != null) {
            col.enabled = false;
        }

        LeanTween.move(obj, target.transform.position, duration).setEaseInOutQuad().setOnComplete(() => {
            if (col != null) {
                col.enabled = true;
            }
            // Not if something else has put it back in the pool already
            if (obj.activeSelf) {
                ObjectPool.RemoveObject(obj);
            }
        });
    }
}
