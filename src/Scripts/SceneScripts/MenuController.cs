/*
 * Base class for menu scenes. On Start it plays the intro clip followed by the loop when an intro
 * is set, otherwise only the loop if one exists. It also gives subclasses sound and scene-change
 * helpers.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {

	[SerializeField]
	private AudioClip loopClip;

	[SerializeField]
	private AudioClip introClip;

	void Start()
	{

		if (!introClip)
		{
			if (loopClip)
			{
				PlayBGM(loopClip);
			}
		}
		else
		{
			SoundManager.PlayBGMSoundWithIntro(introClip, loopClip);
		}
	}

	public void PlaySFX(AudioClip clip)
	{
		SoundManager.PlaySFXSound(clip);
	}

	public void PlayBGM(AudioClip clip)
	{
		SoundManager.PlayBGMSound(clip, true);
	}

	public void ChangeScene(string sceneName)
	{
		Singleton<SceneManagerCustom>.instance.ChangeScene(sceneName);
	}
}
