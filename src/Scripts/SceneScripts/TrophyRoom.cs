/*
 * Trophy room menu: forces landscape and offers reset and unlock-all actions that reload this
 * scene to show the result. Holding Escape returns to game selection.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TrophyRoom : MenuController {

	private void Awake()
	{
		if (!Singleton<ScreenRotater>.instance.IsLandscape())
			Singleton<ScreenRotater>.instance.SetOrientation(ScreenOrientation.LandscapeLeft);
	}

	public void ResetTrophies()
	{
		TrophyController.ResetTrophies();

		ChangeScene("TrophyRoom");
	}

	public void UnlockTrophies()
	{
		TrophyController.UnlockAllTrophies();

		ChangeScene("TrophyRoom");
	}

	private void Update()
	{
		if (Input.GetKey(KeyCode.Escape))
		{
			ChangeScene("GameSelectionMenu");
		}
	}
}
