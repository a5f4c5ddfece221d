using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;

// The cabinets: the GameOverUI panel (a SnappyScrollView of one GameView per game, the TrophyPanel, the
// watch-ad panel, "Game Over"), shown by the GameSelectionMenu and by every game scene when the game is lost.
public static class Cabinets
{
    // The cabinets, left to right; each GameView and its machine are named after the game's scene.
    public static readonly string[] Games = { "BugHunt", "MeepMorpMaster", "ClusterBuster", "GauntletSmash",
        "KindergartenClimber", "LaserLightPanic", "SkySwimmer", "SwordTraining" };

    // The GameOverUI panel, made (inactive unless `active`) as the last child of `canvas`, which must be the
    // scene's root object named "Canvas" (Art.Canvas()): GameOverUI.CloseWatchAdPanel hides every other object
    // but a few by name, the Canvas among them. Also adds the GameLocker (a root object that keeps itself).
    // A game scene calls, after Art.Camera() and `var canvas = Art.Canvas().transform;`:
    //     gameManager.gameOverPanel = Cabinets.GameOverPanel(canvas, false).gameObject;
    // and AbstractGameManager.Lost switches it on. The GameSelectionMenu uses the same panel.
    // Buttons the player clicks (Program's `click NAME`): per game G: "G" (the machine: play), "GPlay", "GUnlock",
    // "GRetry", "GWatchAd" (double tickets), "GTrophy0".."GTrophy4"; shared: "LeftArrow", "RightArrow",
    // "CabinetSettingsButton", "CabinetBackButton", "BuyTrophyButton", "EquipTrophyButton", "CloseTrophyPanelButton",
    // and on the watch-ad panel "ContinueButton" and "NoThanksButton".
    public static GameOverUI GameOverPanel(Transform canvas, bool active = false)
    {
        GameObject popup = Art.Popup();
        var locker = Art.Add<GameLocker>("GameLocker");
        locker.popupPrefab = popup;
        locker.unlockPopupPrefab = Art.Popup(true);
        locker.purchaseClip = Art.Sound("purchase", 0.5f);

        var ui = Art.Ui("GameOverUI", canvas, 0, 0, 2048, 1536, typeof(GameOverUI)).GetComponent<GameOverUI>();
        ui.popupPrefab = popup;
        ui.introClip = Art.Sound("menu_intro", 8f);
        ui.loopClip = Art.Sound("menu_loop", 60f);
        ui.tallyA = Art.Sound("tally_tick", 0.1f);
        ui.tallyB = Art.Sound("tally_done", 0.5f);

        ui.gameOverText = Art.Ui("GameOverText", ui.transform, 0, 0, 1200, 300, typeof(CanvasGroup));
        Art.Text("GameOverLabel", ui.gameOverText.transform, "Game Over");
        ui.gameOverText.SetActive(false);

        ui.watchAdPanel = Art.Image("WatchAdPanel", ui.transform, 0, 0, 1200, 800).gameObject;
        Art.Text("WatchAdLabel", ui.watchAdPanel.transform, "Watch an ad to continue?", 0, 200);
        Art.Button("ContinueButton", ui.watchAdPanel.transform, ui.WatchAdAndContinue, 250, -200, "Continue");
        Art.Button("NoThanksButton", ui.watchAdPanel.transform, ui.CloseWatchAdPanel, -250, -200, "No thanks");
        ui.watchAdPanel.SetActive(false);

        var container = Art.Ui("Container", ui.transform, 0, 0, 2048, 1536);
        ui.container = container;
        var scroll = Art.Ui("ScrollView", container.transform, 0, 0, 2048, 1536, typeof(ScrollRect), typeof(SnappyScrollView));
        var rect = scroll.GetComponent<ScrollRect>();
        rect.vertical = false;
        rect.viewport = (RectTransform)scroll.transform;
        rect.content = (RectTransform)Art.Ui("Content", scroll.transform, 0, 0, 2048 * Games.Length, 1536).transform;
        var snappy = scroll.GetComponent<SnappyScrollView>();
        snappy.paginationDots = Art.Add<PaginationDots>("PaginationDots", container.transform, 0, -700);
        for (int i = 0; i < Games.Length; i++) Art.Image("Dot" + i, snappy.paginationDots.transform, (i - Games.Length / 2f) * 60, 0, 30, 30);

        var panel = TrophyPanel(container.transform, popup);
        for (int i = 0; i < Games.Length; i++) GameView(Games[i], rect.content, i * 2048, ui, panel, popup, rect);

        Art.Button("CabinetSettingsButton", container.transform, ui.GoToSettings, 850, 650, "Settings");
        Art.Button("CabinetBackButton", container.transform, () => ui.ChangeScene("GameSelectionMenu"), -850, 650, "Back");
        ui.gameObject.SetActive(active);
        return ui;
    }

