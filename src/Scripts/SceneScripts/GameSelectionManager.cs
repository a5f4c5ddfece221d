/*
 * Drives the game selection menu. Tapping an unlocked game button starts a coroutine that shows a
 * loading overlay with staged progress, swaps the scroller for the game-over/start panel and may
 * start the egg tutorial; tapping a locked game opens a buy popup instead. The static
 * lastOpenGameView, when set, reopens that game's panel on return from the settings scene. Update
 * restores the scroller and clears that view once the panel is hidden. Another button opens an
 * external video app, or a store page when the app isn't installed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameSelectionManager : MenuController {

	public GameObject popupPrefab;
	public GameOverUI gameOverUI;
	public RectTransform normalScroller;
	public AudioClip cabinetSelectSound;
	public EggTutorial eggTutorial;

	private bool isLoading;
	private LoadingScreen loadingScreen;
	/// <summary>
	/// Static so it survives scene loads; Awake reads it when coming back from SettingsMenu, and
	/// Update clears it once the scroller is shown again.
	/// </summary>
	public static string lastOpenGameView;

	private void Awake()
	{
		loadingScreen = Singleton<SceneManagerCustom>.instance.GetLoadingScreen();

		if (Singleton<SceneManagerCustom>.instance.GetLastScene() == "SettingsMenu")
		{
			if (lastOpenGameView != null)
			{
				StartCoroutine(ShowGameOverUI(lastOpenGameView, true));
			}
		}

		if (!Singleton<ScreenRotater>.instance.IsLandscape())
			Singleton<ScreenRotater>.instance.SetOrientation(ScreenOrientation.LandscapeLeft);
	}

	/// <summary>
	/// The button's GameObject name is the game key for both the lock lookup and the panel;
	/// isLoading drops taps while a load coroutine is running.
	/// </summary>
	public void ClickedGameButton(Button button)
	{
		if (GameLocker.instance[button.name])
		{
			if (!isLoading)
				StartCoroutine(ShowGameOverUI(button.name));
		}
		else
		{
			GameLocker.instance.ShowBuyPopup(button.name);
		}
	}

	public void UnlockAllGames()
	{
		GameLocker.instance.UnlockAll();
		Singleton<SceneManagerCustom>.instance.ReloadCurrentScene();
	}

	/// <summary>
	/// Spreads the panel setup over several frames so the loading overlay can render in between.
	/// With freezeAt100, every intermediate progress update shows 100. isLoading stays set for the
	/// whole run.
	/// </summary>
	IEnumerator ShowGameOverUI(string name, bool freezeAt100 = false)
	{
		isLoading = true;

		if (loadingScreen != null)
		{
			loadingScreen.AddCopyToCanvas();
		}

		PlaySFX(cabinetSelectSound);

		yield return null;

		if (loadingScreen != null)
		{
			loadingScreen.UpdateProgress(freezeAt100 ? 100f : UnityEngine.Random.Range(10f,25f));
		}
		yield return null;
		yield return null;

		if (loadingScreen != null)
		{
			loadingScreen.UpdateProgress(freezeAt100 ? 100f : UnityEngine.Random.Range(40f, 70f));
		}

		// Panel and scroller are never both active here; Update relies on this to notice when the
		// panel has closed.
		gameOverUI.gameObject.SetActive(true);
		gameOverUI.SetStartGame(name);
		normalScroller.gameObject.SetActive(false);

		if (!eggTutorial.TutorialCompleted())
		{
			eggTutorial.Show(gameOverUI.GetScrollView());
		}

		yield return null;

		if (loadingScreen != null)
		{
			loadingScreen.UpdateProgress(freezeAt100 ? 100f : UnityEngine.Random.Range(70, 100));
		}
		yield return null;

		if (loadingScreen != null)
		{
			loadingScreen.UpdateProgress(100);
		}

		if (loadingScreen != null)
		{
			loadingScreen.RemoveCopyFromCanvas();
		}

		isLoading = false;
	}

	public void WatchCN()
	{
		StartCoroutine(LaunchWatchCNAfterSound());
	}

	IEnumerator LaunchWatchCNAfterSound()
	{
		yield return new WaitForSeconds(0.25f);

		if (CheckURLExists.AndroidAppInstalled("com.turner.cnvideoapp"))
		{
			Application.OpenURL("tallavex://open?section=OnDemand&series=2011404&source=DreamlandArcade");
		}
		else
		{
			// With no network, only an OK popup is shown and no store link is opened.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				var popup = ObjectPool.SpawnGameObject<PopupController>(popupPrefab);
				popup.ConfigurePopup("Could not connect you to the internet!", PopUpButtonType.okButton, () =>
				{
				});
				yield break;
			}

			// The store URL is chosen from the installer name the platform reports.
			if (Application.installerName == "amazon")
				Application.OpenURL("amzn://apps/android?p=com.turner.cnvideoapp");
			else
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.turner.cnvideoapp");
		}
	}

	private void Update()
	{
		// Both views hidden means the panel was closed, so the scroller comes back and the
		// remembered game view is forgotten.
		if (!gameOverUI.gameObject.activeInHierarchy && !normalScroller.gameObject.activeInHierarchy)
		{
			normalScroller.gameObject.SetActive(true);
			lastOpenGameView = null;
		}

		// Escape returns to the main menu only from the scroller view, not while a game panel is
		// open.
		if (normalScroller.gameObject.activeInHierarchy && Input.GetKey(KeyCode.Escape))
		{
			ChangeScene("MainMenu");
		}
	}
}
