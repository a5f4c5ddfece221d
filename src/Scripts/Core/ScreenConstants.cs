using UnityEngine;

// The design screen in world units (1 unit = 1 design pixel): 1536x2048 in portrait,
// 2048x1536 in landscape, centred on the camera.
public static class ScreenConstants {
    public const float TOP_PORTRAIT = 1024f;
    public const float BOTTOM_PORTRAIT = -1024f;
    public const float LEFT_PORTRAIT_MIN = -768f;
    public const float RIGHT_PORTRAIT_MAX = 768f;

    private const float TOP_LANDSCAPE = 768f;
    private const float BOTTOM_LANDSCAPE = -768f;
    private const float LEFT_LANDSCAPE = -1024f;
    private const float RIGHT_LANDSCAPE = 1024f;

    public static MapSize GetMapSize(ScreenOrientation orientation) {
        if (orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown) {
            return new MapSize(new Vector2(LEFT_PORTRAIT_MIN, BOTTOM_PORTRAIT), new Vector2(RIGHT_PORTRAIT_MAX, TOP_PORTRAIT));
        }
        return new MapSize(new Vector2(LEFT_LANDSCAPE, BOTTOM_LANDSCAPE), new Vector2(RIGHT_LANDSCAPE, TOP_LANDSCAPE));
    }
}
