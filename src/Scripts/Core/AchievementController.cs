using UnityEngine;

// The games' achievements: one id per game and the thresholds of its steps. Progress is reported to
// the platform (Game Center / Google Play) through Social, in percent of the steps reached.
public static class AchievementController {

    public const string ONION_ACHIEV_ID = "onions_bug_hunt";
    public const string CLUSTER_ACHIEV_ID = "cluster_buster";
    public const string GAUNTLET_ACHIEV_ID = "gauntlet_smash";
    public const string LASERLIGHT_ACHIEV_ID = "laser_light_panic";
    public const string MEEP_ACHIEV_ID = "meep_morp_master";
    public const string SKY_ACHIEV_ID = "sky_swimmer";
    public const string SWORD_ACHIEV_ID = "sword_training";

    public static readonly int[] BUGHUNT_VALUES = { 25, 50, 100 };      // bugs caught in one game
    public static readonly int[] CLUSTER_VALUES = { 250, 500, 1000 };   // distance dug in one game
    public static readonly int[] GAUNTLET_VALUES = { 25, 50, 100 };     // enemies defeated in one game
    public static readonly int[] LASER_VALUES = { 25, 50, 100 };        // enemies shot in one game
    public static readonly int[] MEEP_VALUES = { 5, 10, 20 };           // meeps made in one game
    public static readonly int[] SKY_VALUES = { 5, 10, 25 };            // close calls in one game

    // Reports how many of the thresholds value has reached, in percent (nothing when none is reached)
    public static void CalculateProgressAndReport(string id, int value, params int[] values) {
        int reached = 0;
        foreach (int threshold in values) {
            if (value >= threshold) {
                reached++;
            }
        }
        if (reached == 0) {
            return;
        }
        double progress = 100.0 * reached / values.Length;
        Social.ReportProgress(id, progress, success => {
            if (!success) {
                Debug.Log("Could not report achievement " + id);
            }
        });
    }
}
