using UnityEngine;
using GAF.Core;

// Splash: the Cartoon Network logo, then the CynoTix/Stellar logo, each a GAF clip with its jingle.
public static class SplashScene
{
    [Scene("Splash")]
    public static void Build()
    {
        Art.Camera();
        var splash = Art.Add<SplashManager>("SplashManager");
        splash.cnIntro = Logo("CNLogo", 5);            // 12 frames at 5 fps: 2.4 s
        splash.cynoTixIntro = Logo("CynoTixLogo", 4);  // 3 s
        splash.cnSFX = Art.Sound("cn_logo", 2.4f);
        splash.stellarSFX = Art.Sound("stellar_logo", 3f);
    }

    static AnimationLayer Logo(string name, uint fps)
    {
        var layer = Art.Add<AnimationLayer>(name);
        layer.addToPausableAutomaticly = false;   // no game manager here
        Art.Add<GAFBakedMovieClip>(name + "Clip", layer.transform).settings.targetFPS = fps;
        layer.gameObject.SetActive(false);
        return layer;
    }
}
