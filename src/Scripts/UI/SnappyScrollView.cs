using UnityEngine;
using UnityEngine.UI;

public class SnappyScrollView : MonoBehaviour {
    public PaginationDots paginationDots;
    public float snapSpeed = 10f;

    private ScrollRect scrollRect;
    private GameView[] gameViews;
    private int currentIndex;
    private float lastPosition;
    private GameView retryView;

    void Awake() {
        Init();
    }

    //Can be called before Awake, while the game over container is still hidden
    void Init() {
        // Only the first call does the setup. Every public method calls Init, so later calls
        // return here, and a non-null gameViews marks setup as done.
        if(gameViews != null) {
            return;
        }
        scrollRect = GetComponent<ScrollRect>();
        gameViews = GetComponentsInChildren<GameView>(true);
        GameOverUI gameOverUI = GetComponentInParent<GameOverUI>();
        //The game just played is the game scene this game over screen is shown in
        string playedGame = Singleton<SceneManagerCustom>.instance.GetCurrentSceneName();
        foreach(GameView view in gameViews) {
            view.SetGameOverUI(gameOverUI);
            view.UpdateTickets();
            if(view.name == playedGame) {
                retryView = view;
            } else {
                view.SetRetryGame(false);
            }
        }
        // Needs at least one GameView under this object; with none, indexing here throws.
        gameViews[0].HideLeftArrow();
        gameViews[gameViews.Length - 1].HideRightArrow();
        lastPosition = scrollRect.horizontalNormalizedPosition;
    }

    float PagePosition(int i) {
        // Page i sits at i/(n-1) of the scroll range. For example, with 5 views page 2 is at 0.5.
        // A single view stays at 0 so there is no division by zero.
        return gameViews.Length > 1 ? (float)i / (gameViews.Length - 1) : 0f;
    }

    public void SetScrollPosition(string game) {
        Init();
        for(int i = 0; i < gameViews.Length; i++) {
            gameViews[i].UpdateTickets();
            if(gameViews[i].name == game) {
                currentIndex = i;
                scrollRect.horizontalNormalizedPosition = PagePosition(i);
                // Keeps the jump from being read as a drag in the next Update.
                lastPosition = scrollRect.horizontalNormalizedPosition;
            }
        }
    }

    public GameView GetCurrentGameView() {
        Init();
        return gameViews[currentIndex];
    }

    public void ScrollLeft() {
        Init();
        if(currentIndex > 0) {
            currentIndex--;
        }
    }

    public void ScrollRight() {
        Init();
        if(currentIndex < gameViews.Length - 1) {
            currentIndex++;
        }
    }

    void Update() {
        //The played game's view shows the retry panel once it has set its own fields up
        if(retryView != null && retryView.IsInitialized()) {
            retryView.SetRetryGame(true);
            retryView = null;
        }
        float position = scrollRect.horizontalNormalizedPosition;
        // A change of more than 0.001 since the last frame counts as a drag. With 5 views,
        // position 0.6 picks page round(2.4) = 2. Otherwise the view snaps toward the page, with
        // the step capped at 1 so a long frame can't overshoot. At snapSpeed 10 and 0.016 s, it
        // covers 0.16 of the remaining gap each frame.
        if(Mathf.Abs(position - lastPosition) > 0.001f) {
            //Dragged: the page nearest to the middle becomes the current one
            currentIndex = Mathf.Clamp(Mathf.RoundToInt(position * (gameViews.Length - 1)), 0, gameViews.Length - 1);
        } else {
            //Snap to the current page
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(position, PagePosition(currentIndex), Mathf.Min(1f, snapSpeed * Time.deltaTime));
        }
        // This is read after the snap, so the snap's own movement never looks like a drag next
        // frame.
        lastPosition = scrollRect.horizontalNormalizedPosition;
        if(paginationDots != null) {
            paginationDots.SetCurrentDot(currentIndex);
        }
    }
}
