using UnityEngine;
using UnityEngine.UI;

// IntroScene: the intro comic; pages fade one into the next (a tap skips a page), then MainMenu.
public static class IntroSceneScene
{
    [Scene("IntroScene")]
    public static void Build()
    {
        Art.Camera();
        var canvas = Art.Canvas().transform;
        var intro = Art.Add<IntroSceneManager>("IntroSceneManager");
        intro.Set("loopClip", Art.Sound("intro_comic_loop", 20f));
        var viewer = Art.Add<ComicViewer>("ComicViewer", canvas);
        viewer.nextScene = "MainMenu";
        viewer.comicPages = Art.Sprites("comic_page_", 4);
        viewer.nextComicRenderer = Art.Image("NextComicPage", viewer.transform, 0, 0, 2048, 1536);
        viewer.comicRenderer = Art.Image("ComicPage", viewer.transform, 0, 0, 2048, 1536);
        viewer.comicRenderer.gameObject.AddComponent<CanvasGroup>();
        Art.Button("NextPageButton", canvas, viewer.Next, 0, 0);
    }
}
