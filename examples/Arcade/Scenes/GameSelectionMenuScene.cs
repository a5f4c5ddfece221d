/*
 * Builds the game selection menu scene: camera, Canvas, the menu manager with its music, popup and
 * select sound, then one cabinet button per entry of Cabinets.Games laid out in rows of four, the
 * Watch CN and Trophy Room buttons, the shared game over panel and a hidden two-popup egg
 * tutorial. All of these hang off one GameSelectionManager, which gets its references as each part
 * is made, so later parts can use fields set earlier, such as normalScroller.
 */
using UnityEngine;
using UnityEngine.UI;

// GameSelectionMenu: the row of cabinets (a button per game, named after it, with its rope while locked),
// the cabinets' GameOverUI that a chosen cabinet opens, the egg tutorial, Watch CN and the trophy room.
public static class GameSelectionMenuScene
{
    [Scene("GameSelectionMenu")]
    public static void Build()
    {
        Art.Camera();
        var canvas = Art.Canvas().transform;
        var menu = Art.Add<GameSelectionManager>("GameSelectionManager").MenuMusic();
        menu.popupPrefab = Art.Popup();
        menu.cabinetSelectSound = Art.Sound("cabinet_select", 0.5f);
        Art.Image("Background", canvas, 0, 0, 2048, 1536);

        menu.normalScroller = (RectTransform)Art.Ui("Cabinets", canvas, 0, 0, 2048, 1536).transform;
        Art.Text("Title", menu.normalScroller, "Choose a game", 0, 650);
        for (int i = 0; i < Cabinets.Games.Length; i++)
        {
            string game = Cabinets.Games[i];
            // The button is made with no click action because the listener needs the button
            // itself; the slot comes from i: column i % 4 gives x -790, -270, 250 or 770, and row
            // i / 4 goes down 600 per row, so game 5 sits at (-270, -350).
            var b = Art.Button(game, menu.normalScroller, null, -790 + (i % 4) * 520, 250 - (i / 4) * 600);
            // b is declared inside the loop, so each listener captures its own button, not the
            // last one made.
            b.onClick.AddListener(() => menu.ClickedGameButton(b));
            var label = Art.Ui(game + "Label", b.transform, 0, -180, 400, 60, typeof(Text)).GetComponent<Text>();
            label.text = game;
            var gameButton = b.gameObject.AddComponent<GameButton>();
            gameButton.game = game;
            gameButton.ticketPrice = 1000;
            // The rope covers the middle of the button, 420 x 60, and knows its game by name.
            var rope = Art.Image(game + "Rope", b.transform, 0, 0, 420, 60).gameObject.AddComponent<GameLockedRope>();
            rope.game = game;
        }
        Art.MenuButton(menu, "WatchCNButton", menu.normalScroller, menu.WatchCN, 700, -650, "Watch CN");
        Art.MenuButton(menu, "TrophyRoomButton", menu.normalScroller, () => menu.ChangeScene("TrophyRoom"), -700, -650, "Trophy Room");

        menu.gameOverUI = Cabinets.GameOverPanel(canvas, false);

        // The popups are built inside the tutorial and hidden, then the tutorial itself is hidden,
        // so nothing of it shows until the manager turns it on.
        var egg = Art.Ui("EggTutorial", canvas, 0, 0, 2048, 1536, typeof(Image), typeof(EggTutorial)).GetComponent<EggTutorial>();
        egg.popup1 = Art.Image("EggPopup1", egg.transform, 0, 300, 1000, 300).gameObject;
        Art.Text("EggText1", egg.popup1.transform, "Tap a trophy to see what it does!");
        egg.popup1.SetActive(false);
        egg.popup2 = Art.Image("EggPopup2", egg.transform, 0, 300, 1000, 400).gameObject;
        Art.Text("EggText2", egg.popup2.transform, "Buy trophies with your tickets to unlock power-ups and costumes!", 0, 60);
        Art.Button("EggOkButton", egg.popup2.transform, egg.ClickOK, 0, -120, "OK");
        egg.popup2.SetActive(false);
        egg.gameObject.SetActive(false);
        menu.eggTutorial = egg;
    }
}
