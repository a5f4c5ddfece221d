/*
 * Keeps the camera at its starting offset from the target and zooms out while the player boosts.
 */
using UnityEngine;

namespace ClusterBuster
{
    public class CameraFollower : MonoBehaviour
    {
        [SerializeField]
        Transform target;
        Vector3 offset;

        float startingCameraSize;
        float tweenValue = 0;


        void Awake()
        {
            offset = transform.position - target.position;
        }
        void Start()
        {
            startingCameraSize = Camera.main.orthographicSize;
        }

        void Update()
        {
            transform.position = target.position + offset;
            if (GameManager.instance.playerInput.boosting)
            {
                // tweenValue moves from 0 to 1 over one second of boosting and back over one
                // second without, so a starting size of 500 eases up to 600.
                tweenValue = Mathf.Min(1, tweenValue + GameManager.instance.deltaTime);
            }
            else
            {
                tweenValue = Mathf.Max(0, tweenValue - GameManager.instance.deltaTime);
            }
            Camera.main.orthographicSize = LeanTween.linear(startingCameraSize, startingCameraSize * 1.2f, tweenValue);
        }
    }
}
