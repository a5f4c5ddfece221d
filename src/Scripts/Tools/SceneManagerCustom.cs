/*
 * Drives scene changes loaded from asset bundles. ChangeScene starts a level load with activation
 * held back and shows the loading screen. It then runs a coroutine that reports progress, sets
 * screen orientation, lets the scene activate and unloads the old scene's bundle. Init must run
 * first so the loading screen and the bundle manager's variants are set up. The isLoading flag
 * blocks a second ChangeScene until the coroutine finishes. The scene-name fields carry state from
 * ChangeScene into that coroutine.
 */
using GAF.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManagerCustom : Singleton<SceneManagerCustom> {

    private LoadingScreen loadingScreen;

    private bool initialized = false;

    /// <summary>
    /// This single-element array is reused by SetAssetQuality, and the same array reference is
    /// handed to the bundle manager.
    /// </summary>
    private string[] activeVariants = new string[1];

    private List<AssetBundleLoadOperation> loadOperationList = new List<AssetBundleLoadOperation>();

    private bool isLoading = false;

    private float startLoadTime;

    private string sceneToUnload;

    private string nextScene;

    private string lastScene;

    private bool reloadingScene = false;

    /// <summary>
    /// Scenes in this list are turned to portrait and all others to landscape left, unless the
    /// previous scene was SettingsMenu.
    /// </summary>
    private List<string> portraitScenes = new List<string>() { "MeepMorpMaster", "BugHunt", "ClusterBuster", "KindergartenClimber"};

    public void Init() {      
        loadingScreen = FindObjectOfType<LoadingScreen>();
        if (loadingScreen) {
            loadingScreen.gameObject.SetActive(false);
            // The loading screen is kept across loads so that later scene changes reuse the same
            // one.
            DontDestroyOnLoad(loadingScreen.gameObject);
        }
        Singleton<AssetBundleManager>.instance.Initialize();
        SetAssetQuality("sd");

        initialized = true;
    }

    public bool IsInitialized() {
        return initialized;
    }

    public LoadingScreen GetLoadingScreen() {
        return loadingScreen;
    }

    // Function to use for getting new scenes from assetbundles
    // To signal scene change, change the isLoading variable to true
    public void ChangeScene(string sceneName) {
        if (!isLoading) {
            LeanTween.cancelAll();
            startLoadTime = Time.realtimeSinceStartup;
            isLoading = true;

            lastScene = GetCurrentSceneName();
            // When reloading, sceneToUnload keeps the empty value it got at the end of the
            // previous load, so the current scene's bundle is not unloaded.
            reloadingScene = lastScene == sceneName;

            if (!reloadingScene) {
                sceneToUnload = GetCurrentSceneName().ToLower();
            }

            AssetBundleLoadOperation op = Singleton<AssetBundleManager>.instance.LoadLevelAsync(sceneName.ToLower(), sceneName, false);
            // Activation is held back so that the new scene does not replace the old one until the
            // coroutine has finished its orientation checks.
            op.AllowSceneActivation(false);
            loadOperationList.Add(op);

            nextScene = sceneName;

            ShowLoadingScreen();
        }
    }

    public void ReloadCurrentScene() {
        ChangeScene(SceneManager.GetActiveScene().name);
    }

    public string GetCurrentSceneName() {
        return SceneManager.GetActiveScene().name;
    }

    public string GetLastScene() {
        return lastScene;
    }

    public bool IsNewScene() {
        return lastScene != GetCurrentSceneName();
    }

    private void SetAssetQuality(string quality) {
        activeVariants[0] = quality;
        Singleton<AssetBundleManager>.instance.activeVariants = activeVariants;
    }

    private void ShowLoadingScreen(bool logProgress = false) {
        if (loadingScreen) {
            loadingScreen.AddCopyToCanvas();
        }
        StartCoroutine(UpdateLoadingScreen(logProgress));
    }

    IEnumerator UpdateLoadingScreen(bool logProgress) {
        float progress = 0;

        //Unload old objects
        Resources.UnloadUnusedAssets();

        while (progress != 100) {
            foreach (AssetBundleLoadOperation ao in loadOperationList) {
                if (ao.IsDone()) {
                    progress = 100;
                }
                else {
                    // Any reading of 90 or more is rounded up to 100, so the loop can end while
                    // activation is still held back.
                    progress = ao.GetProgress() >= 90 ? 100 : ao.GetProgress();
                }

            }

            // With one operation reading 95, progress becomes 100 / 1 = 100 and the loop exits
            // after this frame.
            progress /= loadOperationList.Count;
            if (loadingScreen) {
                loadingScreen.UpdateProgress(progress);
            }
            if (logProgress) {
                Debug.Log("Loading: " + progress + "%");
            }
            yield return null;
        }

        //Make sure the correct orientation is set if this is not the settings menu button
        //Because if it is, spazz will be real!
        if (lastScene != "SettingsMenu") {
            if (portraitScenes.Contains(nextScene) && Singleton<ScreenRotater>.instance.IsLandscape()) {
                Singleton<ScreenRotater>.instance.SetOrientation(ScreenOrientation.Portrait);
            }
            else if (!portraitScenes.Contains(nextScene) && Singleton<ScreenRotater>.instance.IsPortrait()) {
                Singleton<ScreenRotater>.instance.SetOrientation(ScreenOrientation.LandscapeLeft);
            }
        }

        //Display an 'orientation-wrong' popup if orientation is not correct
        if (!Singleton<ScreenRotater>.instance.IsOrientationCorrect()) {
            if (Singleton<ScreenRotater>.instance.useOrientationPopups && loadingScreen) {
                loadingScreen.ShowOrientationPopUp(Singleton<ScreenRotater>.instance.GetSetOrientation().ToString());
            }
        }

        // The coroutine waits until the device matches the requested orientation, so activation
        // never happens in the wrong orientation.
        yield return new WaitUntil(() => Singleton<ScreenRotater>.instance.IsOrientationCorrect());

        if (Singleton<ScreenRotater>.instance.useOrientationPopups == false) {
            yield return new WaitForSeconds(0.75f);
        }

        // Animation layer assets are kept when the same scene is reloaded and released otherwise.
        // FindObjectsOfTypeAll also finds inactive objects.
        if (!reloadingScene) {
            AnimationLayer[] allLayers = Resources.FindObjectsOfTypeAll<AnimationLayer>();
            foreach (AnimationLayer layer in allLayers) {
                layer.UnloadAssets();
            }
        }

        foreach (AssetBundleLoadOperation ao in loadOperationList) {
            ao.AllowSceneActivation(true);
        }

        if (logProgress) {
            Debug.Log("Finished loading in " + (Time.realtimeSinceStartup - startLoadTime).ToString() + " seconds.");
        }

        // Clearing the flag and the list lets the next ChangeScene start a fresh set of
        // operations.
        isLoading = false;
        loadOperationList.Clear();
        Singleton<AssetBundleManager>.instance.UnloadAssetBundle(sceneToUnload);
        // The field is reset so that a later reload of the same scene does not unload a bundle
        // again.
        sceneToUnload = string.Empty;
    }
}
