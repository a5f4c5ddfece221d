/*
 * Builds the settings menu scene: a camera and canvas, a SettingsUI with menu music and a popup
 * prefab, then labelled controls whose handlers are SettingsUI methods. The widgets the UI needs
 * later are stored back on it as they are made: the sliders, the vibration button and its two
 * sprites, the achievements button and the credits panel. The credits panel is built last, filled
 * with its children, then hidden.
 */
using UnityEngine;
using UnityEngine.UI;

// SettingsMenu: sound and music sliders, vibration, credits, achievements, reset data, earn tickets, back.
public static class SettingsMenuScene
{
    [Scene("SettingsMenu")]
    public static void Build()
    {
        Art.Camera();
        var canvas = Art.Canvas().transform;
        var ui = Art.Add<SettingsUI>("SettingsUI").MenuMusic();
        ui.Set("popupPrefab", Art.Popup());
        Art.Image("Background", canvas, 0, 0, 2048, 1536);
        Art.Text("Title", canvas, "Settings", 0, 600);
        // TicketText gets its count text and its icon as children, and autoUpdate is turned on for
        // it.
        var tickets = Art.Add<TicketText>("TicketText", canvas, 800, 650);
        tickets.text = Art.Text("TicketCount", tickets.transform, "");
        tickets.img = Art.Image("TicketIcon", tickets.transform, -80, 0, 80, 80);
        tickets.autoUpdate = true;

        Art.Text("SFXLabel", canvas, "Sound", -400, 300);
        // Both sliders start at 0.5; the lambdas ignore the slider value v and call parameterless
        // handlers.
        ui.SFXVolume = Art.Slider("SFXSlider", canvas, 0.5f, v => ui.SFXVolumeChanged(), 100, 300);
        Art.Text("BGMLabel", canvas, "Music", -400, 180);
        ui.BGMVolume = Art.Slider("BGMSlider", canvas, 0.5f, v => ui.BGMVolumeChanged(), 100, 180);
        ui.vibeOnSprite = Art.Sprite("vibrate_on");
        ui.vibeOffSprite = Art.Sprite("vibrate_off");
        ui.vibrateButton = Art.MenuButton(ui, "VibrateButton", canvas, ui.ChangeVibration, -400, 20, "Vibration");

        Art.MenuButton(ui, "CreditsButton", canvas, ui.ShowCredits, -400, -150, "Credits");
        ui.achievementButton = Art.MenuButton(ui, "AchievementsButton", canvas, ui.ShowAchievements, 0, -150, "Achievements").gameObject;
        Art.MenuButton(ui, "ResetDataButton", canvas, ui.ResetData, 400, -150, "Reset Data");
        Art.MenuButton(ui, "EarnTicketsButton", canvas, ui.EarnTickets, 400, -300, "Earn Tickets");
        Art.MenuButton(ui, "BackButton", canvas, ui.BackButton, -850, 600, "Back");

        var credits = Art.Add<Credits>("Credits", canvas);
        Art.Image("CreditsBackground", credits.transform, 0, 0, 2048, 1536);
        credits.textContainer = Art.Text("CreditsText", credits.transform,
            "Steven Universe: Dreamland Arcade\nCartoon Network\nDeveloped by CynoTix\nThanks for playing!", 0, -800).gameObject;
        Art.MenuButton(ui, "CloseCreditsButton", credits.transform, credits.Hide, 850, 600, "X");
        // Hidden only after its children are added, so the panel starts closed; its own X button
        // calls credits.Hide.
        credits.gameObject.SetActive(false);
        ui.credits = credits;
    }
}
