using System.Linq;
using SwordTraining;
using UnityEngine;
using Xunit;
using GM = SwordTraining.GameManager;

public class SwordTrainingTests : Play
{
    // The large shape in the middle (the one traced), or null.
    static SwordTraining.Shape Middle => Object.FindObjectsOfType<SwordTraining.Shape>()
        .FirstOrDefault(s => s.transform.position == new Vector3(0, 0, -1));

    // Opens the game (its tutorial already seen unless `tutorial`), taps through the countdown.
    void Start(bool tutorial = false)
    {
        if (!tutorial) ProgressTracker.SaveInt("SwordTraining_tutorial", 1);
        Load("SwordTraining");
        Tap(0, 0);
        Wait(2.2f);
    }

    // Waits until a shape is ready to trace in the middle.
    void WaitForShape(float seconds = 10)
    {
        for (float t = 0; t < seconds && (Middle == null || Middle.transform.localScale.x < 2f); t += 0.1f) Wait(0.1f);
        Assert.True(Middle != null, "no shape\n" + Show());
    }

    // Traces the middle shape's outline at `scale` (1.5 = the graded outline: a perfect trace).
    void Trace(float scale = 1.5f)
    {
        var pts = Middle.GetComponent<EdgeCollider2D>().points.Select(p => p * scale).ToList();
        Down(pts[0].x, pts[0].y);
        for (int i = 1; i < pts.Count; i++)
            for (int j = 1; j <= 8; j++) { var p = Vector2.Lerp(pts[i - 1], pts[i], j / 8f); Move(p.x, p.y); }
        Up(pts[pts.Count - 1].x, pts[pts.Count - 1].y);
    }

    [Fact]
    public void Explore()
    {
        Start();
        WaitForShape();
        Assert.Equal("", Show());
    }
}
