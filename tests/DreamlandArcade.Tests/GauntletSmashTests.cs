using System.Linq;
using GauntletSmash;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GM = GauntletSmash.GameManager;

public class GauntletSmashTests : Play
{
    static PlayerInput Player => GM.instance.player;
    static int Lives => Player.GetComponent<PlayerHealth>().GetHealth();
    static Enemy[] Enemies => Object.FindObjectsOfType<Enemy>().Where(e => !e.IsDead()).ToArray();

    // Opens the game (its tutorial already seen unless `tutorial`) and taps through the countdown.
    void Start(bool tutorial = false)
    {
        if (!tutorial) ProgressTracker.SaveInt("GauntletSmash_tutorial", 1);
        Load("GauntletSmash");
        Tap(0, 0);
        Wait(2.2f);
    }

    [Fact]
    public void Explore()
    {
        Load("SettingsMenu");
        Click("EarnTicketsButton");
        Load("GameSelectionMenu");
        Click("GauntletSmash");
        Wait(0.5f);
        Click("OkButton");
        Wait(1f);
        Click("GauntletSmash");
        Wait(2f);
        Click("GauntletSmashTrophy2");
        Wait(0.5f);
        Click("BuyTrophyButton");
        Click("EquipTrophyButton");
        Assert.Equal("", Show());
    }
}
