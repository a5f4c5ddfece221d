/*
 * Plays sound effects and music through AudioSource components kept on one persistent holder
 * object. The static gameObject property creates that holder on first use and keeps it across
 * scene loads. Effect sources are pooled in sounds, and a source counts as free only when it is
 * stopped with its playback time at zero, so paused sources stay reserved for ResumeAllSFX. Music
 * uses one playingMusic source, plus an introMusic source for tracks that have an intro before a
 * loop. Both volume levels are loaded from and saved to ProgressTracker under "VolumeOptions", and
 * effect and music volumes are scaled by them.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Pool of effect sources on the holder. The bulk pause, resume and volume methods reach only
    /// sources created here, not sources added to a caller's object.
    /// </summary>
    static List<AudioSource> sounds = new List<AudioSource>();

    static float volumeSFX;
    static float volumeBGM;
    /// <summary>
    /// Holder object for the managed AudioSources; it is null until the getter or Awake fills it.
    /// </summary>
    static GameObject soundObject;
    static AudioSource playingMusic;
    static AudioSource introMusic;

    // Uses this object as the SoundManager if one doesn't exist
    private void Awake()
    {
        // Only a component that finds no holder takes over; once a holder exists, later instances
        // leave it in place.
        if (soundObject == null)
        {
            // The setter resets the pool and keeps this object across scene loads, and the saved
            // volumes are then read from storage.
            gameObject = base.gameObject;
            LoadVolumes();
        }
    }

    // Returns/Sets the SoundManager's gameObject
    public static GameObject gameObject
    {
        get
        {
            // First access loads the saved volumes, then builds a fresh holder with an empty pool.
            if (soundObject == null)
            {
                LoadVolumes();
                soundObject = new GameObject("SoundManager");
                sounds = new List<AudioSource>();
                DontDestroyOnLoad(soundObject);
            }

            return soundObject;
        }
        set
        {
            // Destroying the old holder also destroys its AudioSources, including the music
            // sources. Their static references then compare equal to null, so the music methods
            // create new ones.
            DestroyImmediate(soundObject);
            sounds = new List<AudioSource>();
            soundObject = value;
            DontDestroyOnLoad(value);
        }
    }

    // Clears out all the sounds
    public static void ClearAllSounds()
    {
        // Replacing the holder through the setter discards every pooled and music source at once.
        gameObject = new GameObject("SoundManager");

        Debug.LogWarning("All sounds Cleared");
    }

    // Pauses all sounds
    public static void PauseAllSFX()
    {
        // Stopped sources lose their clip here. ResumeAllSFX skips sources without a clip, so it
        // restarts only the ones this loop paused. Win and lose jingles keep playing through a
        // pause.
        for (int i = sounds.Count - 1; i >= 0; i--)
        {
            if (sounds[i].isPlaying)
            {
                if (sounds[i].clip.name != "ui_win" && sounds[i].clip.name != "ui_lose")
                    sounds[i].Pause();
            }
            else
                sounds[i].clip = null;
        }
    }

    // Resumes all sounds
    public static void ResumeAllSFX()
    {
        foreach (AudioSource sound in sounds)
        {
            // A stopped source that still holds a clip can only be one that PauseAllSFX paused,
            // because that method cleared the clip of every finished source.
            if (sound.isPlaying == false && sound.clip)
            {
                if (sound.clip.name != "ui_win" && sound.clip.name != "ui_lose")
                    sound.Play();
            }
        }
    }

    // Sets SFX volume
    public static void SetSFXVolume(float volume)
    {
        for (int i = 0; i < sounds.Count; ++i)
        {
            // A destroyed entry means the pool no longer matches the holder, so the whole holder
            // is rebuilt and the loop stops. The new level is still stored below.
            if (sounds[i] == null)
            {
                ClearAllSounds();
                break;
            }
            // Pooled sources get the plain level, which replaces any per-call multiplier they were
            // started with.
            sounds[i].volume = volume;
        }

        // Set the saved volumes
        volumeSFX = volume;
        // The levels are persisted on every change, together with the unchanged BGM level.
        ProgressTracker.SaveObject("VolumeOptions", new SoundInformation(volumeSFX, volumeBGM));
    }

    // Sets BGM volume
    public static void SetBGMVolume(float volume)
    {
        volumeBGM = volume;

        // Only the current music source is updated; the intro source keeps its volume until the
        // next intro call.
        if (playingMusic != null)
            playingMusic.volume = volume;

        // Set the saved volumes
        ProgressTracker.SaveObject("VolumeOptions", new SoundInformation(volumeSFX, volumeBGM));
    }

    // Returns SFX volume
    public static float GetSFXVolume()
    {
        return volumeSFX;
    }

    // Returns BGM volume
    public static float GetBGMVolume()
    {
        return volumeBGM;
    }

    // Tells the SoundManager to play a sound
    public static AudioSource PlaySFXSound(AudioClip clip, float volume = 1, GameObject obj = null, float chance = 1)
    {
        // A null clip is only logged, and playback still goes ahead on the chosen source.
        if (clip == null)
            Debug.LogWarning("Trying to play null sound.");

        // Random gate: with chance 0.25, a draw of 0.6 exceeds it, so nothing plays and null is
        // returned. Callers must handle null. A chance of 1 or more always plays.
        if (chance < 1.0f)
        {
            float value = Random.Range(0.0f, 1.0f);

            if (value > chance)
                return null;
        }

        AudioSource source = null;

        if (obj == null)
        {
            // Reuse needs time == 0 as well as not playing, so a paused source is never taken
            // over.
            source = sounds.FirstOrDefault(s => s.isPlaying == false && s.time == 0);

            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                source.spatialBlend = 0;

                sounds.Add(source);
            }
        }
        else
        {
            // Idle sources on the caller's object are reused, paused ones included. They are not
            // added to the pool, so pause, resume and volume changes never reach them.
            source = obj.GetComponents<AudioSource>().FirstOrDefault(s => s.isPlaying == false) ?? obj.AddComponent<AudioSource>();
        }

        // Final level is the SFX setting times the per-call factor, e.g. 0.5 × 0.8 = 0.4.
        source.volume = volumeSFX * volume;
        source.loop = false;
        source.clip = clip;

        source.Play();


        return source;
    }

    /// <summary>
    /// Picks a source the same way as the other overload, but has no null-clip warning and no
    /// random chance, and applies the looping flag.
    /// </summary>
    public static AudioSource PlaySFXSound(AudioClip clip, bool looping, float volume = 1, GameObject obj = null)
    {
        AudioSource source = null;

        if (obj == null)
        {
            source = sounds.FirstOrDefault(s => s.isPlaying == false && s.time == 0);

            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                source.spatialBlend = 0;

                sounds.Add(source);
            }
        }
        else
        {
            source = obj.GetComponents<AudioSource>().FirstOrDefault(s => s.isPlaying == false) ?? obj.AddComponent<AudioSource>();
        }

        source.volume = volumeSFX * volume;
        source.loop = looping;
        source.clip = clip;

        source.Play();
        return source;
    }

    // Tells the SoundManager to play a music sound
    public static AudioSource PlayBGMSound(AudioClip clip, float volume = 1)
    {
        // Only restart the music if the two clips have different names
        if (playingMusic == null || playingMusic.clip == null || playingMusic.clip.name != clip.name)
        {
            if (playingMusic == null)
            {
                playingMusic = gameObject.AddComponent<AudioSource>();
                playingMusic.spatialBlend = 0;
            }

            // Volume is applied only on a restart, so asking again for the current track leaves it
            // as it was. This overload always plays the track once, without looping.
            playingMusic.volume = volumeBGM * volume;
            playingMusic.time = 0;
            playingMusic.loop = false;
            playingMusic.clip = clip;

            playingMusic.Play();
        }

        // Any intro track is cut off, whether or not the music was restarted.
        if (introMusic != null && introMusic.clip != null)
            introMusic.Stop();

        return playingMusic;
    }
    
    public static AudioSource PlayBGMSound(AudioClip clip, bool looping, float volume = 1)
    {
        if (playingMusic == null)
        {
            playingMusic = gameObject.AddComponent<AudioSource>();
            playingMusic.spatialBlend = 0;
        }

        // Names are compared only when a clip is already set, so clip must not be null by then.
        // The music source is created above even when nothing new plays.
        if (playingMusic.clip == null || playingMusic.clip.name != clip.name)
        {
            playingMusic.volume = volumeBGM * volume;
            playingMusic.time = 0;
            playingMusic.loop = looping;
            playingMusic.clip = clip;

            playingMusic.Play();
        }


        if (introMusic != null && introMusic.clip != null)
            introMusic.Stop();

        return playingMusic;
    }

    // Tells the SoundManager to play a music sound with intro
    public static AudioSource PlayBGMSoundWithIntro(AudioClip introClip, AudioClip loopClip, float volume = 1.0f)
    {
        // Creates both music sources on demand.
        if (playingMusic == null)
        {
            playingMusic = gameObject.AddComponent<AudioSource>();
            playingMusic.spatialBlend = 0;
        }

        if (introMusic == null)
        {
            introMusic = gameObject.AddComponent<AudioSource>();
            introMusic.spatialBlend = 0;
        }

        // If the intro is not playing, play it and loop the other
        if (introMusic.clip == null || playingMusic.clip == null || ((!introMusic.isPlaying && playingMusic.clip.name != loopClip.name) || (introMusic.isPlaying && introMusic.clip.name != introClip.name)))
        {
            // Restarts in any of three cases: either source has no clip, the intro has finished
            // and a different loop is set, or a different intro is still playing. Asking again for
            // the same pair leaves playback alone.
            introMusic.volume = volumeBGM * volume;
            introMusic.loop = false;
            introMusic.time = 0;
            introMusic.clip = introClip;
            introMusic.Play();
            
            playingMusic.Stop();
            playingMusic.volume = volumeBGM * volume;
            playingMusic.time = 0;
            playingMusic.loop = true;
            playingMusic.clip = loopClip;
            // The loop is scheduled to start when the intro ends; a 4.5-second intro starts the
            // loop 4.5 seconds after this call. The loop source is what gets returned.
            playingMusic.PlayDelayed(introClip.length);
        }

        return playingMusic;
    }

    /// <summary>
    /// Returns an audio source to play.
    /// IMPORTANT!!!: This audio source must be played using soundIst.Play(). After you set the AudioClip and how you want it to play.
    /// </summary>
    public static AudioSource LoadSFXSource()
    {
        // Uses the same reuse rule as PlaySFXSound. A reused source keeps whatever volume it had,
        // and only a new one gets the SFX level.
        AudioSource source = sounds.FirstOrDefault(s => s.isPlaying == false && s.time == 0);

        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.spatialBlend = 0;
            source.volume = volumeSFX;

            sounds.Add(source);
        }

        return source;
    }

    /// <summary>
    /// Returns an audio source that plays Background Music
    /// Can play one BGM audio source at any given time
    /// IMPORTANT!!!: This audio source must be played using soundIst.Play(). After you set the AudioClip and how you want it to play.
    /// </summary>
    public static AudioSource LoadBGMSource()
    {
        // Hands out the single music source, so callers share its clip. Volume is set only when
        // the source is created.
        if (playingMusic == null)
        {
            playingMusic = gameObject.AddComponent<AudioSource>();
            playingMusic.spatialBlend = 0;
            playingMusic.volume = volumeBGM;
        }

        return playingMusic;
    }

    private static void LoadVolumes()
    {
        SoundInformation information;

        if (ProgressTracker.LoadObject<SoundInformation>("VolumeOptions", out information))
        {
            volumeSFX = information.sfxVolume;
            volumeBGM = information.bgmVolume;
        }
        else
        {
            // With no saved data, both levels default to 0.5 and those defaults are stored at
            // once.
            volumeSFX = 0.5f;
            volumeBGM = 0.5f;

            ProgressTracker.SaveObject("VolumeOptions", new SoundInformation(volumeSFX, volumeBGM));
        }
    }
}

/// <summary>
/// Serializable pair of levels that ProgressTracker saves and loads under "VolumeOptions". The
/// constructor arguments replace the field defaults.
/// </summary>
[System.Serializable]
class SoundInformation
{
    public float sfxVolume = 0.5f;
    public float bgmVolume = 0.5f;

    public SoundInformation(float sfx, float bgm)
    {
        sfxVolume = sfx;
        bgmVolume = bgm;
    }
}
