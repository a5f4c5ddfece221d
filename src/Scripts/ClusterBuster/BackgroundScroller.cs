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
            if (mat)
            {
                mat.mainTextureOffset = Vector2.zero;
            }
        }
        void Update()
        {
            for (int i = 0; i < backgrounds.Count; i++)
            {
                GameObject g = backgrounds[i];
                g.transform.Translate(0, -player.GetMovement().y, 0, Space.World);
                if (g.transform.position.y > Mathf.Abs(g.transform.localScale.y))
                {
                    GameObject otherBackground = i == 1 ? backgrounds[0] : backgrounds[1];
                    g.transform.position = new Vector3(g.transform.position.x, otherBackground.transform.position.y - Mathf.Abs(g.transform.localScale.y) + 50, g.transform.position.z);
                }
                else if (g.transform.position.y < -Mathf.Abs(g.transform.localScale.y))
                {
                    GameObject otherBackground = i == 1 ? backgrounds[0] : backgrounds[1];
                    g.transform.position = new Vector3(g.transform.position.x, otherBackground.transform.position.y + Mathf.Abs(g.transform.localScale.y) - 50, g.transform.position.z);
                }

                if (mat)
                {
                    mat.mainTextureOffset += new Vector2(0.5f * player.GetMovement().x / g.transform.localScale.x / transform.localScale.x, 0);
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
