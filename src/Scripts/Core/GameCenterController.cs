using UnityEngine;

// The platform's game service (Game Center / Google Play Games).
public static class GameCenterController {

    public static void ShowAchievementsUI() {
        Social.ShowAchievementsUI();
    }
}
