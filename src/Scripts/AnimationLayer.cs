/*
 * Wraps a child GAF movie clip, baked or plain, so callers can play named sequences, fall back to
 * a default sequence, pause, and slow playback down. The clips are looked up lazily from children
 * on first use; when Play finds both kinds, the baked clip wins and the plain one is dropped.
 * Every name passed to Play is joined to the layer's prefix before it is set as the sequence.
 * Update waits for a finished non-default sequence and replays the default, looped. Awake
 * registers the layer with the scene's game manager so it can be paused along with the rest of the
 * game.
 */
using GAF.Core;
using UnityEngine;

public class AnimationLayer : MonoBehaviour
{
    public bool debug;
    /// <summary>
    /// Static, so every layer shares it: the first Awake looks it up and later ones reuse it. Any
    /// layer's OnDestroy clears it, which makes the next Awake search again.
    /// </summary>
    private static AbstractGameManager gameManager;
    private GAFMovieClip movieClip;
    private GAFBakedMovieClip bakedMovieClip;
    private string defaultAnimation;
    private bool returnToDefault;

    private string delayAnimation;
    private bool delayLoop;

    /// <summary>
    /// The clip's frame rate as first read. SetSlowmotion scales from this value instead of from
    /// the current rate, so repeated slowdowns do not compound, and StopSlowmotion restores it.
    /// </summary>
    private uint originalFPS;

    /// <summary>
    /// Prepended to every sequence name; for example, prefix "red_" and Play("idle") sets the
    /// sequence "red_idle".
    /// </summary>
    private string prefix = string.Empty;

    /// <summary>
    /// Only the most recent delayed call is kept, so CancelLastDelayedPlay can cancel that one and
    /// no earlier ones.
    /// </summary>
    private LTDescr delayCall;

    private bool paused;
    public bool addToPausableAutomaticly = true;

    private void Awake()
    {
        // When this is off, the layer is not registered here with the manager.
        if (addToPausableAutomaticly)
        {
            if (gameManager == null)
            {
                gameManager = FindObjectOfType<AbstractGameManager>();
            }

            gameManager.AddPauseableAnimationLayer(this);
        }
    }

    /// <summary>
    /// Searches only while neither clip is set, so a clip assigned through SetMovieClip or
    /// SetBakedMovieClip is kept. Both kinds may be found and kept. originalFPS prefers the baked
    /// clip's rate and is 0 when no clip exists.
    /// </summary>
    public void FindGAFClips()
    {
        if (movieClip == null && bakedMovieClip == null)
        {
            movieClip = GetComponentInChildren<GAFMovieClip>();
            bakedMovieClip = GetComponentInChildren<GAFBakedMovieClip>();
            originalFPS = bakedMovieClip ? bakedMovieClip.settings.targetFPS : movieClip ? movieClip.settings.targetFPS : 0;
        }
    }

    public void StartAtFrame(uint frame)
    {
        FindGAFClips();

        if (bakedMovieClip != null)
            bakedMovieClip.gotoAndPlay(frame);
        else if (movieClip != null)
            movieClip.gotoAndPlay(frame);
    }

    /// <summary>
    /// Same lookup as FindGAFClips, then jumps to the frame and stops there, so that frame shows as
    /// a still.
    /// </summary>
    public void UseStill(uint frame)
    {
        if (movieClip == null && bakedMovieClip == null)
        {
            movieClip = GetComponentInChildren<GAFMovieClip>();
            bakedMovieClip = GetComponentInChildren<GAFBakedMovieClip>();
            originalFPS = bakedMovieClip ? bakedMovieClip.settings.targetFPS : movieClip ? movieClip.settings.targetFPS : 0;
        }

        if (bakedMovieClip != null)
            bakedMovieClip.gotoAndStop(frame);
        else if (movieClip != null)
            movieClip.gotoAndStop(frame);
    }

    /// <summary>
    /// Does not search for clips, so this returns 0 until some other call has found or set one.
    /// </summary>
    public uint GetCurrentFrame()
    {
        if (bakedMovieClip != null)
        {
            return bakedMovieClip.currentFrameNumber;
        }

        if (movieClip != null)
        {
            return movieClip.currentFrameNumber;
        }

        return 0;
    }

