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
        SavePath = Path.Combine(Path.GetTempPath(), "arcade-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SavePath);
        oldOut = Console.Out;
        Console.SetOut(Log);
        Host.RegisterScenes();
        Host.Start(SavePath, null, 1);
    }

    public void Dispose()
    {
        Console.SetOut(oldOut);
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
    protected void Click(string name) => Assert.True(Host.Click(name), "no active button " + name + "\n" + Host.Show());
    protected void Slide(string name, float value) => Assert.True(Host.Slide(name, value), "no active slider " + name);

    protected string Scene => SceneManager.GetActiveScene().name;
    protected int Tickets => TicketKeeper.GetTickets();
    protected List<string> Texts() => Host.Texts().Select(p => p.Value).ToList();
    protected string Text(string objectName) => Host.Texts().Where(p => p.Key == objectName).Select(p => p.Value).FirstOrDefault();
    protected bool Shows(string text) => Texts().Any(t => t != null && t.Contains(text));
    protected GameObject Find(string name) => GameObject.Find(name);
    protected string Show() => Host.Show();

    // Waits (up to `seconds`) until the scene named `scene` is active.
    protected void WaitForScene(string scene, float seconds = 10)
    {
        for (float t = 0; t < seconds && Scene != scene; t += EngineHost.FrameTime) EngineHost.Step();
        Assert.True(Scene == scene, "expected scene " + scene + "\n" + Show());
        EngineHost.Step();   // its first frame: Start has run
    }
}
