/*
 * Scrolls two background pieces against the player's vertical movement and leapfrogs them into an
 * endless backdrop, while a material offset scrolls horizontally. It reads PlayerInput.GetMovement
 * each frame, and only backgrounds 0 and 1 take part in leapfrogging.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClusterBuster
{
    public class BackgroundScroller : MonoBehaviour
    {

        public List<GameObject> backgrounds;
        [SerializeField]
        PlayerInput player;


        public Material mat;

        void Start()
        {
            // The offset is zeroed here and on quit because it is changed at runtime, so each run
            // starts and ends from zero.
            if (mat)
            {
                mat.mainTextureOffset = Vector2.zero;
            }
        }
        void Update()
        {
            for (int i = 0; i < backgrounds.Count; i++)
            {
                GameObject background = backgrounds[i];
                background.transform.Translate(0, -player.GetMovement().y, 0, Space.World);
                // A piece that has moved more than its own height above zero is placed below the
                // other piece with 50 units of overlap; with height 1000 and the other piece at
                // 200, it lands at -750.
                if (background.transform.position.y > Mathf.Abs(background.transform.localScale.y))
                {
                    GameObject otherBackground = i == 1 ? backgrounds[0] : backgrounds[1];
                    background.transform.position = new Vector3(background.transform.position.x, otherBackground.transform.position.y - Mathf.Abs(background.transform.localScale.y) + 50, background.transform.position.z);
                }
                else if (background.transform.position.y < -Mathf.Abs(background.transform.localScale.y))
                {
                    GameObject otherBackground = i == 1 ? backgrounds[0] : backgrounds[1];
                    background.transform.position = new Vector3(background.transform.position.x, otherBackground.transform.position.y + Mathf.Abs(background.transform.localScale.y) - 50, background.transform.position.z);
                }

                if (mat)
                {
                    // This runs inside the loop, so the offset advances once per background each
                    // frame.
                    mat.mainTextureOffset += new Vector2(0.5f * player.GetMovement().x / background.transform.localScale.x / transform.localScale.x, 0);
                }
            }
        }

        private void OnApplicationQuit()
        {
            if (mat)
            {
                mat.mainTextureOffset = Vector2.zero;
            }
        }
    }
}