    public void SetPrefix(string prefix)
    {
        this.prefix = prefix;
        if (debug)
            Debug.Log("[AnimationLayer] Prefix set to " + prefix);
    }

    public string GetPrefix()
    {
        return prefix;
    }

    /// <summary>
    /// Also starts the sequence right away, looping, with return-to-default on.
    /// </summary>
    public void SetDefaultAnimation(string name)
    {
        defaultAnimation = name;
        Play(name, true, true);
    }

    public string GetDefaultAnimation()
    {
        return defaultAnimation;
    }

    /// <summary>
    /// The paused flag also stops Update's return-to-default check until Resume is called.
    /// </summary>
    public void Pause()
    {
        if (movieClip != null)
            movieClip.pause();

        if (bakedMovieClip != null)
            bakedMovieClip.pause();

        paused = true;
    }

    /// <summary>
    /// Restarts each clip from the frame it stopped on rather than from the start of the sequence.
    /// </summary>
    public void Resume()
    {
        if (movieClip != null)
            movieClip.gotoAndPlay(movieClip.currentFrameNumber);

        if (bakedMovieClip != null)
            bakedMovieClip.gotoAndPlay(bakedMovieClip.currentFrameNumber);

        if (debug)
        {
            Debug.Log("Resuming " + movieClip + " or baked: " + bakedMovieClip);
        }

        paused = false;
    }

    /// <summary>
    /// Makes the baked clip the only one in use, dropping any plain clip, and rereads originalFPS
    /// from it. The clip passed in must not be null.
    /// </summary>
    public void SetBakedMovieClip(GAFBakedMovieClip clip)
    {
        bakedMovieClip = clip;
        movieClip = null;
        originalFPS = bakedMovieClip.settings.targetFPS;
    }

    public void SetMovieClip(GAFMovieClip clip)
    {
        movieClip = clip;
        bakedMovieClip = null;
        originalFPS = movieClip.settings.targetFPS;
    }

    public GAFBakedMovieClip GetBakedMovieClip()
    {
        return bakedMovieClip;
    }

    /// <summary>
    /// Play an animation with the given name
    /// </summary>
    /// <param name="name">Name of animation</param>
    /// <param name="loop">If set to true, animation will loop</param>
    /// <param name="returnToDefaultAnimation">If set, current animation will return to default animation once finished</param>
    public void Play(string name, bool loop = false, bool returnToDefaultAnimation = true)
    {


        // Search for clips when none is set. Setting the baked clip through SetBakedMovieClip
        // clears the plain one, so the baked clip takes priority when both exist.
        if (movieClip == null && bakedMovieClip == null)
        {
            movieClip = GetComponentInChildren<GAFMovieClip>();
            bakedMovieClip = GetComponentInChildren<GAFBakedMovieClip>();

            if (bakedMovieClip)
            {
                SetBakedMovieClip(bakedMovieClip);
            }
            else if (movieClip)
            {
                SetMovieClip(movieClip);
            }
            else
            {
                Debug.Log(
                    "No baked movieclip or movieclip found on animation layer. Gameobject: " + gameObject);
            }
        }

        if (bakedMovieClip != null)
        {
            PlayBaked(name, loop, returnToDefaultAnimation);
            return;
        }

        // Only a Once sequence ever stops playing, and Update needs it stopped before it can
        // return to the default.
        if (loop)
        {
            movieClip.setAnimationWrapMode(GAFInternal.Core.GAFWrapMode.Loop);
        }
        else
        {
            movieClip.setAnimationWrapMode(GAFInternal.Core.GAFWrapMode.Once);
        }

        if (returnToDefaultAnimation)
        {
            returnToDefault = true;
        }
        else
        {
            returnToDefault = false;
        }

        movieClip.setSequence(prefix + name, true);

        if (debug)
            Debug.Log("[AnimationLayer] Movieclip " + movieClip + " playing " + prefix + name);
    }

