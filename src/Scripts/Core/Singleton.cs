using UnityEngine;

// The one T of the app: found in the loaded scenes, or made on first use on a new GameObject
// named after T that is kept across scene loads.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T _instance;

    public static T instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<T>();
                if (_instance == null) {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
            }
            return _instance;
        }
    }
}
