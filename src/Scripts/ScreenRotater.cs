/*
 * Keeps the game in either landscape or portrait, and tracks whether the screen has actually
 * reached that orientation. SetOrientation limits autorotation to the two orientations of the
 * chosen kind. Unless orientation popups are on, it also forces the screen into a matching
 * orientation, then hands control back to autorotation 0.75 s later. With popups on, the screen
 * goes straight to autorotation. Update records the last landscape and last portrait orientations
 * the screen took, and sets the flag that IsOrientationCorrect returns once the screen matches the
 * request.
 */
using UnityEngine;

public class ScreenRotater : Singleton<ScreenRotater>
{
	/// <summary>
	/// SetOrientation treats any value other than LandscapeLeft as portrait. IsPortrait, however,
	/// is true only for exactly Portrait.
	/// </summary>
	private ScreenOrientation setOrientation;
	public bool useOrientationPopups;
	private bool correctOrientation = false;

	private ScreenOrientation lastLandscape = ScreenOrientation.LandscapeLeft;
	private ScreenOrientation lastPortrait = ScreenOrientation.Portrait;

	public void SetOrientation(ScreenOrientation orientation, bool allowAutoRotation = true)
	{
		this.setOrientation = orientation;
		// Stays false until Update sees a matching Screen.orientation.
		correctOrientation = false;
		if (orientation == ScreenOrientation.LandscapeLeft)
		{
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;

			if (!useOrientationPopups)
			{
				// If the device is not held landscape (for example lying flat), the last landscape
				// side seen is restored. Otherwise the screen follows the device's side if it
				// isn't already landscape.
				if (Input.deviceOrientation != DeviceOrientation.LandscapeLeft && Input.deviceOrientation != DeviceOrientation.LandscapeRight)
				{
					Screen.orientation = lastLandscape;
				}
				else if (Screen.orientation != ScreenOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeRight)
				{
					Screen.orientation = Input.deviceOrientation == DeviceOrientation.LandscapeLeft ? ScreenOrientation.LandscapeLeft : ScreenOrientation.LandscapeRight;
				}
			}
		}
		else
		{

			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;

			if (!useOrientationPopups)
			{
				if (Input.deviceOrientation != DeviceOrientation.Portrait && Input.deviceOrientation != DeviceOrientation.PortraitUpsideDown)
				{
					Screen.orientation = lastPortrait;
				}
				else if (Screen.orientation != ScreenOrientation.Portrait && Screen.orientation != ScreenOrientation.PortraitUpsideDown)
				{
					Screen.orientation = Input.deviceOrientation == DeviceOrientation.Portrait ? ScreenOrientation.Portrait : ScreenOrientation.PortraitUpsideDown;
				}
			}
		}

		if (useOrientationPopups)
		{
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
		else if (allowAutoRotation)
		{
			// Started by name. Each call starts another copy without stopping earlier ones.
			StartCoroutine("WaittoReEnableAutoRotate");
		}
	}

	public bool IsLandscape()
	{
		return setOrientation == ScreenOrientation.LandscapeLeft;
	}

	public bool IsPortrait()
	{
		return setOrientation == ScreenOrientation.Portrait;
	}

	public ScreenOrientation GetSetOrientation()
	{
		return setOrientation;
	}

	System.Collections.IEnumerator WaittoReEnableAutoRotate()
	{

		// The wait uses scaled game time, so it lengthens or shortens with Time.timeScale.
		float endtime = Time.time + 0.75f;
		while (Time.time < endtime)
		{
			yield return null;
		}
		// AutoRotation now moves only between the two orientations that SetOrientation allowed.
		Screen.orientation = ScreenOrientation.AutoRotation;
	}

	public bool IsOrientationCorrect()
	{
		return correctOrientation;
	}

	private void Update()
	{
		// Once set, correctOrientation stays true even if the screen later turns away. Only the
		// next SetOrientation clears it.
		if (setOrientation == ScreenOrientation.Portrait)
		{
			if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
			{
				lastPortrait = Screen.orientation;
				correctOrientation = true;
			}
		}

		if (setOrientation == ScreenOrientation.LandscapeLeft)
		{
			if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				lastLandscape = Screen.orientation;
				correctOrientation = true;
			}
		}
	}
}
