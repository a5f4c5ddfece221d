using UnityEngine;

namespace SkySwimmer {
    public class CameraFollower : MonoBehaviour {
        [SerializeField] private Transform target;

        // only floats needed since it's only a 2d game, and its only the maps y size that needs to be checked
        private Vector2 cameraSize;

        void Start() {
            // Gives the world position of the top-right screen corner. It is used as the
            // half-extent, which holds only while the camera is centred on the origin at Start.
            cameraSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        }

        void Update() {
            float change = target.position.y - transform.position.y;
            // Clamps the target height so the view edge never passes the map's vertical bounds.
            if (target.position.y - cameraSize.y <= GameManager.instance.GetMapSize().min.y) {
                change = GameManager.instance.GetMapSize().min.y + cameraSize.y - transform.position.y;
            }
            else if (target.position.y + cameraSize.y >= GameManager.instance.GetMapSize().max.y) {
                change = GameManager.instance.GetMapSize().max.y - cameraSize.y - transform.position.y;
            }

            // otherwise wise it's can potentially be too slow when framerate is high (for example if player is far away from the adjustment point)
            transform.Translate(0, 10 * change * GameManager.instance.deltaTime, 0);
        }
    }
}
