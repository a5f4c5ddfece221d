/*
 * Runs the end-of-game screen. When enabled after a game, it plays a "game over" text animation
 * and then offers a watch-ad panel. Closing that panel shuts down the finished game's objects and
 * loads the game-selection container behind the loading screen, and the tally starts afterwards.
 * Ads for continuing or for doubling tickets go through FreeWheelController's event. The
 * adRequested flag blocks scene changes, restarts and new ad requests until AdCallback receives an
 * end, error or failure message. The continueAd and doubleTicketAd flags tell AdCallback which
 * reward to grant.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class GameOverUI : ScoreTally {
    public const bool ADS_DISABLED = false;

    public GameObject popupPrefab;
    public GameObject watchAdPanel;
    public GameObject gameOverText;
    public GameObject container;
    public AudioClip introClip;
    public AudioClip loopClip;

    private AbstractGameManager gameManager;
    private SnappyScrollView scrollView;
    /// <summary>
    /// Counts continues earned through completed ads. It is reset only in Awake, so it carries
    /// across re-enables of this object, and at 2 the watch-ad panel is skipped.
    /// </summary>
    private int adsWatched;
    /// <summary>
    /// True from the moment an ad is requested until AdCallback sees SHOW_ENDED, ERROR or
    /// REQUEST_FAILED.
    /// </summary>
    private bool adRequested;
    /// <summary>
    /// Exactly one of continueAd and doubleTicketAd is set per request, which picks the reward
    /// granted in AdCallback.
    /// </summary>
    private bool continueAd;
    private bool doubleTicketAd;
    private bool init;

    void Awake() {
        adsWatched = 0;
    }

    void OnEnable() {
        // Arriving at the selection menu, or coming back from settings, shows the container
        // directly with no animation.
        if(Singleton<SceneManagerCustom>.instance.GetCurrentSceneName() != "GameSelectionMenu" && Singleton<SceneManagerCustom>.instance.GetLastScene() != "SettingsMenu") {
            //Only play game over animation when changing scene from a game
            container.SetActive(false);
            watchAdPanel.SetActive(false);
            tallyActive = false;
            gameOverText.SetActive(true);
            gameOverText.GetComponent<CanvasGroup>().alpha = 1;
            // The text shrinks by 0.5 and tweens back by the same amount, so a scale of 1 goes to
            // 0.5 and springs elastically back to 1.
            gameOverText.transform.localScale -= new Vector3(0.5f, 0.5f);
            LeanTween.scale(gameOverText, gameOverText.transform.localScale + new Vector3(0.5f, 0.5f), 0.6f).setEaseOutElastic();
            // The fade-out waits 1.5 s and lasts 0.5 s, so the panel step follows about 2 s after
            // enabling.
            LeanTween.alphaCanvas(gameOverText.GetComponent<CanvasGroup>(), 0, 0.5f).setDelay(1.5f).setOnComplete(GameOverTweenOver);
        } else {
            gameOverText.SetActive(false);
            watchAdPanel.SetActive(false);
            container.SetActive(true);
        }
    }

    void GameOverTweenOver() {
        gameOverText.SetActive(false);
        // After two continues the panel is skipped and the menu is loaded straight away.
        if(adsWatched < 2) {
            watchAdPanel.SetActive(true);
            // Same pop-in as the game over text, here from 0.8 back to 1 with a slight overshoot.
            watchAdPanel.transform.localScale -= new Vector3(0.2f, 0.2f);
            LeanTween.scale(watchAdPanel, watchAdPanel.transform.localScale + new Vector3(0.2f, 0.2f), 0.4f).setEaseOutBack();
        } else {
            CloseWatchAdPanel();
        }
    }

    void OnDisable() {
        // Stops the inherited tally while hidden; LoadContainerIn turns it back on.
        tallyActive = false;
    }

    void Start() {
        // Start can run more than once because SetStartGame calls it, so an already found manager
        // is kept.
        if(gameManager == null) {
            gameManager = FindObjectOfType<AbstractGameManager>();
        }
        // Passing true also finds the scroll view while the container is still inactive, which it
        // is after OnEnable.
        scrollView = container.GetComponentInChildren<SnappyScrollView>(true);
        string currentScene = Singleton<SceneManagerCustom>.instance.GetCurrentSceneName();
        if(currentScene != "GameSelectionMenu" && Singleton<SceneManagerCustom>.instance.GetLastScene() != "SettingsMenu") {
            SetStartGame(currentScene);
        }
    }

    /// <summary>
    /// SetStartGame may be called from elsewhere before Start has run; calling Start first fills
    /// scrollView. Start only calls back here once scrollView is assigned, so this does not loop.
    /// </summary>
    public void SetStartGame(string game) {
        if(scrollView == null) {
            Start();
        }
        scrollView.SetScrollPosition(game);
    }

    public void PlayButtonPressed(string name) {
        Singleton<SceneManagerCustom>.instance.ChangeScene(name);
    }

    public void Resume() {
        if(gameManager != null) {
            gameManager.Resume(false);
        }
    }

    public SnappyScrollView GetScrollView() {
        return scrollView;
    }

    public void ChangeScene(string scene) {
        // Ignored while an ad is pending, so the scene cannot change under a running ad.
        if(adRequested) {
            return;
        }
        if(scene == Singleton<SceneManagerCustom>.instance.GetCurrentSceneName()) {
            gameObject.SetActive(false); //Let old scene reload the main menu
        } else {
            Singleton<SceneManagerCustom>.instance.ChangeScene(scene);
        }
    }

    public void GoToSettings() {
        Singleton<SceneManagerCustom>.instance.ChangeScene("SettingsMenu");
        GameSelectionManager.lastOpenGameView = scrollView.GetCurrentGameView().name; 
    }

    public void Restart() {
        if(adRequested) {
            return;
        }
        if(gameManager != null) {
            Singleton<SceneManagerCustom>.instance.ReloadCurrentScene();
        }
    }

    /// <summary>
    /// Returns true only when an ad request was actually issued. GameView uses that result to start
    /// its one-hour cooldown and disable the button.
    /// </summary>
    public bool DoubleTickets(UnityEngine.UI.Button button) {
        if(adRequested) {
            return false;
        }
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            ObjectPool.SpawnGameObject<PopupController>(popupPrefab).ConfigurePopup("Could not connect you to the internet!", PopUpButtonType.okButton, delegate() { });
            return false;
        }
        if(FreeWheelController.instance != null) {
            // The callback is subscribed before the request so that events raised for this request
            // reach AdCallback.
            FreeWheelController.instance.FreeWheelEvent += AdCallback;
            FreeWheelController.instance.RequestPrerollAd();
            continueAd = false;
            doubleTicketAd = true;
            adRequested = true;
            return true;
        }
        return false;
    }

    public void WatchAdAndContinue() {
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            ObjectPool.SpawnGameObject<PopupController>(popupPrefab).ConfigurePopup("Could not connect you to the internet!", PopUpButtonType.okButton, delegate() { });
            return;
        }
        if(adRequested) {
            return;
        }
        // Without a FreeWheelController nothing happens and adRequested stays false.
        if(FreeWheelController.instance != null) {
            FreeWheelController.instance.FreeWheelEvent += AdCallback;
            FreeWheelController.instance.RequestPrerollAd();
            continueAd = true;
            doubleTicketAd = false;
            adRequested = true;
        }
    }

    /// <summary>
    /// Deactivates every active scene object except those tagged MainCamera, this object, and those
    /// whose exact name is in the list below. This stops the finished game, then menu music, the
    /// container load and achievement calls follow.
    /// </summary>
    public void CloseWatchAdPanel() {
        if(adRequested) {
            return;
        }
        watchAdPanel.SetActive(false);
        GameObject[] gameObjects = FindObjectsOfType<GameObject>();
        string[] staticObjects = { "ScreenRotater", "TutorialForcer", "SoundManager", "~LeanTween", "EventSystem", "Canvas", "Reporter", "SDKs", "SceneManagerCustom", "AssetBundleManager", "LoadingScreen" };
        foreach(GameObject go in gameObjects) {
            if(go.tag != "MainCamera" && go != gameObject && !staticObjects.Contains(go.name)) {
                go.SetActive(false);
            }
        }

        SoundManager.PlayBGMSoundWithIntro(introClip, loopClip, 1f);
        StartCoroutine(LoadContainerIn());
        gameManager.DoAchievementCalls();
    }

    /// <summary>
    /// Moves the loading bar to a random 10–25, then 40–70, then 100, one frame apart, so
    /// activating the container is spread behind the loading screen.
    /// </summary>
    IEnumerator LoadContainerIn() {
        LoadingScreen loadingScreen = Singleton<SceneManagerCustom>.instance.GetLoadingScreen();
        if(loadingScreen != null) {
            loadingScreen.AddCopyToCanvas();
        }

        if(loadingScreen != null) {
            loadingScreen.UpdateProgress(Random.Range(10.0f, 25.0f));
        }
        container.SetActive(true);

        yield return new WaitForEndOfFrame();

        if(loadingScreen != null) {
            loadingScreen.UpdateProgress(Random.Range(40.0f, 70.0f));
        }

        yield return new WaitForEndOfFrame();

        if(loadingScreen != null) {
            loadingScreen.UpdateProgress(100.0f);
        }

        Singleton<ScreenRotater>.instance.SetOrientation(ScreenOrientation.LandscapeLeft, true);

        //Wait for orientation popup
        if(!Singleton<ScreenRotater>.instance.IsOrientationCorrect() && Singleton<ScreenRotater>.instance.useOrientationPopups && loadingScreen != null) {
            loadingScreen.ShowOrientationPopUp(Singleton<ScreenRotater>.instance.GetSetOrientation().ToString());
        }
        // The coroutine stays here, one frame at a time, until the device orientation matches
        // landscape.
        while(!Singleton<ScreenRotater>.instance.IsOrientationCorrect()) {
            yield return null;
        }
        if(!Singleton<ScreenRotater>.instance.useOrientationPopups) {
            // Without an orientation popup, a fixed 0.75 s pause is added after the rotation.
            yield return new WaitForSeconds(0.75f);
        }

        //Set highlight to current game and turn on tally panel
        scrollView.SetScrollPosition(scrollView.GetCurrentGameView().name);
        // The inherited tally starts only after the container is shown and positioned.
        tallyActive = true;

        if(loadingScreen != null) {
            loadingScreen.RemoveCopyFromCanvas();
        }
    }

    /// <summary>
    /// On SHOW_ENDED a continue hides this UI, resumes the game and counts the ad. A ticket ad adds
    /// 100 both to the shown tally and to TicketKeeper, so 40 tickets display as 140. On the end or
    /// failure messages the handler unsubscribes, and other messages keep it subscribed.
    /// </summary>
    private void AdCallback(string msg) {
        if(msg == "SHOW_ENDED") {
            //When the ad is finished, get the ticket reward
            if(continueAd) {
                gameObject.SetActive(false);
                gameManager.ContinueAfterAd();
                adsWatched++;
            }
            if(doubleTicketAd) {
                Reset();
                SetScoreAndTickets(score, tickets + 100, false);
                TicketKeeper.AddTickets(100);
            }
            if(FreeWheelController.instance != null) {
                FreeWheelController.instance.FreeWheelEvent -= AdCallback;
            }
            adRequested = false;
        }
        if(msg == "ERROR" || msg == "REQUEST_FAILED") {
            if(FreeWheelController.instance != null) {
                FreeWheelController.instance.FreeWheelEvent -= AdCallback;
            }
            adRequested = false;
        }
    }

    protected override void Update() {
        base.Update();
        // The container is checked first, so Escape goes to the menu there and only closes the ad
        // panel when the container is hidden.
        if(container.gameObject.activeInHierarchy) {
            if(Input.GetKeyDown(KeyCode.Escape)) { //Android back button
                ChangeScene("GameSelectionMenu");
            }
        } else if(watchAdPanel.gameObject.activeInHierarchy) {
            if(Input.GetKeyDown(KeyCode.Escape)) { //Android back button
                CloseWatchAdPanel();
            }
        }
    }
}
