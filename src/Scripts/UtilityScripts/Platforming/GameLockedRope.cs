/*
 * Hides the rope once its game is unlocked, checked at Start and whenever UpdateStatus is called.
 */
using UnityEngine;

public class GameLockedRope : MonoBehaviour {

    public string game;

    void Start() {
        if (GameLocker.instance[game]) {
            gameObject.SetActive(false);
        }
    }

    public void UpdateStatus() {
        if (GameLocker.instance[game]) {
            gameObject.SetActive(false);
        }
    }
}
