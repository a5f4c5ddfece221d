/*
 * Keeps the GameObject this is attached to alive across scene loads, starting from its Awake.
 */
using UnityEngine;

public class SetDontDestroy : MonoBehaviour {
    private void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}
