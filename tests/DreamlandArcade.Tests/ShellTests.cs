using System.Linq;
using UnityEngine;
using Xunit;

// Issue 5: the start-up and the menu shell, played as a player would.
public class ShellTests : Play
{
    [Fact]
    public void StartUp_FirstLaunchAsksPrivacy_SecondGoesStraightToTheComic()
    {
        Restart();
        Assert.Equal("PrivacyScene", Scene);
        Assert.Contains("Privacy Policy", Texts());
        Click("AcceptButton");
        WaitForScene("IntroScene");
        Click("NextPageButton");
        WaitForScene("MainMenu", 30);
        Assert.True(Shows("Dreamland Arcade"));

        Restart();
        Assert.Equal("Splash", Scene);
        WaitForScene("IntroScene");
    }
}
