/*
 * Walks the menus as a player would: from the main menu into the cabinet carousel, unlocking
 * games, buying and equipping trophies, and the tally shown over a BugHunt game over. ToCabinets
 * and Choose navigate, and PopupClick answers the topmost matching popup. LoseBugHunt plays a
 * first run, tutorial included, until the clock ends it. Several tests restart and return to the
 * cabinets to check that tickets, unlocks, purchases and highscores were saved.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;

// The cabinets (game selection, unlocking games, the trophy shop, the game-over tally), played.
public class CabinetTests : Play
{
    void ToCabinets(bool restart = true)
    {
        if (restart) Restart("MainMenu");
        Click("StartButton");
        WaitForScene("GameSelectionMenu");
    }

    void Choose(string game) { Click(game); Wait(0.5f); }

    // Taps `button` on the open popup that says `text` (popups stack; the player taps the one on top).
    void PopupClick(string text, string button)
    {
        // Matches popups on their first text and takes the last match as the one on top; a missing
        // popup fails with a dump of the scene.
        var popup = UnityEngine.Object.FindObjectsOfType<PopupController>().LastOrDefault(p => p.GetComponentInChildren<TMP_Text>().text == text);
        Assert.True(popup != null, "no popup " + text + "\n" + Show());
        // Invokes the button's handler directly, then steps one frame so its effects show before
        // the next check.
        popup.GetComponentsInChildren<Button>().First(b => b.name == button).onClick.Invoke();
        EngineHost.Step();
    }

    string CurrentCabinet => UnityEngine.Object.FindObjectOfType<SnappyScrollView>().GetCurrentGameView().name;

    // Plays BugHunt from its cabinet: the tutorial's bugs caught with loops, then time runs out.
    void LoseBugHunt()
    {
        Choose("BugHunt");
        Click("BugHuntPlay");
        WaitForScene("BugHunt");
        Tap(0, 0);
        Wait(4);
        // While the tutorial shows, draws up to ten loops a second apart: the first at radius 250
        // round the centre for the single bug, then wider 450 loops for the three that follow.
        for (int i = 0; i < 10 && Active("Tutorial"); i++) { Loop(i == 0 ? 250 : 450); Wait(1); }
        // Polls every 0.1 s for up to a minute of play.
        for (float t = 0; t < 60 && !Shows("Game Over"); t += 0.1f) Wait(0.1f);
        Assert.True(Shows("Game Over"), Show());
    }

    void Loop(float r)
    {
        Down(r, 0);
        // Each of the 46 moves turns π/20 (9°), 414° in all, so the stroke overlaps its start by
        // 54°; the Up lands on the last point.
        for (int i = 1; i <= 46; i++) Move(r * Mathf.Cos(i * Mathf.PI / 20), r * Mathf.Sin(i * Mathf.PI / 20));
        Up(r * Mathf.Cos(46 * Mathf.PI / 20), r * Mathf.Sin(46 * Mathf.PI / 20));
    }

    [Fact]
    public void ChooseGame_CabinetShowsHighscoreTrophiesAndPlay_ScrollsWithItsDot_EscapeBackToMainMenu()
    {
        ToCabinets();
        Choose("BugHunt");
        Assert.Equal("BugHunt", CurrentCabinet);
        Assert.Equal("Highscore: 0", Text("BugHuntHighscore"));
        Assert.Equal("2000", Text("BugHuntTrophyPrice3"));
        Assert.True(Active("BugHuntPlay"));
        Click("RightArrow");
        Wait(1);
        Assert.Equal("MeepMorpMaster", CurrentCabinet);
        Assert.True(Find("Dot1").transform.localScale.x > Find("Dot0").transform.localScale.x);
        Click("LeftArrow");
        Wait(1);
        Assert.Equal("BugHunt", CurrentCabinet);
        Assert.True(Find("Dot0").transform.localScale.x > 1.4f);
        // The first Escape leaves the open cabinet for the selection screen; the second returns to
        // the main menu.
        Key("Escape");
        Wait(0.5f);
        Assert.True(Shows("Choose a game"));
        Assert.False(Active("BugHuntPlay"));
        Key("Escape");
        WaitForScene("MainMenu");

        // Without a restart, the same path from the main menu still reaches play.
        ToCabinets(false);
        Choose("BugHunt");
        Click("BugHuntPlay");
        WaitForScene("BugHunt");
    }

    [Fact]
    public void EggTutorial_ShowsOnTheFirstVisitOnly()
    {
        ToCabinets();
        Choose("MeepMorpMaster");
        Assert.True(Shows("Tap a trophy to see what it does!"));
        Click("MeepMorpMasterTrophy0");
        Assert.True(Shows("Angry Peridot"));
        Assert.True(Shows("Buy trophies with your tickets"));
        Click("EggOkButton");
        Assert.False(Shows("Buy trophies with your tickets"));

        ToCabinets();
        Choose("MeepMorpMaster");
        Assert.False(Shows("Tap a trophy"));
    }

    [Fact]
    public void UnlockGame_EnoughTickets_SpendsSavesAndStartsIt()
    {
        EarnTickets();
        ToCabinets();
        Assert.Equal("ClusterBuster: 1000t", Text("ClusterBusterLabel"));
        Assert.True(Active("ClusterBusterRope"));
        Click("ClusterBuster");
        Assert.Equal("1000", Text("PriceText"));
        PopupClick("Game is locked\nUnlock for", "OkButton");
        PopupClick("Are you sure?", "OkButton");
        WaitForScene("ClusterBuster");
        // The 1000 unlock takes the earned balance to 9000.
        Assert.Equal(9000, Tickets);

        ToCabinets();
        Assert.Equal(9000, Tickets);
        Assert.Equal("ClusterBuster", Text("ClusterBusterLabel"));
        Assert.False(Active("ClusterBusterRope"));
        Choose("ClusterBuster");
        Assert.True(Active("ClusterBusterPlay"));
    }

    [Fact]
    public void UnlockGame_TooFewTickets_OrCancelled_ChangesNothing()
    {
        ToCabinets();
        Click("SkySwimmer");
        PopupClick("Game is locked\nUnlock for", "OkButton");
        Assert.True(Shows("Not enough tickets!"));
        PopupClick("Not enough tickets!", "OkButton");
        Choose("BugHunt");
        Click("SkySwimmerUnlock");   // the locked cabinet's own unlock button
        Assert.True(Shows("Not enough tickets!"));

        EarnTickets();
        ToCabinets();
        Choose("BugHunt");
        Assert.Equal("1000?", Text("SkySwimmerLockedPrice"));
        Click("SkySwimmerUnlock");
        // CloseButton cancels at the confirmation step, so no tickets are spent.
        PopupClick("Are you sure?", "CloseButton");
        Key("Escape");
        Wait(0.5f);
        Click("SkySwimmer");
        PopupClick("Game is locked\nUnlock for", "OkButton");
        PopupClick("Are you sure?", "CloseButton");
        Click("SkySwimmer");
        Assert.True(Find("UnlockPopup").GetComponent<Image>().color.a > 0);   // its dark background back after the cancel
        Assert.Equal(10000, Tickets);

        ToCabinets();
        Assert.Equal(10000, Tickets);
        Assert.Equal("SkySwimmer: 1000t", Text("SkySwimmerLabel"));
    }

    [Fact]
    public void TrophyShop_BuyAndEquip_SavedAndSwitchedOnInTheNextRun()
    {
        EarnTickets();
        ToCabinets();
        Choose("BugHunt");
        Click("BugHuntTrophy3");
        Assert.Equal("Soup ", Text("TrophyName"));
        Assert.Equal("2000", Text("TrophyPrice"));
        Click("BuyTrophyButton");
        Assert.Equal(8000, Tickets);
        Assert.False(Active("BuyTrophyButton"));
        Click("EquipTrophyButton");
        Assert.Equal("Unequip", Text("EquipText"));
        Assert.True(Active("BugHuntTrophyEquipped3"));

        ToCabinets();
        Assert.Equal(8000, Tickets);
        Choose("BugHunt");
        Assert.Null(Text("BugHuntTrophyPrice3"));   // bought: no price
        Assert.True(Active("BugHuntTrophyEquipped3"));
        Click("BugHuntPlay");
        WaitForScene("BugHunt");
        Assert.True(Active("bug_goldnet"));   // Soup: the golden net
    }

    [Fact]
    public void TrophyShop_TwoCostumesEquipped_OnlyTheLastIsWorn()
    {
        BuyTrophies("GauntletSmash", new[] { 0, 1 }, 0, 1);
        // With both costumes equipped only the second is shown; the first and the plain gauntlet
        // stay inactive.
        Assert.True(Active("guantlet_meatbeat"));
        Assert.False(Active("guantlet_brassknuckles") || Active("gauntlet"));
    }

    [Fact]
    public void TrophyShop_RefusesWithTooFewTickets_OrForALockedGame()
    {
        ToCabinets();
        Choose("BugHunt");
        Click("BugHuntTrophy1");
        Click("BuyTrophyButton");
        Assert.True(Shows("Not enough tickets!"));
        Assert.True(Active("BuyTrophyButton"));
        PopupClick("Not enough tickets!", "OkButton");
        Click("CloseTrophyPanelButton");
        Click("SwordTrainingTrophy0");
        Assert.True(Shows("Unlock this game first to purchase figure"));
        Assert.False(Active("TrophyPanel"));

        ToCabinets();
        Choose("BugHunt");
        Assert.Equal("500", Text("BugHuntTrophyPrice1"));   // nothing was bought
    }

    [Fact]
    public void GameOver_WatchAdPanel_ThenTheCabinetTalliesAndBanksTheRun()
    {
        ToCabinets();
        LoseBugHunt();
        int banked = Tickets;
        // Tickets are banked as the game ends, before any tally screen appears.
        Assert.True(banked > 0);
        Wait(2.5f);
        Assert.True(Shows("Watch an ad to continue?"));
        Click("NoThanksButton");
        Wait(5);
        // The cabinet view opens over the BugHunt scene itself, turned to its own game.
        Assert.Equal("BugHunt", Scene);
        Assert.Equal("BugHunt", CurrentCabinet);
        Assert.Equal("New highscore!", Text("BugHuntHighscore"));
        int score = int.Parse(Text("BugHuntRetryScore").Substring("Score: ".Length));
        Assert.True(score > 0);
        Assert.Equal("x " + banked, Text("BugHuntRetryTickets"));
        Click("BugHuntRetry");
        WaitForScene("BugHunt");
        Wait(3);
        Assert.True(Shows("Tap to start"));

        ToCabinets();
        // Back from the main menu, the balance and the highscore shown must be those of the run.
        Assert.Equal(banked, Tickets);
        Choose("BugHunt");
        Assert.Equal("Highscore: " + score, Text("BugHuntHighscore"));
    }

    [Fact]
    public void GameOver_ContinueResumes_NoInternetSaysSo_DoubleTicketsAdds100_SettingsAndBack()
    {
        ToCabinets();
        LoseBugHunt();
        Wait(2.5f);
        // With no connection the continue button only reports it; after reconnecting, the same
        // button resumes play.
        EngineHost.SetInternetReachable(false);
        Click("ContinueButton");
        Assert.True(Shows("Could not connect you to the internet!"));
        PopupClick("Could not connect you to the internet!", "OkButton");
        EngineHost.SetInternetReachable(true);
        Click("ContinueButton");
        Wait(1.5f);
        Assert.False(Active("GameOverUI"));
        Assert.True(Shows("Ready?"));   // a new countdown: 20 more seconds

        for (float t = 0; t < 40 && !Shows("Watch an ad to continue?"); t += 0.5f) Wait(0.5f);
        Click("NoThanksButton");
        Wait(5);
        int tickets = Tickets;
        Click("BugHuntWatchAd");
        Wait(2);
        // Watching the ad adds 100 tickets once; the button then stays disabled.
        Assert.Equal(tickets + 100, Tickets);
        Assert.False(Find("BugHuntWatchAd").GetComponent<Button>().interactable);

        Click("CabinetSettingsButton");
        WaitForScene("SettingsMenu");
        Click("BackButton");
        WaitForScene("BugHunt");
        Wait(1);
        // Returning from settings brings back the BugHunt scene with its game-over cabinet view,
        // retry button included.
        Assert.True(Active("GameOverUI"));
        Assert.Equal("BugHunt", CurrentCabinet);
        Assert.True(Active("BugHuntRetry"));
    }

    [Fact]
    public void WatchCN_NoAppOpensTheStore_OrSaysThereIsNoInternet()
    {
        ToCabinets();
        EngineHost.SetInternetReachable(false);
        Click("WatchCNButton");
        Wait(0.5f);
        Assert.True(Shows("Could not connect you to the internet!"));
        // Offline, nothing is opened; online, exactly one URL, a store page, is opened.
        Assert.Empty(EngineHost.OpenedUrls);
        PopupClick("Could not connect you to the internet!", "OkButton");
        EngineHost.SetInternetReachable(true);
        Click("WatchCNButton");
        Wait(0.5f);
        Assert.Equal("https://play.google.com/store/apps/details?id=com.turner.cnvideoapp", EngineHost.OpenedUrls.Single());
    }
}
