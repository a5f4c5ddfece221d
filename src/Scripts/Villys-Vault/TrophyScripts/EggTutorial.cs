/*
 * One-time tutorial that highlights the first trophy button of the current game view. Show opens
 * the first popup, clicking the lifted button moves to the second popup, and OK closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EggTutorial : MonoBehaviour {

	public GameObject popup1;
	public GameObject popup2;

	private SnappyScrollView scrollView;
	private GameView currentGameView;
	private TrophyShopButton focusedTrophyButton;
	private Image blackBG;

    /// <summary>
    /// Returns true only if the flag was already saved; a first call saves it and returns false, so
    /// asking also marks the tutorial done.
    /// </summary>
    public bool TutorialCompleted() {
        if (ProgressTracker.GetInt("EggTutorialCompleted") == 1) return true;
        else {
            ProgressTracker.SaveInt("EggTutorialCompleted", 1);
            return false;
        }
    }

    public void Show(SnappyScrollView scrollView) {
		this.scrollView = scrollView;
		gameObject.SetActive(true);
		popup1.SetActive(true);
	}

	void Start() {
		// Start relies on scrollView from Show, which activates this object.
		currentGameView = scrollView.GetCurrentGameView();
		focusedTrophyButton = currentGameView.trophyButtons[0];
		focusedTrophyButton.transform.SetParent(transform);
		focusedTrophyButton.UseForTutorial(true);
		focusedTrophyButton.onClick.AddListener(() => ClickedTrophyButton());
	}

	void ClickedTrophyButton() {
		if (!popup1.activeSelf) return;
		focusedTrophyButton.transform.SetParent(currentGameView.transform);
		focusedTrophyButton.UseForTutorial(false);
		// Scale is reset and ButtonClickEffect re-reads it so the button presses from size one
		// again.
		focusedTrophyButton.transform.localScale = Vector3.one;
		focusedTrophyButton.GetComponent<ButtonClickEffect>().UpdateSizes();
		popup1.SetActive(false);
		popup2.SetActive(true);
	}

	public void ClickOK() {
		popup2.SetActive(false);
		gameObject.SetActive(false);
	}

	public void PlaySFX(AudioClip clip) {
		SoundManager.PlaySFXSound(clip, 1f);
	}
}
