/*
 * A pooled explosion effect that plays one of four randomly chosen sequences. It returns itself to
 * the pool when the sequence reaches its end frame.
 */
using UnityEngine;
using GAF.Core;

namespace ClusterBuster
{
    public class ExplosionCluster : Entity
    {
        GAFBakedMovieClip clip;
        string sequence;

        void Start()
        {
            clip = GetComponentInChildren<GAFBakedMovieClip>();
            // Random.Range excludes its upper bound, so this picks FX_explosion_01 through
            // FX_explosion_04.
            sequence = "FX_explosion_0" + UnityEngine.Random.Range(1, 5);
            clip.setSequence(sequence, true);
        }

        private void OnEnable()
        {   
            // The clip is null on the first activation, because that happens before Start. On
            // reuse, the clip is rewound and a new sequence is chosen.
            if(clip != null)
            {
                clip.gotoAndStop(1);
                sequence = "FX_explosion_0" + UnityEngine.Random.Range(1, 5);
                clip.setSequence(sequence, true);
            }
        }

        protected override void Update()
        {
            base.Update();

            if (clip.currentFrameNumber >= clip.currentSequence.endFrame && clip.currentFrameNumber != int.MaxValue)
            {
                ObjectPool.RemoveObject(this.gameObject);
            }
        }
        
        void OnDestroy()
        {
            clip.asset.dropLoadedTexturesReferences();
        }
    }
}
