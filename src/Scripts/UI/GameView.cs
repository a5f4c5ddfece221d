/*
 * Builds one page of the game-selection scroll view, keyed by its GameObject name. It spawns the
 * machine prefab and wires or strips its click components for normal, retry or locked use, then
 * fills the highscore, trophy buttons and lock price. Button handlers forward to GameOverUI, which
 * must be handed over through SetGameOverUI before they are used. A static watch-ad timestamp,
 * saved through ProgressTracker, drives a one-hour cooldown that Update renders as a countdown.
 */
using UnityEngine;
using UnityEngine.Video;
using System;
using TMPro;

public class GameView : MonoBehaviour {
    public GameObject trophyPanel;
    public GameObject popupPrefab;
    public TMP_Text ticketField;
    public TMP_Text highscoreField;
    public UnityEngine.UI.Button watchAdButton;
    public RectTransform retryButton;
    public TMP_Text retryTicketField;
    public TMP_Text retryScoreField;
    public GameObject machineContainer;
    public UnityEngine.UI.Image headlineImage;
    public Sprite headlineSprite;
    public GameObject machinePrefab;
    public Sprite[] trophySprites;
    public TrophyShopButton[] trophyButtons;
    public GameObject normalContainer;
    public GameObject retryContainer;
    public GameObject lockedContainer;
    public GameObject comingSoonContainer;
    public GameObject highscoreCon;
    public RectTransform clickCon;
    public TMP_Text lockedPriceText;
    public GameObject playButton;
    public GameObject textConEnabled;
    public GameObject textConDisabled;
    public TMP_Text watchAdText;

    private VideoScript videoScript;
    private GameOverUI gameOverUI;
    private GameObject machineObject;
    private Transform machineSprite;
    /// <summary>
    /// Static, so it is shared by all GameView instances: an ad started from one page locks the
    /// button on every page for an hour.
    /// </summary>
    private static DateTime watchAdTime;

    /// <summary>
    /// Set at the end of InitSprites, once machine, trophies and lock state are in place.
    /// </summary>
    private bool initialized;

    void Start() {
        // videoScript must be found before Init, because InitSprites reads its RawImage and
        // parent.
        if(videoScript == null) {
            videoScript = GetComponentInChildren<VideoScript>();
        }
        Init();
    }

    public void Init() {
        StartCoroutine(InitSprites());
    }

    //Check if gameview is initialized
    public bool IsInitialized() {
        return initialized;
    }

    public void HideLeftArrow() {
        // Requires a direct child named exactly "LeftArrow"; the same holds for "RightArrow"
        // below.
        transform.Find("LeftArrow").gameObject.SetActive(false);
    }

