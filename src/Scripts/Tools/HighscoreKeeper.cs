using UnityEngine.SceneManagement;

// The best score of each game, saved through ProgressTracker under "<game>_highscore".
// The game being played is the active scene.
public static class HighscoreKeeper {

    private const string KEY_SUFFIX = "_highscore";

    // Highscores are read from the saved data when asked for, so there is nothing to load up front
    public static void InitHighscores() {
    }

    public static int GetHighscore(string game) {
        return ProgressTracker.GetInt(game + KEY_SUFFIX);
    }

    // Saves the score and returns true when it beats the current game's highscore
    public static bool CheckHighscore(int score) {
        string game = SceneManager.GetActiveScene().name;
        if (score > GetHighscore(game)) {
            ProgressTracker.SaveInt(game + KEY_SUFFIX, score);
            return true;
        }
        return false;
    }
}
