using System;
using UnityEngine;

// The player's saved progress and settings, kept in PlayerPrefs. Objects are stored as JSON
// by Unity's rules (public and [SerializeField] fields).
public static class ProgressTracker {

    // Loads the saved settings that live outside a scene
    public static void Init() {
        ScreenShake.SHOULD_VIBRATE = PlayerPrefs.GetInt("vibrate", 1) == 1;
    }

    public static int GetInt(string key) {
        return PlayerPrefs.GetInt(key, 0);
    }

    public static void SaveInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public static string GetString(string key) {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public static void SaveString(string key, string value) {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public static bool SaveObject(string key, object obj) {
        try {
            PlayerPrefs.SetString(key, JsonUtility.ToJson(obj));
            PlayerPrefs.Save();
            return true;
        }
        catch (Exception e) {
            Debug.LogError("Could not save " + key + ": " + e.Message);
            return false;
        }
    }

    public static bool LoadObject<T>(string key, out T obj) {
        obj = default(T);
        if (!PlayerPrefs.HasKey(key)) {
            return false;
        }
        try {
            obj = JsonUtility.FromJson<T>(PlayerPrefs.GetString(key));
        }
        catch (Exception e) {
            Debug.LogError("Could not load " + key + ": " + e.Message);
            return false;
        }
        return obj != null;
    }

    // Deletes all progress and settings. The privacy agreement is not progress: it stays.
    public static void RemoveAllData() {
        int agreementAccepted = PlayerPrefs.GetInt("AgreementAccepted", 0);
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("AgreementAccepted", agreementAccepted);
        PlayerPrefs.Save();
    }
}