    public void HideRightArrow() {
        transform.Find("RightArrow").gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs to completion within its first step; the only yield comes after all setup.
    /// </summary>
    System.Collections.IEnumerator InitSprites() {
        //Set headline
        headlineImage.sprite = headlineSprite;
        //Set machine sprites and stuff
        machineObject = Instantiate(machinePrefab, machineContainer.transform.position, Quaternion.identity);
        // Passing true keeps the spawn position at the container's world position.
        machineObject.transform.SetParent(machineContainer.transform, true);
        Transform anim = null;
        // The child named "anim" is kept as the animation, and any other child is treated as the
        // machine sprite, the last such child winning.
        for(int i = 0; i < machineObject.transform.childCount; i++) {
            if(machineObject.transform.GetChild(i).name == "anim") {
                anim = machineObject.transform.GetChild(i);
            } else {
                machineSprite = machineObject.transform.GetChild(i);
                // On a normal page, tapping the machine calls PlayPressed, with one click effect
                // animating clickCon, its images and the video together. Otherwise all click
                // handling is removed so the machine is inert.
                if(normalContainer.gameObject.activeInHierarchy) {
                    Destroy(machineSprite.GetComponent<UnityEngine.EventSystems.EventTrigger>());
                    machineSprite.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(PlayPressed);
                    CombinedClickEffect clickEffect = machineSprite.gameObject.AddComponent<CombinedClickEffect>();
                    clickEffect.rectTransforms.Add(clickCon);
                    clickEffect.images.AddRange(clickCon.GetComponentsInChildren<UnityEngine.UI.Image>());
                    clickEffect.videoImage = videoScript.GetComponent<UnityEngine.UI.RawImage>();
                } else {
                    machineSprite.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
                    Destroy(machineContainer.GetComponent<UnityEngine.EventSystems.EventTrigger>());
                    Destroy(machineContainer.GetComponent<UnityEngine.UI.Button>());
                    Destroy(machineSprite.GetComponent<UnityEngine.UI.Button>());
                    Destroy(machineSprite.GetComponent<UnityEngine.EventSystems.EventTrigger>());
                    Destroy(machineSprite.GetComponent<MachineClickEffect>());
                }
                Destroy(machineSprite.GetComponent<ScrollThroughButtons>());
            }
        }
        // Both the animation and the sprite are shifted by the negative of the sprite's local
        // position, so a sprite at (30, -10) and its animation both move by (-30, 10) as a pair.
        Vector3 offset = -machineSprite.localPosition;
        anim.Translate(offset);
        machineSprite.Translate(offset);
        machineObject.transform.localScale = Vector3.one;
        //Set highscore
        highscoreField.text = "Highscore: " + HighscoreKeeper.GetHighscore(machineSprite.name);
        //Set trophy shop
        for(int i = 0; i < trophyButtons.Length; i++) {
            trophyButtons[i].index = i;
            trophyButtons[i].SetGame(gameObject.name);
            if(trophySprites[i]) {
                trophyButtons[i].SetTrophySprite(trophySprites[i]);
            }
        }
        //Check if locked
        if(GameLocker.instance != null && !GameLocker.instance[gameObject.name]) {
            lockedContainer.SetActive(true);
            highscoreCon.SetActive(false);
            playButton.gameObject.SetActive(false);
            Destroy(machineContainer.GetComponent<UnityEngine.EventSystems.EventTrigger>());
            Destroy(machineContainer.GetComponent<UnityEngine.UI.Button>());
            Destroy(machineSprite.GetComponent<UnityEngine.UI.Button>());
            Destroy(machineSprite.GetComponent<UnityEngine.EventSystems.EventTrigger>());
            Destroy(machineSprite.GetComponent<MachineClickEffect>());
            Destroy(machineSprite.GetComponent<CombinedClickEffect>());
            Transform parent = videoScript.transform.parent;
            Destroy(parent.GetComponent<UnityEngine.UI.Button>());
            Destroy(parent.GetComponent<UnityEngine.EventSystems.EventTrigger>());
            Destroy(parent.GetComponent<CombinedClickEffect>());
            Destroy(clickCon.GetComponent<UnityEngine.UI.Button>());
            Destroy(clickCon.GetComponent<UnityEngine.EventSystems.EventTrigger>());
            Destroy(clickCon.GetComponent<CombinedClickEffect>());
            lockedPriceText.text = GameLocker.instance.GetGamePrice(gameObject.name) + "?";
        } else {
            lockedContainer.SetActive(false);
            // comingSoonContainer is hidden here only; the locked branch leaves it as set in the
            // scene.
            comingSoonContainer.SetActive(false);
            playButton.gameObject.SetActive(true);
            highscoreCon.SetActive(true);
        }

        watchAdButton.gameObject.SetActive(true);
        initialized = true;
        yield return null;
    }

    public void SetVideoClip(VideoClip clip, VideoClip clipSD) {
        if(videoScript == null) {
            videoScript = GetComponentInChildren<VideoScript>();
        }
        if(videoScript != null) {
            videoScript.SetClip(clip, clipSD);
        }
    }

    public void SetGameOverUI(GameOverUI gameOverUI) {
        this.gameOverUI = gameOverUI;
    }

    public void UpdateTickets() {
        ticketField.text = string.Empty + TicketKeeper.GetTickets();
    }

    public void PlayPressed() {
        // Starts the game only when GameLocker marks this page's name as unlocked.
        if(GameLocker.instance[gameObject.name]) {
            gameOverUI.PlayButtonPressed(gameObject.name);
        }
    }

    public void ScrollLeft() {
        gameOverUI.GetScrollView().ScrollLeft();
    }

    public void ScrollRight() {
        gameOverUI.GetScrollView().ScrollRight();
    }

    public void UnlockPressed() {
        // The price is deducted before asking. Confirming buys the game and refreshes ticket text
        // on every GameView, and cancelling refunds the same price. If UseTickets fails, nothing
        // is spent and a notice is shown.
        if(TicketKeeper.UseTickets(GameLocker.instance.GetGamePrice(gameObject.name))) {
            ObjectPool.SpawnGameObject<PopupController>(popupPrefab).ConfigurePopup("Are you sure?", delegate () {
                GameLocker.instance.BuyGame(gameObject.name);
                foreach(GameView gv in FindObjectsOfType<GameView>()) {
                    gv.UpdateTickets();
                }
            }, delegate () { TicketKeeper.AddTickets(GameLocker.instance.GetGamePrice(gameObject.name)); });
        } else {
            ObjectPool.SpawnGameObject<PopupController>(popupPrefab).ConfigurePopup("Not enough tickets!", PopUpButtonType.okButton, delegate () { });
        }
    }

    public void RetryPressed() {
        gameOverUI.Restart();
    }

    public void WatchAdsPressed(UnityEngine.UI.Button button) {
        // The cooldown starts only if the button was interactable and GameOverUI actually
        // requested an ad. The time is saved as text so SetRetryGame can restore it in a later
        // session.
        if(button.interactable && gameOverUI.DoubleTickets(button)) {
            watchAdTime = DateTime.Now;
            ProgressTracker.SaveString("watchAdTime", watchAdTime.ToString());
            button.interactable = false;
        }
    }

    public void SetRetryGame(bool retry) {
        if(retry) {
            retryContainer.SetActive(true);
            normalContainer.SetActive(false);
            // A new highscore replaces the text in highscoreField, which InitSprites filled with
            // the old value.
            if(HighscoreKeeper.CheckHighscore(gameOverUI.GetScore())) {
                highscoreField.text = "New highscore!";
            }
            // Points GameOverUI's tally output at this page's retry fields, so the score and
            // tickets count up here.
            gameOverUI.scoreField = retryScoreField;
            gameOverUI.ticketField = retryTicketField;
            // Coming back from settings, no new game was played, so the score shows 0 and the
            // tickets show the last tally.
            if(Singleton<SceneManagerCustom>.instance.GetLastScene() == "SettingsMenu") {
                gameOverUI.scoreField.text = "Score: 0";
                gameOverUI.ticketField.text = "x " + ScoreTally.lastTickets.ToString();
            }
            string watchAdTimeS = ProgressTracker.GetString("watchAdTime");
            // With an empty stored string, the time is set two hours back so the cooldown is
            // already over.
            if(watchAdTimeS == string.Empty) {
                watchAdTime = DateTime.Now.AddHours(-2.0);
            } else {
                watchAdTime = DateTime.Parse(watchAdTimeS);
            }
            // Update recomputes interactability every frame from watchAdTime, so this only sets
            // the starting state.
            watchAdButton.interactable = true;
        } else {
            retryContainer.SetActive(false);
            normalContainer.SetActive(true);
        }
    }

    public void PlaySoundSFX(AudioClip clip) {
        SoundManager.PlaySFXSound(clip);
    }

    public void TrophyButtonPressed(TrophyShopButton button) {
        // Disabled buttons only show a notice; otherwise the trophy panel opens, set to this
        // button's sprite, game and index.
        if(button.IsDisabled()) {
            //No need to add trophy index because non-purchased games is always Bronze
            ObjectPool.SpawnGameObject<PopupController>(popupPrefab).ConfigurePopup("Unlock this game first to purchase figure", PopUpButtonType.okButton, delegate () { });
            return;
        }
        trophyPanel.SetActive(true);
        TrophyPanel panel = trophyPanel.GetComponent<TrophyPanel>();
        panel.SetTrophySprite(button.GetTrophySprite());
        panel.SetCurrentTrophyButton(button);
        panel.SetCurrentTrophy(button.GetGame(), button.GetIndex());
    }

    public void UpdateTicketFields() {
        ticketField.text = TicketKeeper.GetTickets().ToString();
    }

    public void UpdateTrophyButtons() {
        foreach(TrophyShopButton button in trophyButtons) {
            button.UpdateButton();
        }
    }

    void Update() {
        //Update watchAd timer
        if(watchAdButton.gameObject.activeInHierarchy) {
            TimeSpan watchAdDifference = DateTime.Now - watchAdTime;
            if(watchAdDifference.TotalHours < 1) {
                watchAdButton.interactable = false;
                if(watchAdDifference.Minutes == 0 && watchAdDifference.Seconds == 0) {
                    watchAdText.text = "1 : 00 : 00";
                } else {
                    watchAdText.text = "0 : " + (60 - watchAdDifference.Minutes - (watchAdDifference.Seconds == 0 ? 0 : 1)) + " : " + ((60 - watchAdDifference.Seconds) % 60 < 10 ? "0" : string.Empty) + (60 - watchAdDifference.Seconds) % 60;
                }
                textConEnabled.SetActive(false);
                textConDisabled.SetActive(true);
            } else {
                watchAdButton.interactable = true;
                watchAdText.text = string.Empty;
                textConEnabled.SetActive(true);
                textConDisabled.SetActive(false);
            }
        }
    }
}