    private void PlayBaked(string name, bool loop = false, bool returnToDefaultAnimation = true)
    {
        if (loop)
        {
            bakedMovieClip.setAnimationWrapMode(GAFInternal.Core.GAFWrapMode.Loop);
        }
        else
        {
            bakedMovieClip.setAnimationWrapMode(GAFInternal.Core.GAFWrapMode.Once);
        }

        if (returnToDefaultAnimation)
        {
            returnToDefault = true;
        }
        else
        {
            returnToDefault = false;
        }

        bakedMovieClip.setSequence(prefix + name, true);

        if (debug)
            Debug.Log("[AnimationLayer] BakedMovieclip " + bakedMovieClip + " playing " + name + " fullname: " + prefix + name);
    }

    /// <summary>
    /// The name and loop flag are stored in fields. If a second DelayedPlay is called before the
    /// first fires, both callbacks play the newer name. Playback after the delay always returns to
    /// the default animation.
    /// </summary>
    public void DelayedPlay(string name, float delayTime, bool loop = false)
    {
        delayAnimation = name;
        delayLoop = loop;
        this.delayCall = LeanTween.delayedCall(delayTime, PlayAfterDelay);
    }

    private void PlayAfterDelay()
    {
        Play(this.delayAnimation, this.delayLoop, true);
    }

    public void CancelLastDelayedPlay()
    {
        if (delayCall != null)
        {
            LeanTween.cancel(delayCall.id);
        }
    }

    /// <summary>
    /// Checks the plain clip first, unlike Play, which prefers the baked one.
    /// </summary>
    public bool IsCurrentAnimationPlaying()
    {
        if (movieClip)
            return movieClip.isPlaying();

        return bakedMovieClip.isPlaying();
    }

    /// <summary>
    /// Returns the literal "ERROR" when no clip has been found or set.
    /// </summary>
    public string GetCurrentSequenceName()
    {
        if (movieClip)
            return movieClip.currentSequence.name;

        if (bakedMovieClip)
            return bakedMovieClip.currentSequence.name;

        return "ERROR";
    }

    /// <summary>
    /// Modifies the current animation's framerate
    /// </summary>
    /// <param name="pct">Percentage to multiply the animation's fps by (should be between 0 and 1, with 0.5 being half speed and 1 being full speed)</param>
    public void SetSlowmotion(float pct)
    {
        // Example: originalFPS 24 with pct 0.3 gives 7.2, which rounds to 7. A pct above 1 speeds
        // playback up. If both clips are set, both are changed.
        if (movieClip)
            movieClip.settings.targetFPS = (uint)Mathf.Round(originalFPS * pct);
        if (bakedMovieClip)
            bakedMovieClip.settings.targetFPS = (uint)Mathf.Round(originalFPS * pct);
    }

    public void StopSlowmotion()
    {
        if (movieClip)
            movieClip.settings.targetFPS = originalFPS;
        else
            bakedMovieClip.settings.targetFPS = originalFPS;
    }

    /// <summary>
    /// The default is replayed only when return-to-default is on, the current sequence name differs
    /// from defaultAnimation, and the clip has stopped. A looping sequence never stops, so it never
    /// triggers this.
    /// </summary>
    private void Update()
    {
        if (paused)
        {
            return;
        }

        if (movieClip != null)
        {
            if (movieClip.currentSequence.name != defaultAnimation && returnToDefault &&
                !movieClip.isPlaying())
            {
                Play(defaultAnimation, true, true);
            }
        }
        else if (bakedMovieClip != null)
        {
            if (bakedMovieClip.currentSequence.name != defaultAnimation && returnToDefault &&
                !bakedMovieClip.isPlaying())
            {
                Play(defaultAnimation, true, true);
            }
        }
    }

    public void OnDestroy()
    {
        gameManager = null;
    }

    /// <summary>
    /// Finds the clips itself if none is set, then releases the loaded texture references of each
    /// clip's asset.
    /// </summary>
    public void UnloadAssets()
    {
        if (!movieClip && !bakedMovieClip)
        {
            movieClip = GetComponentInChildren<GAFMovieClip>();
            bakedMovieClip = GetComponentInChildren<GAFBakedMovieClip>();
        }

        if (movieClip && movieClip.asset)
        {
            movieClip.asset.dropLoadedTexturesReferences();
        }

        if (bakedMovieClip && bakedMovieClip.asset)
        {
            bakedMovieClip.asset.dropLoadedTexturesReferences();
        }
    }
}
