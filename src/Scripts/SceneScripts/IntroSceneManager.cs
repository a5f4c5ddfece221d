/*
 * Forces landscape-left orientation on load if the screen isn't already landscape.
 */
using UnityEngine;

public class IntroSceneManager : MenuController {

	private void Awake()
	{
		if (!Singleton<ScreenRotater>.instance.IsLandscape())
			Singleton<ScreenRotater>.instance.SetOrientation(ScreenOrientation.LandscapeLeft);
	}
}
