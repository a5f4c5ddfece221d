/*
 * Runs the main menu. On the first load it initializes the scene manager and the progress, ticket,
 * trophy and highscore stores. It also syncs the orientation popup toggle and floats a decorative
 * object up and down without end. Buttons forward to scene changes, tutorial resets, data removal,
 * a delayed external link and quitting. Escape opens an exit confirmation, and another Escape
 * while that popup is visible quits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MainMenuManager : MenuController
{
	public GameObject floatingSteven;
	public Toggle toggle;
	public GameObject popupPrefab;

	private PopupController exitPopup;

	private int enableDelay = 0;

	private void Awake()
	{
		// The IsInitialized guard keeps the one-time setup from repeating each time this menu
		// scene loads again.
		if (!Singleton<SceneManagerCustom>.instance.IsInitialized())
		{
			Singleton<SceneManagerCustom>.instance.Init();
			ProgressTracker.Init();
			TicketKeeper.Init();
			TrophyController.Init();
			HighscoreKeeper.InitHighscores();
		}

		toggle.isOn = Singleton<ScreenRotater>.instance.useOrientationPopups;

		if (!Singleton<ScreenRotater>.instance.IsLandscape())
			Singleton<ScreenRotater>.instance.SetOrientation(ScreenOrientation.LandscapeLeft);

		// Rises 50 units over 4 seconds and returns, ping-ponging forever (-1 loops).
		LeanTween.moveY(floatingSteven, floatingSteven.transform.position.y + 50f, 4f).setLoopPingPong(-1).setEaseInOutSine();
	}

	public void ResetTutorials()
	{
		// Writing 0 to each per-game tutorial key makes those tutorials show again.
		ProgressTracker.SaveInt("LionSavannahRace_tutorial", 0);
		ProgressTracker.SaveInt("GauntletSmash_tutorial", 0);
		ProgressTracker.SaveInt("SkySwimmer_tutorial", 0);
		ProgressTracker.SaveInt("MeepMorpMaster_tutorial", 0);
		ProgressTracker.SaveInt("BugHunt_tutorial", 0);
		ProgressTracker.SaveInt("ClusterBuster_tutorial", 0);
		ProgressTracker.SaveInt("KindergartenClimber_tutorial", 0);
		ProgressTracker.SaveInt("SwordTraining_tutorial", 0);
	}

	public void PlayMoreGames()
	{
		StartCoroutine(LaunchPlayMoreGamesAfterSound());
	}

	IEnumerator LaunchPlayMoreGamesAfterSound()
	{
		yield return new WaitForSeconds(0.25f);

		Application.OpenURL("http://www.tallavex.com/mobile/");
	}

	public void StartGame(string sceneName)
	{
		ChangeScene(sceneName);
	}

	public void StartPressed()
	{
		ChangeScene("GameSelectionMenu");
	}

	public void RemoveSavedData()
	{
		ProgressTracker.RemoveAllData();
	}

	public void ExitGame()
	{
		Application.Quit();
	}

	public void ChangeUseOrientationPopup(Toggle toggle)
	{
		Singleton<ScreenRotater>.instance.useOrientationPopups = toggle.isOn;
	}


	private void Update()
	{
		// Escape is ignored until more than two Update calls have passed since load or since the
		// popup was spawned, because enableDelay is reset to 0 then.
		if (Input.GetKeyDown(KeyCode.Escape) && enableDelay > 2)
		{
			if (exitPopup == null || !exitPopup.gameObject.activeInHierarchy)
			{
				exitPopup = ObjectPool.SpawnGameObject<PopupController>(popupPrefab);
				exitPopup.ConfigurePopup("Are you sure you want to exit?", () =>
				{
					ExitGame();
				}, () =>
				{
				});
				enableDelay = 0;
			}
			else
			{
				ExitGame();
			}
		}
		enableDelay++;
	}
}
