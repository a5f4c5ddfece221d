/*
 * Base component for a game scene's manager that freezes and restores the scene's registered
 * pausables, animators and animation layers together with all LeanTween tweens and sound effects.
 * A subclass calls InitCountdown, which starts the music, hooks up the scene's CountdownText and
 * pauses without showing the menu. When the countdown raises its event, CountdownOver resumes play
 * and starts the tutorial if an earlier CheckTutorial call found it active. Escape, focus loss and
 * application pause open the pause menu, and Lost freezes play and fills the game-over panel from
 * the player's score.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Collections.Generic;
using Newtonsoft.Json;

public abstract class AbstractGameManager : MonoBehaviour 
{
    public GameObject pausePanel;
    public TutorialController tutorial;
    public GameObject playerObject;
    public CountdownText countdownText;
    public GameObject gameOverPanel;
    [SerializeField]
    private AudioClip music;
    [SerializeField]
    private AudioClip musicIntro;

    [HideInInspector]
    private MapSize mapSize;
    private ScreenOrientation orientation;
    
    private bool paused;
    private bool tutorialActive;
    /// <summary>
    /// Other components register here through the Add/Remove methods, and null entries are skipped
    /// when pausing or resuming.
    /// </summary>
    private List<IPauseable> pausableObjects = new List<IPauseable>();
    private List<Animator> pausableAnimators = new List<Animator>();
    private List<AnimationLayer> pausableAnimationLayers = new List<AnimationLayer>();
    /// <summary>
    /// Set when focus loss or an application pause opened the pause menu, and cleared when focus
    /// returns; clearing it does not resume the game.
    /// </summary>
    private bool pausedFromFocusLoss = false;

    /// <summary>
    /// Coming back from the settings menu reopens the game-over panel with the last game view.
    /// </summary>
    private void OnEnable() {
        if(Singleton<SceneManagerCustom>.instance.GetLastScene() == "SettingsMenu") {
            gameOverPanel.SetActive(true);
            gameOverPanel.GetComponent<GameOverUI>().SetStartGame(GameSelectionManager.lastOpenGameView);
        }
    }

    public void AddPauseable(IPauseable o) {
        pausableObjects.Add(o);
    }

    public void RemovePauseable(IPauseable o) {
        pausableObjects.Remove(o);
    }

    public void AddPauseableAnimation(Animator a) {
        pausableAnimators.Add(a);
    }

    public void RemovePauseableAnimation(Animator a) {
        pausableAnimators.Remove(a);
    }

    public void AddPauseableAnimationLayer(AnimationLayer a) {
        pausableAnimationLayers.Add(a);
    }

    public void RemovePauseableAnimationLayer(AnimationLayer a) {
        pausableAnimationLayers.Remove(a);
    }

    protected void ClearPauseables() {
        this.pausableObjects.Clear();
        this.pausableAnimators.Clear();
        this.pausableAnimationLayers.Clear();
    }

    /// <summary>
    /// Returns 0 while paused, including a tutorial forced pause, so anything scaled by this value
    /// stops moving.
    /// </summary>
    public virtual float deltaTime {
        get {
            return IsPaused() ? 0f : Time.deltaTime;
        }
    }

    protected void SetOrientation(ScreenOrientation orientation) {
        this.orientation = orientation;
    }
    public void SetMapSize(MapSize mapSize) {
        this.mapSize = mapSize;
    }
    /// <summary>
    /// A size stored through SetMapSize, marked by isSet, takes priority; otherwise the default for
    /// the stored orientation is used.
    /// </summary>
    public MapSize GetMapSize() {
        if (mapSize.isSet == true) {
            return mapSize;
        }
        return ScreenConstants.GetMapSize(orientation);
    }

    /// <summary>
    /// The result is also kept in tutorialActive, which CountdownOver reads later to decide whether
    /// to start the tutorial.
    /// </summary>
    protected bool CheckTutorial() {
        if(this.tutorial != null) {
            this.tutorialActive = this.tutorial.Check();
        }
        else {
            Debug.LogWarning("No tutorial object assigned to GameManager.");
            this.tutorialActive = false;
        }
        
        return this.tutorialActive;
    }

    protected void ActivateTrophies() {
        AbstractTrophyActivator activator = GetComponent<AbstractTrophyActivator>();

        if(activator == null)
            return;

        // Trophy index i maps to a non-public, parameterless instance method named
        // ActivateTrophy(i+1) on the activator, so the trophy at index 2 calls ActivateTrophy3. A
        // trophy must be purchased, and equippable ones must also be equipped.
        Trophy[] trophies = TrophyController.GetAllTrophiesInGame(SceneManager.GetActiveScene().name);
        for(int i = 0; i < trophies.Length; i++) {
            if(trophies[i].IsPurchased()) {
                if(trophies[i].equippable) {
                    if(!trophies[i].equipped)
                        continue;
                }
                System.Reflection.MethodInfo method = activator.GetType().GetMethod("ActivateTrophy" + (i+1), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                method.Invoke(activator, null);
            }
        }
    }

    protected virtual void InitCountdown() {
        // The music is not started when returning from the settings menu.
        if(this.music != null && Singleton<SceneManagerCustom>.instance.GetLastScene() != "SettingsMenu") {
            if(this.musicIntro != null) {
                SoundManager.PlayBGMSoundWithIntro(this.musicIntro, this.music, 1f);
            }
            else {
                SoundManager.PlayBGMSound(this.music);
            }
        }
        countdownText = FindObjectOfType<CountdownText>();
        if (countdownText == null) {
            Debug.LogWarning("No countdown found!");
            return;
        }
        countdownText.setGameManager(this);
        countdownText.countDownOver += CountdownOver;
        // Play stays frozen, with no pause menu, until the countdown reports it is over.
        Pause(false);
    }

    protected virtual void CountdownOver() {
        // Unsubscribing keeps a later countdown from calling this handler a second time.
        countdownText.countDownOver -= CountdownOver;
        Resume();

        if(TutorialActive())
            tutorial.StartTutorial();
    }

    public void Pause(bool showPauseMenu = true) {
        if(!this.paused) {
            this.paused = true;
            LeanTween.pauseAll();
            SoundManager.PauseAllSFX();

            foreach (IPauseable pauseObject in pausableObjects) {
                if(pauseObject != null)
                    pauseObject.Pause();
            }
            PauseAnimations();

            if(showPauseMenu) {
                if (pausePanel != null)
                    pausePanel.SetActive(true);
                else
                    Debug.LogError("No pause panel set to current GameManager");
            }
        }
        else if(countdownText != null && showPauseMenu && countdownText.gameObject.activeInHierarchy) {
            countdownText.SetPaused(true);
            this.paused = false;
            Pause(showPauseMenu);
        }
    }

    public void PauseAnimations() {
        foreach (Animator anim in pausableAnimators) {
            if (anim != null)
                anim.enabled = false;
        }
        foreach (AnimationLayer anim in pausableAnimationLayers) {
            if (anim != null)
                anim.Pause();
        }
    }

    public void ResumeAnimations(bool fromTutorial = false) {
        // This also resumes sound effects, but PauseAnimations does not pause them; Pause does
        // that itself before calling PauseAnimations.
        SoundManager.ResumeAllSFX();

        foreach (Animator anim in pausableAnimators) {
            if (anim != null)
                anim.enabled = true;
        }
        foreach (AnimationLayer anim in pausableAnimationLayers) {
            if (anim != null)
                anim.Resume();
        }
    }

    public void Resume(bool fromPauseMenu = false) {
        if(this.paused) {
            this.paused = false;
            LeanTween.resumeAll();

            foreach (IPauseable pauseObject in pausableObjects) {
                if(pauseObject != null)
                    pauseObject.Resume();
            }
            ResumeAnimations();

            if (pausePanel != null)
                pausePanel.SetActive(false);
            else
                Debug.LogError("No pause panel set to current GameManager");
        }
        
        // When the menu closes during a visible countdown, the countdown is unfrozen and the game
        // is paused again without the menu, so play waits for the countdown to finish.
        if(countdownText != null && fromPauseMenu && countdownText.gameObject.activeInHierarchy) {
            countdownText.SetPaused(false);
            Pause(false);
        }
    }

    public bool IsPaused() {
        // A tutorial forced pause counts as paused even though Pause and Resume only check and
        // change the paused flag.
        return paused || (tutorial != null && tutorial.GetForcedPause() == true);
    }

    public bool TutorialActive() {
        return this.tutorialActive;
    }

    public virtual void TutorialOver() {
        this.tutorialActive = false;
    }

    public virtual void ContinueAfterAd() {}

    public void ChangeScene(string sceneName) {
        Singleton<SceneManagerCustom>.instance.ChangeScene(sceneName);
    }

    public virtual void Lost() {
        // The game freezes without the pause menu because the game-over panel is shown instead.
        Pause(false);
        gameOverPanel.SetActive(true);

        // The player object must carry an IPlayerScore component to supply the score and tickets.
        IPlayerScore player = playerObject.GetComponent<IPlayerScore>();
        gameOverPanel.GetComponent<GameOverUI>().SetScoreAndTickets(player.GetScore(), player.GetTickets());
    }

    public virtual void DoAchievementCalls() {}

    public void LateUpdate() {
        // Escape is checked each frame and only opens the menu when the game-over panel is hidden
        // and the game is not already paused.
        if(!this.gameOverPanel.gameObject.activeInHierarchy && !IsPaused() && Input.GetKey(KeyCode.Escape)) {
            Pause(true);
        }
    }

    public void PlaySound(AudioClip clip) {
        SoundManager.PlaySFXSound(clip, 1f, null);
    }

    void OnApplicationFocus(bool hasFocus) {
        // Losing focus while playing opens the pause menu, so the player returns to a paused game.
        if(!hasFocus && !IsPaused()) {
            this.pausedFromFocusLoss = true;
            Pause(true);
        }
        if(hasFocus && this.pausedFromFocusLoss)
            this.pausedFromFocusLoss = false;
    }

    void OnApplicationPause(bool pauseStatus) {
        // Mirrors the focus handling for the application being suspended and brought back.
        if(pauseStatus && !IsPaused()) {
            this.pausedFromFocusLoss = true;
            Pause(true);
        }
        if(!pauseStatus && this.pausedFromFocusLoss)
            this.pausedFromFocusLoss = false;
    }
}
