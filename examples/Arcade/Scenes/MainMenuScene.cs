/*
 * Builds the main menu in code: the camera, canvas, loading screen and a MainMenuManager with its
 * menu music. Buttons, a background, a title and two toggles are wired to the manager's methods or
 * to a TutorialForcer.
 */
using UnityEngine;
using UnityEngine.UI;

// MainMenu: Start, Settings, Play More Games, the orientation-popup and tutorial-forcing toggles, and the
// debug buttons (reset tutorials, remove saved data). Holds the loading screen SceneManagerCustom keeps.
public static class MainMenuScene
{
    [Scene("MainMenu")]
    public static void Build()
    {
        Art.Camera();
        var canvas = Art.Canvas().transform;
        Art.LoadingScreen();
        // The result of the chained MenuMusic call is used as the manager.
        var menu = Art.Add<MainMenuManager>("MainMenuManager").MenuMusic();
        menu.popupPrefab = Art.Popup();
        Art.Image("Background", canvas, 0, 0, 2048, 1536);
        Art.Text("Title", canvas, "Dreamland Arcade", 0, 550);
        menu.floatingSteven = Art.Image("FloatingSteven", canvas, -600, 0, 400, 600).gameObject;

        Art.MenuButton(menu, "StartButton", canvas, menu.StartPressed, 300, 150, "Start");
        Art.MenuButton(menu, "SettingsButton", canvas, () => menu.ChangeScene("SettingsMenu"), 300, 0, "Settings");
        Art.MenuButton(menu, "PlayMoreGamesButton", canvas, menu.PlayMoreGames, 300, -150, "Play More Games");
        Art.MenuButton(menu, "ResetTutorialsButton", canvas, menu.ResetTutorials, 800, -500, "Reset Tutorials");
        Art.MenuButton(menu, "RemoveSavedDataButton", canvas, menu.RemoveSavedData, 800, -620, "Remove Saved Data");

        var toggle = Art.Toggle("OrientationPopupToggle", canvas, false, null, -800, -500);
        // The listener ignores the new value and passes the toggle itself, so the manager reads
        // its state from the toggle.
        toggle.onValueChanged.AddListener(v => menu.ChangeUseOrientationPopup(toggle));
        Art.Text("OrientationPopupLabel", toggle.transform, "Orientation popups", 250, 0);
        menu.toggle = toggle;

        var forcer = Art.Add<TutorialForcer>("TutorialForcer");
        // The callback ignores the value and calls OnValueChange, which has the toggler reference.
        forcer.toggler = Art.Toggle("TutorialForcerToggle", canvas, false, v => forcer.OnValueChange(), -800, -620);
        Art.Text("TutorialForcerLabel", forcer.toggler.transform, "Force tutorials", 250, 0);
    }
}
