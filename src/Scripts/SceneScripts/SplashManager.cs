/*
 * Shows the startup logos. If the agreement has not been accepted, it loads the privacy scene
 * instead. Otherwise it plays one logo, then starts loading the next scene in the background with
 * activation held back. It plays the second logo and lets the loaded scene activate. A touch
 * pauses the current logo's clip and clears all sounds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SplashManager : InputController
{
	public AnimationLayer cynoTixIntro;
	public AnimationLayer cnIntro;

	public AudioClip cnSFX;
	public AudioClip stellarSFX;

	string startingScene;

	AsyncOperation loadOperation;
	AnimationLayer currentLogo;

	private void Awake()
	{
		Singleton<ScreenRotater>.instance.SetOrientation(ScreenOrientation.LandscapeLeft);
	}

	IEnumerator Start()
	{
		if (PlayerPrefs.GetInt("AgreementAccepted") == 0)
		{
			SceneManager.LoadScene("PrivacyScene");
			yield break;
		}

		yield return PlayLogoAnim(cnIntro, cnSFX);

		startingScene = "IntroScene";
		if (DFPManager.Instance != null && PlayerPrefs.GetInt("ShowDFP") == 1)
			startingScene = "Banner";

		Camera.main.backgroundColor = Color.white;

		// Activation stays off so the scene loads while the second logo plays and switches only
		// after it finishes.
		loadOperation = SceneManager.LoadSceneAsync(startingScene);
		loadOperation.allowSceneActivation = false;

		yield return PlayLogoAnim(cynoTixIntro, stellarSFX);

		loadOperation.allowSceneActivation = true;
	}

	protected override void OnTouchAnywhereBegan(TouchInfo info)
	{
		if (currentLogo != null)
			currentLogo.GetBakedMovieClip().pause();

		SoundManager.ClearAllSounds();
	}

	IEnumerator PlayLogoAnim(AnimationLayer logo, AudioClip sound)
	{
		logo.gameObject.SetActive(true);

		logo.FindGAFClips();
		currentLogo = logo;

		while (!
			logo.GetBakedMovieClip().isLoaded)
		{
			yield return null;
		}

		logo.Play("Default", false, false);

		SoundManager.PlaySFXSound(sound);

		while (logo.IsCurrentAnimationPlaying())
		{
			yield return null;
		}

		// A short pause after the animation ends before the logo is hidden.
		yield return new WaitForSeconds(0.3f);

		logo.gameObject.SetActive(false);
	}

	private void Update()
	{
		ProcessTouches();
	}
}
