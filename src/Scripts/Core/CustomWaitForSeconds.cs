using UnityEngine;

// Waits the given seconds of the game manager's time, so it stands still while the game is paused.
public class CustomWaitForSeconds : CustomYieldInstruction {

    private float timeLeft;
    private AbstractGameManager gameManager;

    public CustomWaitForSeconds(float seconds, AbstractGameManager gm) {
        timeLeft = seconds;
        gameManager = gm;
    }

    public override bool keepWaiting {
        get {
            timeLeft -= gameManager != null ? gameManager.deltaTime : Time.deltaTime;
            return timeLeft > 0;
        }
    }
}
