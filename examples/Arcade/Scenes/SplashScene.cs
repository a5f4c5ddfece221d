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
        splash.cnIntro = Logo("CNLogo");
        splash.cynoTixIntro = Logo("CynoTixLogo");
        splash.cnSFX = Art.Sound("cn_logo", 2.5f);
        splash.stellarSFX = Art.Sound("stellar_logo", 3f);
    }

    static AnimationLayer Logo(string name)
    {
        var layer = Art.Add<AnimationLayer>(name);
        layer.addToPausableAutomaticly = false;   // no game manager here
        Art.Add<GAFBakedMovieClip>(name + "Clip", layer.transform);
        layer.gameObject.SetActive(false);
        return layer;
    }
}
