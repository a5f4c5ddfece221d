/*
 * Drives the settings screen. Its Awake asks ScreenRotater for landscape, and it keeps the volume
 * sliders in step with SoundManager. It flips and saves the vibration setting, updating the button
 * sprite to match. It asks for confirmation through a popup before wiping saved progress. The back
 * button and Escape both return to the scene recorded as last.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI : MenuController {

	public Slider SFXVolume;
	public Slider BGMVolume;
	public Credits credits;
	public GameObject achievementButton;

	public Sprite vibeOnSprite;
	public Sprite vibeOffSprite;

	public Button vibrateButton;
	[SerializeField]
	private GameObject popupPrefab;

	private void Awake()
	{
		// Asks for landscape only when the current setting is not already landscape. This avoids
		// starting another orientation change and re-enable coroutine.
		if (!Singleton<ScreenRotater>.instance.IsLandscape())
			Singleton<ScreenRotater>.instance.SetOrientation(ScreenOrientation.LandscapeLeft);

		UpdateVibrateButton();
	}

	// Use this for initialization
	void Start () {
		// Sliders start at the stored volumes. Their change handlers then write each new value
		// straight back to SoundManager.
		SFXVolume.value = SoundManager.GetSFXVolume();
		BGMVolume.value = SoundManager.GetBGMVolume();
	}

	public void SFXVolumeChanged()
	{
		SoundManager.SetSFXVolume(SFXVolume.value);
	}

	public void BGMVolumeChanged()
	{
		SoundManager.SetBGMVolume(BGMVolume.value);
	}

	public void BackButton()
	{
		Singleton<SceneManagerCustom>.instance.ChangeScene(Singleton<SceneManagerCustom>.instance.GetLastScene());
	}

	public void EarnTickets()
	{
		TicketKeeper.AddTickets(10000);
	}

	public void ShowCredits()
	{
		credits.gameObject.SetActive(true);
	}

	public void ShowAchievements()
	{
		GameCenterController.ShowAchievementsUI();
	}

	public void ChangeVibration()
	{
		ScreenShake.SHOULD_VIBRATE = !ScreenShake.SHOULD_VIBRATE;

		UpdateVibrateButton();

		// The setting is saved as 1 or 0 under "vibrate".
		ProgressTracker.SaveInt("vibrate", ScreenShake.SHOULD_VIBRATE ? 1 : 0);
	}

	void UpdateVibrateButton()
	{
		if (ScreenShake.SHOULD_VIBRATE)
			vibrateButton.GetComponent<Image>().sprite = vibeOnSprite;
		else
			vibrateButton.GetComponent<Image>().sprite = vibeOffSprite;
	}

	public void IncrementAchievement()
	{
	}

	public void ReportScore()
	{
	}

	public void ResetData()
	{
		// The two-button overload is used. OK wipes progress, tickets, trophies and unlocks, and
		// the empty cancel action means the popup simply closes.
		ObjectPool.SpawnGameObject<PopupController>(popupPrefab).ConfigurePopup("Are you sure?\nAll of your progress will be lost!", () =>
		{
			ProgressTracker.RemoveAllData();
			TicketKeeper.ResetTickets();
			TrophyController.LoadDefaultTrophies();
			// GameLocker's reset is skipped when no instance exists.
			if (GameLocker.instance != null)
			{
				GameLocker.instance.ResetUnlocks();
			}
		}, () =>
		{

		});
	}

	private void Update()
	{
		// GetKey reports true on every frame the key is held, so BackButton is called on each of
		// those frames.
		if (Input.GetKey(KeyCode.Escape))
		{
			BackButton();
		}
	}
}
