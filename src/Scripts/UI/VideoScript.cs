using UnityEngine;
using UnityEngine.Video;

public class VideoScript : MonoBehaviour {
    public VideoPlayer videoPlayer;

    //The machine screen plays the SD clip when the SD assets are in use
    public void SetClip(VideoClip clip, VideoClip clipSD) {
        // The SD clip is chosen only if one is given and "sd" is an active asset bundle variant.
        if(clipSD != null && System.Array.IndexOf(Singleton<AssetBundleManager>.instance.activeVariants, "sd") >= 0) {
            videoPlayer.clip = clipSD;
        } else {
            videoPlayer.clip = clip;
        }
        videoPlayer.Play();
    }
}
