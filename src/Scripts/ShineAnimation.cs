/*
 * Slides the object along local x from its start to endX over and over. After delay seconds it
 * moves linearly over moveTime, then the timer resets and it jumps back to the start.
 */
using UnityEngine;

public class ShineAnimation : MonoBehaviour {

	public int delay;

	public float moveTime;

	private float time;

	private float startX;
	public float endX;

	private float moveDistance;

	// Use this for initialization
	void Start () {
		startX = transform.localPosition.x;
		moveDistance = endX - startX;
	}

	void Update()
	{
		time += Time.deltaTime;
		if (time > delay)
		{
			transform.localPosition = new Vector3(startX + moveDistance * (time - delay) / moveTime, transform.localPosition.y, transform.localPosition.z);
			if (time - delay >= moveTime)
			{
				time = 0;
			}
		}
	}
}
