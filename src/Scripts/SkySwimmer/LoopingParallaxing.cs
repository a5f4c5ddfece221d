/*
 * Scrolls a material's texture offset horizontally at speed per second for a looping background.
 * With useBothAxis, it also shifts the vertical offset by the player's direction times speed,
 * divided by this object's y scale. The offset is reset to zero on start and on quit.
 */
using UnityEngine;

namespace SkySwimmer {
    public class LoopingParallaxing : MonoBehaviour {

        public float speed;
        public float position;

        public Material mat;

        [SerializeField]
        bool useBothAxis;

        void Start () {
            mat.mainTextureOffset = Vector2.zero;
        }

        void Update () {
            position += speed * GameManager.instance.deltaTime;
            // Wrapping keeps the value near 0 to 1; e.g. 1.02 becomes 0.02.
            if (position > 1) {
                position--;
            }

            if (useBothAxis) {
                mat.mainTextureOffset = new Vector2(position, mat.mainTextureOffset.y + GameManager.instance.player.GetDirection() * GameManager.instance.player.speed * GameManager.instance.deltaTime/ transform.localScale.y);
            } else {
                mat.mainTextureOffset = new Vector2(position, 0);
            }
        }

        void OnApplicationQuit () {
            mat.mainTextureOffset = Vector2.zero;
        }
    }
}
