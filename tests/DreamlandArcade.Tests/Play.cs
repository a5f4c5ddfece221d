using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a fresh app on a fresh save folder; drives it as a player would.
public abstract class Play : IDisposable
{
    protected readonly string SavePath;
    protected readonly StringWriter Log = new StringWriter();   // Debug.Log output
    readonly TextWriter oldOut;

    protected Play()
    {
        // A fresh folder per test, so saved tickets, trophies and tutorial flags never carry from
        // one test into the next. Format "N" is 32 hex digits with no hyphens.
        SavePath = Path.Combine(Path.GetTempPath(), "arcade-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SavePath);
        // The writer is kept so Dispose can put it back. Otherwise later tests would write into
        // this test's Log.
        oldOut = Console.Out;
        Console.SetOut(Log);
        Host.RegisterScenes();
        // Starts with no scene loaded, so each test picks where it begins.
        Host.Start(SavePath, null, 1);
    }

    public void Dispose()
    {
        Console.SetOut(oldOut);
        // Deleting can throw while a file is still open. The failure is swallowed so that Dispose
        // never hides the test's own result.
        try { Directory.Delete(SavePath, true); } catch (Exception) { }
    }

    // Quits and starts the app again on the same saved data, at `scene` (null: nothing loaded).
    protected void Restart(string scene = "Splash") => Host.Start(SavePath, scene, 1);

    protected void Load(string scene) => Host.Load(scene);
    protected void Rotate(DeviceOrientation o) { EngineHost.SetDeviceOrientation(o); EngineHost.Step(); }
    protected void Wait(float seconds) => Host.Wait(seconds);
    protected void Tap(float x, float y) => Host.Tap(x, y);
    protected void Down(float x, float y) => Host.Down(x, y);
    protected void Move(float x, float y) => Host.Move(x, y);
    protected void Up(float x, float y) => Host.Up(x, y);
    protected void Hold(float x, float y, float seconds) => Host.Hold(x, y, seconds);
    protected void Drag(float x1, float y1, float x2, float y2, float seconds) => Host.Drag(x1, y1, x2, y2, seconds);
    protected void Key(string name) => Host.Key(name);
    /// <summary>
    /// The message carries Host.Show(), so a failed click reports what the screen held.
    /// </summary>
    protected void Click(string name) => Assert.True(Host.Click(name), "no active button " + name + "\n" + Host.Show());
    protected void Slide(string name, float value) => Assert.True(Host.Slide(name, value), "no active slider " + name);

    protected string Scene => SceneManager.GetActiveScene().name;
    protected int Tickets => TicketKeeper.GetTickets();
    protected List<string> Texts() => Host.Texts().Select(p => p.Value).ToList();
    protected string Text(string objectName) => Host.Texts().Where(p => p.Key == objectName).Select(p => p.Value).FirstOrDefault();
    protected bool Shows(string text) => Texts().Any(t => t != null && t.Contains(text));
    protected GameObject Find(string name) => GameObject.Find(name);
    protected static bool Active(string name) => GameObject.Find(name) != null;
    protected static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
    protected string Show() => Host.Show();

    // Plays frame by frame until `cond` holds, for at most `seconds`; whether it did.
    protected static bool Within(float seconds, Func<bool> cond)
    {
        // The condition is checked before each step, so one already true costs no frame. The check
        // after the loop covers the state left by the last step.
        for (float t = 0; t < seconds; t += EngineHost.FrameTime) { if (cond()) return true; EngineHost.Step(); }
        return cond();
    }

    protected static AbstractGameManager Game => UnityEngine.Object.FindObjectOfType<AbstractGameManager>();

    // Opens `game` (its tutorial seen before, unless `tutorial`) unless it stands at "Tap to start" already; `setup` runs
    // before the tap; then the countdown, `seconds` after the tap.
    protected void StartGame(string game, float seconds, bool tutorial = false, Action setup = null)
    {
        // The flag is written before the scene opens; a flag of 1 skips the tutorial and 0 plays
        // it.
        if (!tutorial) ProgressTracker.SaveInt(game + "_tutorial", 1);
        // No reload when a Restart already left the game waiting at "Tap to start".
        if (Scene != game || Text("CountdownText") != "Tap to start") Load(game);
        setup?.Invoke();
        Tap(0, 0);
        Wait(seconds);
    }

    // Opens `game` (its tutorial seen before) and plays its start: "Tap to start" while the game waits paused (`waiting`
    // checks it), then a tap: "Ready?", and "GO!" 1.2 s after the tap.
    protected void TapReadyGo(string game, Action waiting = null)
    {
        ProgressTracker.SaveInt(game + "_tutorial", 1);
        Load(game);
        Wait(1);
        Assert.Equal("Tap to start", Text("CountdownText"));
        Assert.True(Game.IsPaused());
        waiting?.Invoke();
        Tap(0, 0);
        // 0.3 s here plus 0.9 s below makes the 1.2 s from the tap to "GO!".
        Wait(0.3f);
        Assert.Equal("Ready?", Text("CountdownText"));
        Wait(0.9f);
        Assert.Equal("GO!", Text("CountdownText"));
    }

    // The game lost, its watch-ad panel up: "No thanks", then its cabinet in retry mode shows the run's score and tickets.
    protected void Tally(string game, int score, int tickets)
    {
        Click("NoThanksButton");
        // Gives the scene change back to the cabinet time to finish.
        Wait(3);
        Assert.Equal("Score: " + score, Text(game + "RetryScore"));
        Assert.Equal("x " + tickets, Text(game + "RetryTickets"));
    }

    // The game lost, its watch-ad panel up: Continue, the ad, "Ready?" (`ready` checks the game then), and 2.5 s later it
    // plays on, the game-over panel gone.
    protected void ContinueAfterAd(Action ready)
    {
        Click("ContinueButton");
        // Stops on the first frame that shows "Ready?", so `ready` sees the game at that moment
        // and not after some fixed wait.
        Assert.True(Within(3, () => Text("CountdownText") == "Ready?"), Show());
        ready();
        Wait(2.5f);
        Assert.False(Game.IsPaused() || Active("GameOverUI"));
    }

    // Pauses the running game by Escape, then by focus loss (focus back at once): "Paused" shows and `state` stands still
    // for `seconds`, until Resume; 0.5 s later `resumed(before, now)` holds (default: the state changed).
    // `before` runs before each pause, `paused` at its start.
    protected void PauseByEscapeAndFocusLoss<T>(Func<T> state, float seconds = 1, Action before = null, Action paused = null,
        Action<T, T> resumed = null)
    {
        foreach (bool escape in new[] { true, false })
        {
            before?.Invoke();
            if (escape) Key("Escape");
            else { EngineHost.SendApplicationFocus(false); EngineHost.Step(); EngineHost.SendApplicationFocus(true); }
            Assert.True(Shows("Paused") && Game.IsPaused(), Show());
            // Taken only after the pause shows, so that `state` has to stand still from here.
            T then = state();
            paused?.Invoke();
            Wait(seconds);
            Assert.Equal(then, state());
            Assert.True(Game.IsPaused());
            Click("ResumeButton");
            Assert.False(Shows("Paused") || Game.IsPaused());
            Wait(0.5f);
            (resumed ?? ((a, b) => Assert.NotEqual(a, b)))(then, state());
        }
    }

    // Settings' Earn Tickets button: 10000 tickets.
    protected void EarnTickets()
    {
        Load("SettingsMenu");
        Click("EarnTicketsButton");
    }

    // Trophy Room's unlock-all, then a new start of the app.
    protected void UnlockAllTrophies()
    {
        Load("TrophyRoom");
        Click("UnlockTrophiesButton");
        // Nothing is loaded after the restart; the caller's next Load picks the scene.
        Restart(null);
    }

    // Opens `game`'s cabinet in the GameSelectionMenu; a locked game is unlocked first ("Game is locked", "Are you sure?":
    // the game starts) and the player comes back.
    protected void OpenCabinet(string game)
    {
        Load("GameSelectionMenu");
        Click(game);
        // An unlocked game opens its cabinet straight away; 0.5 s lets it open.
        if (!Shows("Game is locked")) { Wait(0.5f); return; }
        // The first OK answers "Game is locked", the second "Are you sure?".
        Click("OkButton");
        Click("OkButton");
        WaitForScene(game);
        // The second call finds the game unlocked, so it ends at the open cabinet.
        OpenCabinet(game);
    }

    // In the open cabinet, each trophy's panel: the trophy bought unless it is, its equip button pressed (equip or unequip)
    // when the trophy is in `equip`; then Play (the game's tutorial seen before) and the game's scene.
    protected void Shop(string game, int[] trophies, params int[] equip)
    {
        foreach (int i in trophies)
        {
            Click(game + "Trophy" + i);
            // The buy button shows only for a trophy not yet owned.
            if (Active("BuyTrophyButton")) Click("BuyTrophyButton");
            if (equip.Contains(i)) Click("EquipTrophyButton");
            Click("CloseTrophyPanelButton");
        }
        ProgressTracker.SaveInt(game + "_tutorial", 1);
        Click(game + "Play");
        WaitForScene(game);
    }

    // Tickets earned, the game unlocked if need be, `trophies` bought (those in `equip` equipped), the game opened.
    protected void BuyTrophies(string game, int[] trophies, params int[] equip)
    {
        EarnTickets();
        OpenCabinet(game);
        Shop(game, trophies, equip);
    }

    // Waits (up to `seconds`) until the scene named `scene` is active.
    protected void WaitForScene(string scene, float seconds = 10)
    {
        Assert.True(Within(seconds, () => Scene == scene), "expected scene " + scene + "\n" + Show());
        EngineHost.Step();   // its first frame: Start has run
    }
}
