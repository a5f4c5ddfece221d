using UnityEngine;
using TMPro;

// The loading screen. One sits in the first menu scene; SceneManagerCustom.Init keeps it (inactive) across
// scenes as the template. AddCopyToCanvas shows a copy on top of the current scene's canvas, which goes
// away with that scene when the next one is activated, or by RemoveCopyFromCanvas.
public class LoadingScreen : MonoBehaviour {

    public TMP_Text progressText;
    public GameObject orientationPopUp;
    public TMP_Text orientationText;

    private LoadingScreen copy;

    public void AddCopyToCanvas() {
        if (copy == null) {
            copy = Instantiate(gameObject).GetComponent<LoadingScreen>();
            copy.name = name;
        }
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null) {
            copy.transform.SetParent(canvas.transform, false);
            copy.transform.SetAsLastSibling();
        }
        copy.gameObject.SetActive(true);
        copy.orientationPopUp.SetActive(false);
        UpdateProgress(0f);
    }

    public void UpdateProgress(float percent) {
        if (copy != null) {
            copy.progressText.text = "Loading... " + Mathf.RoundToInt(percent) + "%";
        }
    }

    // Asks the player to turn the device to the orientation the next screen needs
    public void ShowOrientationPopUp(string orientation) {
        if (copy == null) {
            return;
        }
        copy.orientationPopUp.SetActive(true);
        copy.orientationText.text = "Please rotate your device to " + (orientation.StartsWith("Portrait") ? "portrait" : "landscape");
    }

    public void RemoveCopyFromCanvas() {
        if (copy != null) {
            Destroy(copy.gameObject);
            copy = null;
        }
    }
}
