/*
 * Drives the app through its start-up and menu scenes as a player would, with clicks, taps, key
 * presses and waits, then checks the current scene, the visible texts, the playing sounds, saved
 * progress and log output. The private helpers chain: StartToMainMenu restarts and reaches the
 * main menu, ToCabinets builds on it, and ToTrophyRoom builds on that, so each test can begin from
 * a known scene. Several tests save or clear progress and then restart, so a later StartToMainMenu
 * in the same test is what checks that the change persisted.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start-up and the menu shell, played as a player would.
public class ShellTests : Play
{
    // Starts the app (privacy already accepted) and lets the intro comic run out to the main menu.
    void StartToMainMenu()
    {
        // Restart lands on the privacy scene only while the policy has not been accepted, so this
        // check lets the helper work on a first launch and on every later one.
        Restart();
        if (Scene == "PrivacyScene") Click("AcceptButton");
        // The 40 s limit covers the splash and the whole intro comic playing out unskipped; the
        // start-up test skips a page and needs only 20 s.
        WaitForScene("MainMenu", 40);
    }

    void ToCabinets()
    {
        // Reaches cabinet selection from a fresh start, which also clears any state a test left in
        // the menus.
        StartToMainMenu();
        Click("StartButton");
        WaitForScene("GameSelectionMenu");
    }

    void ToTrophyRoom()
    {
        ToCabinets();
        Click("TrophyRoomButton");
        WaitForScene("TrophyRoom");
    }

    // From the main menu: Start, the BugHunt cabinet, Play.
    void PlayBugHunt(bool waitForIt = true)
    {
        // Clicks StartButton with no navigation first, so the main menu must already be showing;
        // every caller runs StartToMainMenu or returns to MainMenu beforehand.
        Click("StartButton");
        WaitForScene("GameSelectionMenu");
        Click("BugHunt");
        Wait(1);   // the cabinet opens
        Click("BugHuntPlay");
        // With waitForIt false, the caller can check the screen before the game scene loads, as
        // the orientation test does while a rotate prompt holds the selection scene.
        if (waitForIt) WaitForScene("BugHunt");
    }

    /// <summary>
    /// These read settings widgets back so their values can be compared after a restart.
    /// ButtonSprite compares sprite names such as vibrate_off, not sprite objects.
    /// </summary>
    float SliderValue(string name) => Find(name).GetComponent<Slider>().value;
    string ButtonSprite(string name) => Find(name).GetComponent<Image>().sprite.name;

    [Fact]
    public void StartUp_FirstLaunchAsksPrivacy_SecondGoesStraightToTheComic()
    {
        // This test makes two launches. The first shows the privacy scene and then the comic. The
        // second starts at the splash, which shows that the acceptance outlived Restart.
        Restart();
        Assert.Equal("PrivacyScene", Scene);
        Assert.Contains("Privacy Policy", Texts());
        Click("AcceptButton");
        WaitForScene("IntroScene");
        Click("NextPageButton");   // skips a page
        WaitForScene("MainMenu", 20);
        Assert.True(Shows("Dreamland Arcade"));
        Click("SettingsButton");
        WaitForScene("SettingsMenu");
        Click("BackButton");
        WaitForScene("MainMenu");
        // Assert.Single needs exactly one match in the whole log, so a second initialisation
        // during the settings round trip would fail here.
        Assert.Single(Regex.Matches(Log.ToString(), "AssetBundleManager: simulation mode"));   // initialised once

        Restart();
        Assert.Equal("Splash", Scene);
        // Sounds are listed as name@volume strings. Here the logo jingle plays at 0.5, and after
        // the tap the list must be empty.
        Assert.Contains("cn_logo@0.5", Host.Sounds());
        Tap(0, 0);   // skips the jingle
        Assert.Empty(Host.Sounds());
        WaitForScene("IntroScene");
    }

    [Fact]
    public void SceneChange_ShowsLoadingProgress_ThenTheSceneInItsOrientation()
    {
        StartToMainMenu();
        Click("SettingsButton");
        // The text reads 0% right after the click and 100% after 0.1 s, while the scene is still
        // MainMenu.
        Assert.Contains("Loading... 0%", Texts());
        Wait(0.1f);
        Assert.Contains("Loading... 100%", Texts());
        Assert.Equal("MainMenu", Scene);   // holds 0.75 s for the rotation
        WaitForScene("SettingsMenu");
        // The settings scene runs in landscape, so width exceeds height; the BugHunt check below
        // expects the reverse.
        Assert.True(Screen.width > Screen.height);

        Click("BackButton");
        WaitForScene("MainMenu");
        PlayBugHunt();
        Assert.True(Screen.width < Screen.height);   // a portrait game

        StartToMainMenu();
        Rotate(DeviceOrientation.LandscapeLeft);   // the player holds the phone as the menu shows
        // After this toggle is clicked, asking for the portrait game while the device is held
        // landscape stops at the selection scene with a rotate prompt, and the game scene loads
        // only once Rotate(Portrait) is called.
        Click("OrientationPopupToggle");
        PlayBugHunt(false);
        Wait(2);
        Assert.Contains("Please rotate your device to portrait", Texts());
        Assert.Equal("GameSelectionMenu", Scene);
        Rotate(DeviceOrientation.Portrait);
        WaitForScene("BugHunt");
        Assert.True(Screen.width < Screen.height);
    }

    [Fact]
    public void MainMenu_ExitAsksFirst_ResetsTutorials_RemovesData_OpensMoreGames()
    {
        StartToMainMenu();
        Wait(0.2f);
        Key("Escape");
        Assert.Contains("Are you sure you want to exit?", Texts());
        Click("CloseButton");
        Assert.DoesNotContain("Are you sure you want to exit?", Texts());

        // The toggle is flipped here and read back after the settings round trip, so the main menu
        // must keep it across scene changes. EarnTicketsButton also gives the tickets that
        // RemoveSavedDataButton clears below.
        Click("OrientationPopupToggle");
        Click("SettingsButton");
        WaitForScene("SettingsMenu");
        Click("EarnTicketsButton");
        Click("BackButton");
        WaitForScene("MainMenu");
        Assert.True(Find("OrientationPopupToggle").GetComponent<Toggle>().isOn);

        ProgressTracker.SaveInt("BugHunt_tutorial", 1);   // BugHunt's and SwordTraining's tutorials were played before
        ProgressTracker.SaveInt("SwordTraining_tutorial", 1);
        // Both tutorial flags read 0 afterwards, so each game would show its tutorial again.
        Click("ResetTutorialsButton");
        Assert.Equal(0, ProgressTracker.GetInt("BugHunt_tutorial"));
        Assert.Equal(0, ProgressTracker.GetInt("SwordTraining_tutorial"));

        Click("PlayMoreGamesButton");
        Wait(0.3f);
        Assert.Contains("http://www.tallavex.com/mobile/", EngineHost.OpenedUrls);

        // Removing saved data holds across a restart: the tickets earned in settings read 0 after
        // StartToMainMenu.
        Click("RemoveSavedDataButton");
        StartToMainMenu();
        Assert.Equal(0, Tickets);

        Wait(0.2f);
        Key("Escape");
        Click("OkButton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void Settings_AreKeptAfterARestart_AndResetDataClearsProgress()
    {
        StartToMainMenu();
        Click("SettingsButton");
        WaitForScene("SettingsMenu");
        Slide("SFXSlider", 0.2f);
        Slide("BGMSlider", 0.8f);
        Assert.Contains("menu_loop@0.8", Host.Sounds());
        Click("VibrateButton");
        Assert.Equal("vibrate_off", ButtonSprite("VibrateButton"));

        Click("CreditsButton");
        Assert.True(Shows("Thanks for playing!"));
        // The 40 s wait lets the credits run out before the thanks text is checked as gone.
        Wait(40);
        Assert.False(Shows("Thanks for playing!"));

        Click("AchievementsButton");
        Assert.Contains("Social.ShowAchievementsUI", Log.ToString());
        Key("Escape");   // back where it came from
        WaitForScene("MainMenu");

        // After a restart and reopening settings, both slider values and the vibrate sprite must
        // come back as they were set.
        StartToMainMenu();
        Click("SettingsButton");
        WaitForScene("SettingsMenu");
        Assert.Equal(0.2f, SliderValue("SFXSlider"), 3);
        Assert.Equal(0.8f, SliderValue("BGMSlider"), 3);
        Assert.Equal("vibrate_off", ButtonSprite("VibrateButton"));

        // EarnTicketsButton gives 10000 tickets and unlocking ClusterBuster costs 1000 (its locked
        // label reads 1000t), so the settings screen reached from the BugHunt cabinet shows x
        // 9000; the trophy unlock in between spends none.
        Click("EarnTicketsButton");
        Assert.Equal("x 10000", Text("TicketCount"));
        Click("BackButton");
        WaitForScene("MainMenu");
        Click("StartButton");
        WaitForScene("GameSelectionMenu");
        Click("ClusterBuster");   // a locked cabinet: unlock it
        Wait(1);
        Click("OkButton");
        Wait(0.5f);
        // The second OkButton leads into the ClusterBuster scene, which proves the unlock went
        // through.
        Click("OkButton");
        WaitForScene("ClusterBuster");
        ToTrophyRoom();
        Click("UnlockTrophiesButton");
        Wait(2);   // the room reloads
        Key("Escape");
        WaitForScene("GameSelectionMenu");
        Click("BugHunt");
        Wait(1);
        Click("CabinetSettingsButton");
        WaitForScene("SettingsMenu");

        Assert.Equal("x 9000", Text("TicketCount"));
        // The reset needs a confirmation. After OK the count drops to x 0 at once, and the restart
        // then shows trophies and cabinet unlocks cleared as well.
        Click("ResetDataButton");
        Assert.Contains("Are you sure?\nAll of your progress will be lost!", Texts());
        Click("OkButton");
        Wait(0.1f);
        Assert.Equal("x 0", Text("TicketCount"));
        StartToMainMenu();
        Assert.Equal(0, Tickets);
        Assert.False(TrophyController.GetTrophy("BugHunt", 0).IsPurchased());
        Click("StartButton");
        WaitForScene("GameSelectionMenu");
        Assert.Equal("ClusterBuster: 1000t", Text("ClusterBusterLabel"));   // locked again
    }

    [Fact]
    public void TrophyRoom_UnlocksAndResetsAllTrophies_EscapeGoesToTheCabinets()
    {
        ToTrophyRoom();
        Click("UnlockTrophiesButton");
        Wait(2);   // the room reloads
        // Each trophy change is checked only after StartToMainMenu, so the assertions read the
        // saved state rather than the room's objects.
        StartToMainMenu();
        Assert.True(TrophyController.GetAllTrophiesInGame("SwordTraining").All(t => t.IsPurchased()));
        ToTrophyRoom();
        Click("ResetTrophiesButton");
        Wait(2);   // the room reloads
        StartToMainMenu();
        Assert.DoesNotContain(TrophyController.GetAllTrophiesInGame("SwordTraining"), t => t.IsPurchased());
        ToTrophyRoom();
        // Escape from the trophy room goes back to cabinet selection, not to the main menu.
        Key("Escape");
        WaitForScene("GameSelectionMenu");
    }

    [Fact]
    public void Sound_MenuMusicIntroThenLoop_SfxAtTheSavedVolume()
    {
        StartToMainMenu();
        // The menu music starts as an intro clip at 0.5; after 8.5 s it has switched to the loop
        // clip at the same volume.
        Assert.Contains("menu_intro@0.5", Host.Sounds());
        Wait(8.5f);
        Assert.DoesNotContain("menu_intro@0.5", Host.Sounds());
        Assert.Contains("menu_loop@0.5", Host.Sounds());

        Click("SettingsButton");
        WaitForScene("SettingsMenu");
        Slide("SFXSlider", 0.3f);
        Click("CreditsButton");
        // The click plays at the slider's 0.3 while the music stays at 0.5, so the SFX slider sets
        // only the effects.
        Assert.Contains("ui_click@0.3", Host.Sounds());
        Assert.Contains("menu_loop@0.5", Host.Sounds());   // the music plays on across the menus
    }

    [Fact]
    public void Sound_GameSfxPauseAndResumeWithTheGame()
    {
        StartToMainMenu();
        PlayBugHunt();
        Wait(1);
        Tap(0, 0);   // starts the countdown
        Wait(1.5f);
        Assert.Contains("go@0.5", Host.Sounds());
        Click("PauseButton");
        Assert.Contains("Paused", Texts());
        Assert.DoesNotContain("go@0.5", Host.Sounds());
        Assert.Contains("bughunt_intro@0.5", Host.Sounds());   // the music plays on
        Click("ResumeButton");
        Wait(1);
        Assert.Contains("go@0.5", Host.Sounds());
    }

    [Fact]
    public void TutorialForcer_ReplaysACompletedTutorial()
    {
        StartToMainMenu();
        ProgressTracker.SaveInt("BugHunt_tutorial", 1);   // BugHunt's tutorial was completed before
        // With the flag saved as 1, the loop hint stays hidden. Once TutorialForcerToggle is
        // clicked, the same saved flag no longer hides it.
        PlayBugHunt();
        Wait(1);
        Tap(0, 0);
        Wait(3);
        Assert.DoesNotContain("Draw a loop around the bug!", Texts());

        StartToMainMenu();
        Click("TutorialForcerToggle");
        PlayBugHunt();
        Wait(1);
        Tap(0, 0);
        Wait(3);
        Assert.Contains("Draw a loop around the bug!", Texts());
    }

    [Fact]
    public void PatternSpawner_WithNoPatternDueYet_WaitsForOne()
    {
        StartGame("SkySwimmer", 2.5f, setup: () =>
        {
            // RemovePatterns takes an index, and each removal shifts the later indexes, so IndexOf
            // is looked up again until no delay-0 pattern is left.
            var spawner = UnityEngine.Object.FindObjectOfType<SkySwimmer.Spawner>();
            while (spawner.spawnPatternDelay.Contains(0)) spawner.RemovePatterns(spawner.spawnPatternDelay.IndexOf(0));   // left: boots (15 s), mixed (30 s)
        });
        // No pattern is due at the start, so nothing may be logged; the spawner must wait rather
        // than pick one early.
        Assert.DoesNotContain("Spawning pattern", Log.ToString());
        var lapis = SkySwimmer.GameManager.instance.player;
        // Each iteration is one tap or one step, so 450 iterations make 15 s only at 30 steps a
        // second. A tap comes when the sign of Lapis's height matches her direction, meaning she
        // is swimming away from the middle; the tap turns her back.
        for (int i = 0; i < 450; i++)   // 15 s, Lapis kept in the middle by taps
            if (Mathf.Sign(lapis.transform.position.y) == lapis.GetDirection()) Tap(0, 0); else EngineHost.Step();
        // After the removals the boots pattern is index 0, and it is the first to come due, at 15
        // s.
        Assert.Contains("Spawning pattern 0 (boots)", Log.ToString());
    }

    // The menus keep no pool of their own: a popup pooled in one goes with it, and a positioned spawn passes it over.
    [Fact]
    public void ObjectPool_PositionedSpawn_PassesOverAnObjectGoneWithItsScene()
    {
        StartToMainMenu();
        Wait(0.2f);
        Key("Escape");
        Click("CloseButton");   // the exit popup goes back to the pool
        Click("SettingsButton");
        WaitForScene("SettingsMenu");
        Click("BackButton");
        WaitForScene("MainMenu");
        // popup != null uses Unity's overloaded equality, which also treats a destroyed object as
        // null, so a pooled instance lost with the old scene fails this check.
        var popup = ObjectPool.SpawnGameObject(UnityEngine.Object.FindObjectOfType<MainMenuManager>().popupPrefab, Vector3.zero);
        Assert.True(popup != null && popup.activeInHierarchy);
    }

    // Effects played on an object (as a bat plays its wings), one after another: the object keeps one source.
    [Fact]
    public void Sound_EffectsOnAnObject_ReuseItsIdleSource()
    {
        StartToMainMenu();
        // The new object has no AudioSource, so the first play must add one and the later plays
        // must reuse it.
        var bat = new GameObject("Bat");
        var clip = Art.Sound("bat_fly", 0.5f);
        SoundManager.PlaySFXSound(clip, 1, bat);
        Wait(1);
        // The looping overload returns its source, which is stopped at once so it is idle again
        // before the third play; a second source would fail Assert.Single.
        SoundManager.PlaySFXSound(clip, true, 1, bat).Stop();
        SoundManager.PlaySFXSound(clip, 1, bat);
        Assert.Single(bat.GetComponents<AudioSource>());
    }

    [Fact]
    public void Slowmotion_SlowsTheAfterImagesToo()
    {
        StartGame("GauntletSmash", 2.6f);
        Hold(500, 0, 1.5f);   // a long dash: Garnet leaves after-images, still frames of her clip
        GAF.Core.GAFBakedMovieClip[] ghosts = null;
        // Within polls for up to 1 s, and the lambda stores the ghost clips it found so the
        // assertion below checks those same objects; Show() supplies the failure message.
        Assert.True(Within(1, () => (ghosts = All<GAF.Core.GAFBakedMovieClip>().Where(c => c.name == "gauntlet_ghost").ToArray()).Length > 0), Show());
        GauntletSmash.GameManager.instance.SetTimeScale(0.5f);
        // Halving the time scale must leave every captured ghost clip at 15 frames per second.
        Assert.All(ghosts, c => Assert.Equal(15u, c.settings.targetFPS));
    }
}
