/*
 * Builds the trophy room scene: a camera, a canvas, a TrophyRoom with menu music, the shelves
 * image and title, and three buttons. Reset and unlock call TrophyRoom methods directly, while
 * Back goes through a lambda that changes the scene to GameSelectionMenu.
 */
using UnityEngine;

// TrophyRoom: the trophy shelves, with the reset-trophies and unlock-all-trophies buttons; Escape goes back.
public static class TrophyRoomScene
{
    [Scene("TrophyRoom")]
    public static void Build()
    {
        Art.Camera();
        var canvas = Art.Canvas().transform;
        var room = Art.Add<TrophyRoom>("TrophyRoom").MenuMusic();
        Art.Image("Shelves", canvas, 0, 0, 2048, 1536);
        Art.Text("Title", canvas, "Trophy Room", 0, 600);
        Art.MenuButton(room, "ResetTrophiesButton", canvas, room.ResetTrophies, -300, -600, "Reset Trophies");
        Art.MenuButton(room, "UnlockTrophiesButton", canvas, room.UnlockTrophies, 300, -600, "Unlock All Trophies");
        Art.MenuButton(room, "BackButton", canvas, () => room.ChangeScene("GameSelectionMenu"), -850, 600, "Back");
    }
}