    static TrophyPanel TrophyPanel(Transform parent, GameObject popup)
    {
        var p = Art.Ui("TrophyPanel", parent, 0, 0, 1400, 1000, typeof(Image), typeof(TrophyPanel)).GetComponent<TrophyPanel>();
        p.popupPrefab = popup;
        p.trophyImage = Art.Image("TrophyPanelImage", p.transform, -400, 100, 300, 300);
        p.nameText = Art.Text("TrophyName", p.transform, "", 200, 300);
        p.descriptionText = Art.Text("TrophyDescription", p.transform, "", 200, 150);
        p.priceText = Art.Text("TrophyPrice", p.transform, "", 200, 0);
        p.buyButton = Art.Button("BuyTrophyButton", p.transform, p.BuyPressed, 200, -300, "Buy").gameObject;
        var equip = Art.Button("EquipTrophyButton", p.transform, p.EquipPressed, -200, -300);
        p.equipButton = equip.gameObject;
        p.equipText = Art.Text("EquipText", equip.transform, "Equip");
        Art.Button("CloseTrophyPanelButton", p.transform, p.ClosePressed, 600, 420, "X");
        p.gameObject.SetActive(false);
        return p;
    }

    static void GameView(string game, Transform content, float x, GameOverUI ui, TrophyPanel panel, GameObject popup, ScrollRect rect)
    {
        var v = Art.Ui(game, content, x, 0, 2048, 1536, typeof(GameView)).GetComponent<GameView>();
        v.trophyPanel = panel.gameObject;
        v.popupPrefab = popup;
        Art.Button("LeftArrow", v.transform, v.ScrollLeft, -900, 0, "<");
        Art.Button("RightArrow", v.transform, v.ScrollRight, 900, 0, ">");
        v.headlineImage = Art.Image(game + "Headline", v.transform, 0, 620, 900, 200);
        v.headlineSprite = Art.Sprite(game + "_headline");
        v.ticketField = Art.Text(game + "Tickets", v.transform, "", 700, 520);
        v.highscoreCon = Art.Ui(game + "HighscoreCon", v.transform, -500, 450, 600, 100);
        v.highscoreField = Art.Text(game + "Highscore", v.highscoreCon.transform, "");

        // The machine: a container the machine prefab's copy is put in, and the screen playing the game's video.
        v.machineContainer = Art.Ui(game + "MachineContainer", v.transform, 0, 50, 700, 900, typeof(Button), typeof(EventTrigger));
        v.machinePrefab = Machine(game, rect);
        v.clickCon = (RectTransform)Art.Ui(game + "ClickCon", v.transform, 0, 150, 600, 450).transform;
        var screen = Art.Image(game + "Screen", v.clickCon, 0, 0, 600, 450);
        var video = Art.Ui(game + "Video", screen.transform, 0, 0, 560, 420, typeof(RawImage), typeof(VideoScript), typeof(VideoPlayer));
        var player = video.GetComponent<VideoPlayer>();
        player.clip = new VideoClip(game + "_attract", 15);
        video.GetComponent<VideoScript>().videoPlayer = player;

        // Trophy shop: five figures under the machine.
        v.trophySprites = Art.Sprites(game + "_trophy", 5);
        v.trophyButtons = new TrophyShopButton[5];
        for (int i = 0; i < 5; i++)
        {
            var go = Art.Ui(game + "Trophy" + i, v.transform, -600 + i * 300, -450, 200, 200, typeof(Image), typeof(TrophyShopButton), typeof(ButtonClickEffect));
            var b = go.GetComponent<TrophyShopButton>();
            b.targetGraphic = go.GetComponent<Image>();
            b.trophyImage = Art.Image(game + "TrophyImage" + i, go.transform, 0, 0, 180, 180);
            b.priceText = Art.Text(game + "TrophyPrice" + i, go.transform, "", 0, -120);
            b.equippedMark = Art.Image(game + "TrophyEquipped" + i, go.transform, 70, 70, 40, 40).gameObject;
            b.onClick.AddListener(() => v.TrophyButtonPressed(b));
            v.trophyButtons[i] = b;
        }

        v.normalContainer = Art.Ui(game + "Normal", v.transform, 0, -250, 800, 200);
        v.playButton = Art.Button(game + "Play", v.normalContainer.transform, v.PlayPressed, 0, 0, "Play").gameObject;
        v.lockedContainer = Art.Ui(game + "Locked", v.transform, 0, -250, 800, 200);
        v.lockedPriceText = Art.Text(game + "LockedPrice", v.lockedContainer.transform, "", -200, 0);
        Art.Button(game + "Unlock", v.lockedContainer.transform, v.UnlockPressed, 200, 0, "Unlock");
        v.lockedContainer.SetActive(false);
        v.comingSoonContainer = Art.Ui(game + "ComingSoon", v.transform, 0, -250, 800, 200);
        Art.Text(game + "ComingSoonText", v.comingSoonContainer.transform, "Coming soon!");
        v.comingSoonContainer.SetActive(false);

        // Retry mode, after a game: score and tickets tallied, retry, double tickets for an ad.
        v.retryContainer = Art.Ui(game + "RetryCon", v.transform, 0, -250, 1600, 250);
        v.retryScoreField = Art.Text(game + "RetryScore", v.retryContainer.transform, "", -500, 60);
        v.retryTicketField = Art.Text(game + "RetryTickets", v.retryContainer.transform, "", -500, -40);
        v.retryButton = (RectTransform)Art.Button(game + "Retry", v.retryContainer.transform, v.RetryPressed, 0, 0, "Retry").transform;
        var ad = Art.Button(game + "WatchAd", v.retryContainer.transform, null, 500, 0);
        ad.onClick.AddListener(() => v.WatchAdsPressed(ad));
        v.watchAdButton = ad;
        v.textConEnabled = Art.Ui(game + "WatchAdOn", ad.transform, 0, 0, 200, 80);
        Art.Text(game + "WatchAdOnText", v.textConEnabled.transform, "Watch an ad: double tickets!");
        v.textConDisabled = Art.Ui(game + "WatchAdOff", ad.transform, 0, 0, 200, 80);
        v.watchAdText = Art.Text(game + "WatchAdTimer", v.textConDisabled.transform, "");
        v.retryContainer.SetActive(false);
    }

    // The machine prefab: its animation and its sprite (named after the game: HighscoreKeeper's key), which
    // GameView makes the play button.
    static GameObject Machine(string game, ScrollRect rect)
    {
        var root = Art.Ui(game + "Machine", null, 0, 0, 700, 900);
        Art.Image("anim", root.transform, 0, 0, 700, 900);
        var sprite = Art.Ui(game, root.transform, 0, -20, 700, 900, typeof(Image), typeof(Button), typeof(EventTrigger),
            typeof(MachineClickEffect), typeof(ScrollThroughButtons));
        sprite.GetComponent<Image>().sprite = Art.Sprite(game + "_machine");
        sprite.GetComponent<ScrollThroughButtons>().mainScroll = rect;
        return Art.Prefab(root);
    }
}
