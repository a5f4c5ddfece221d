// Stand-in for GAF (Flash-animation player for Unity: GAF.Core.GAFBakedMovieClip, GAFMovieClip, GAFInternal.Core.GAFWrapMode): plays named sequences of frames by time, draws nothing; not the vendor's code.
using System;
using UnityEngine;

namespace GAFInternal.Core
{
    public enum GAFWrapMode { Once = 0, Loop = 1 }
}

namespace GAF.Core
{
    using GAFInternal.Core;

    [Serializable]
    public struct GAFAnimationPlayerSettings
    {
        public uint targetFPS;
        public int spriteLayerValue;
        public bool playAutomatically;
        public GAFWrapMode wrapMode;
    }

    public class GAFSequence
    {
        public string name;
        public uint startFrame;
        public uint endFrame;

        public GAFSequence(string name, uint startFrame, uint endFrame)
        {
            this.name = name;
            this.startFrame = startFrame;
            this.endFrame = endFrame;
        }
    }

    // The loaded animation data: nothing to hold here, only to let go of.
    public class GAFAnimationAsset
    {
        public void dropLoadedTexturesReferences() { }
        public static implicit operator bool(GAFAnimationAsset asset) { return asset != null; }
    }

    // Every sequence name is accepted. A sequence lasts FramesPerSequence frames (1-based, as GAF counts), played at
    // settings.targetFPS with the component's own Update; with GAFWrapMode.Once the clip stops on its last frame.
    public class GAFBaseClip : MonoBehaviour
    {
        /// <summary>
        /// In this stub every sequence has a fixed 12 frames. In GAF, a sequence's frame range
        /// comes from the animation asset.
        /// </summary>
        public const uint FramesPerSequence = 12;

        public GAFAnimationPlayerSettings settings = new GAFAnimationPlayerSettings { targetFPS = 30, playAutomatically = true, wrapMode = GAFWrapMode.Loop };
        public GAFAnimationAsset asset = new GAFAnimationAsset();

        private GAFSequence sequence = new GAFSequence("Default", 1, FramesPerSequence);
        private uint frame = 1;
        private bool playing;
        private bool started;
        private float frameTime;
        public event Action<GAFBaseClip> on_sequence_finished;
        public event Action<GAFBaseClip> on_stop;

        /// <summary>
        /// Always true in this stub, whatever the asset holds, unlike GAF, where it reflects
        /// whether the clip was initialised.
        /// </summary>
        public bool isLoaded { get { return true; } }
        public GAFSequence currentSequence { get { return sequence; } }
        public uint currentFrameNumber { get { return frame; } }
        public bool isPlaying() { return playing; }

        private void Start()
        {
            if (!started && settings.playAutomatically) play();
            started = true;
        }

        public void setAnimationWrapMode(GAFWrapMode mode) { settings.wrapMode = mode; }

        public void setSequence(string sequenceName) { setSequence(sequenceName, false); }

        public void setSequence(string sequenceName, bool playImmediately)
        {
            started = true;
            sequence = new GAFSequence(sequenceName, 1, FramesPerSequence);
            frame = sequence.startFrame;
            frameTime = 0f;
            if (playImmediately) playing = true;
        }

        public void play() { started = true; playing = true; }
        public void pause() { started = true; playing = false; }

        public void stop()
        {
            started = true;
            playing = false;
            frame = sequence.startFrame;
            frameTime = 0f;
            if (on_stop != null) on_stop(this);
        }

        public void gotoAndStop(uint frameNumber) { started = true; frame = Clamp(frameNumber); frameTime = 0f; playing = false; }
        public void gotoAndPlay(uint frameNumber) { started = true; frame = Clamp(frameNumber); frameTime = 0f; playing = true; }

        /// <summary>
        /// This stub ignores both arguments, while GAF tints and offsets the clip's colour.
        /// </summary>
        public void setColorAndOffset(Color color, Vector4 offset) { }
        public void reload() { }

        private uint Clamp(uint f) { return Math.Max(sequence.startFrame, Math.Min(sequence.endFrame, f)); }

        private void Update()
        {
            if (!playing || settings.targetFPS == 0) return;
            frameTime += Time.deltaTime;
            float step = 1f / settings.targetFPS;
            while (playing && frameTime >= step)
            {
                frameTime -= step;
                if (frame < sequence.endFrame) { frame++; continue; }
                if (settings.wrapMode == GAFWrapMode.Loop)
                {
                    frame = sequence.startFrame;
                    if (on_sequence_finished != null) on_sequence_finished(this);
                }
                else
                {
                    playing = false;
                    frameTime = 0f;
                    if (on_sequence_finished != null) on_sequence_finished(this);
                }
            }
        }
    }

    public class GAFBakedMovieClip : GAFBaseClip { }

    public class GAFMovieClip : GAFBaseClip { }
}
