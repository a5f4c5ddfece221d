/*
 * Runs a start-of-game countdown in which a pulsing "Tap to start" label waits for a touch. It
 * then shows "Ready?" and "GO!" with scale and fade tweens and sound, and raises countDownOver
 * when GO! finishes scaling in. The game manager is resumed after the final fade. The tweens
 * ignore time scale, so they play while the game is paused. With SetTouchToStart the Ready/GO
 * sequence is skipped, and the event and cleanup run straight from StartCountdown.
 */
using UnityEngine;
using TMPro;

public class CountdownText : InputController {

    public delegate void CountdownOverEvent();
    public event CountdownOverEvent countDownOver;

    // Public vars
    public AudioClip readySound;
    public AudioClip goSound;

    // Private vars
    private bool doNotDestroy;
    private bool touchToStart;
    private bool pause;
    private TMP_Text tmpText;
    private bool started;
    private float time;
    private bool eventTriggered;
    private LTDescr scaleTween;
    private LTDescr alphaTween;
    private Vector3 originalScale;
    private RectTransform rectTransform;
    private AbstractGameManager gameManager;
    private CanvasGroup canvasGroup;

    void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();
        tmpText = GetComponent<TMP_Text>();
        tmpText.text = "Tap to start";
        rectTransform = GetComponent<RectTransform>();
        originalScale = rectTransform.localScale;
        gameManager = GameObject.FindObjectOfType<AbstractGameManager>();
    }

    public void setGameManager(AbstractGameManager manager) {
        this.gameManager = manager;
    }

    protected override void OnTouchAnywhereBegan(TouchInfo info) {
        StartCountdown();
    }

    public void SetPaused(bool paused) {
        pause = paused;
    }

    public void DoNotDestroy() {
        doNotDestroy = true;
    }

    public void SetTouchToStart() {
        touchToStart = true;
    }

    public bool GetTouchToStart() {
        return touchToStart;
    }

    public void ReadyCountdown() {
        gameManager.Pause(false);
        StartCountdown();
    }

    public void StartCountdown() {
        time = 0;
        eventTriggered = false;
        started = true;
        gameObject.SetActive(true);
        tmpText = GetComponent<TMP_Text>();
        tmpText.text = "Tap to start";
        if (touchToStart) {
            GoTweenOver();
            FadeTweenOver();
        }
    }

    public bool CountdownActive() {
        return started;
    }

    void Update() {
        // Every frame, tweens on this object resume while the game manager is paused and this
        // label isn't, and stop while SetPaused(true) is in effect.
        if (!pause && gameManager.IsPaused())
            LeanTween.resume(rectTransform.gameObject);
        else if (pause)
            LeanTween.pause(rectTransform.gameObject);
        // Touches are only polled before start, so tapping again mid-countdown does not restart
        // it; the pulse is |sin(3t)| times 0.06, repeating about every 1.05 seconds.
        if (!started) {
            ProcessTouches();
            time += Time.deltaTime;
            rectTransform.localScale = originalScale + new Vector3(0.06f, 0.06f) * Mathf.Abs(Mathf.Sin(3 * time));
            return;
        }
        // The text check keeps the Ready sequence from restarting each frame; it begins on the
        // first frame after StartCountdown resets the text.
        if (tmpText.text == "Ready?" || tmpText.text == "GO!" || touchToStart)
            return;

        tmpText.text = "Ready?";
        rectTransform.localScale = Vector3.zero;
        canvasGroup.alpha = 1;
        SoundManager.PlaySFXSound(readySound, 1f); 
        scaleTween = LeanTween.scale(rectTransform, originalScale, 0.4f).setEaseOutBack().setIgnoreTimeScale(true);
        alphaTween = LeanTween.alphaCanvas(canvasGroup, 0, 0.25f).setDelay(0.75f).setIgnoreTimeScale(true).setOnComplete(ReadyTweenOver);
    }

    private void ReadyTweenOver() {
        tmpText.text = "GO!";
        rectTransform.localScale = Vector3.zero;
        canvasGroup.alpha = 1;

        // GoTweenOver runs when GO! finishes scaling in after 0.4 seconds, while the fade ending
        // in FadeTweenOver completes 1.25 seconds after GO! appears.
        scaleTween = LeanTween.scale(rectTransform, originalScale, 0.4f).setEaseOutBack().setIgnoreTimeScale(true).setOnComplete(GoTweenOver);
        alphaTween = LeanTween.alphaCanvas(canvasGroup, 0, 0.5f).setDelay(0.75f).setIgnoreTimeScale(true).setOnComplete(FadeTweenOver);
        SoundManager.PlaySFXSound(goSound, 1f);
    }

    private void GoTweenOver() {
        // eventTriggered lets countDownOver fire at most once per StartCountdown.
        if (!eventTriggered) {
            eventTriggered = true;
            if (countDownOver != null) {
                countDownOver();
            }
            else {
                Debug.Log("GameManager is not subscribed to countDownOver event but still started a countdown. Shouldn't happen at the start of the game!");
            }
        }
    }

    private void FadeTweenOver() {
        if (gameManager.IsPaused()) {
            gameManager.Resume(false);
        }
        // With DoNotDestroy the label is hidden and kept so StartCountdown can reuse it; otherwise
        // the object is destroyed.
        if (doNotDestroy) {
            gameObject.SetActive(false);
            canvasGroup.alpha = 0;
        }
        else {
            Destroy(gameObject);
        }
    }

    public void PlaySound(AudioClip clip) {
        SoundManager.PlaySFXSound(clip, 1f);
    }
}
