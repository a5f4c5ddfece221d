using UnityEngine;

namespace LaserLightPanic
{
    /// <summary>
    /// The SuperShot is the super bullet, but it will scale up and be based on the distance from the top of the map instead of the bottom
    /// as seen by it's prefab
    /// </summary>
	public class SuperShot : Bullet
	{
        private AnimationLayer animation;

		// Use this for initialization
		void Awake()
		{
            // Cached once on wake, before any Start or Update.
            animation = GetComponent<AnimationLayer>();
		}

		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}
    }
}
