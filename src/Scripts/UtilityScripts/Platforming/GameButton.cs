/*
 * Menu button for one game. When unlocked it loads the scene named by game; when locked it shows
 * the ticket price and tries to buy the game with tickets on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameButton : MonoBehaviour {

	public string game;
	public int ticketPrice;
	private GameLocker locker;

	private string title;

	// Use this for initialization
	void Start () {
		title = GetComponentInChildren<Text>().text;
		locker = GameObject.FindObjectOfType<GameLocker>();
		if (!locker[game]) {
			GetComponentInChildren<Text>().text = title + ": " + ticketPrice + "t";
		}
	}

	public void OnClick() {
		if (locker[game])
			SceneManagerCustom.instance.ChangeScene(game);
		else {
			if (TicketKeeper.UseTickets(ticketPrice)) {
				locker.BuyGame(game);
				Debug.Log("Bought " + game);
			}
			// Relabels after every purchase attempt, dropping the price once bought.
			if (!locker[game])
				GetComponentInChildren<Text>().text = title + ": " + ticketPrice + "t";
			else
				GetComponentInChildren<Text>().text = title;
		}
	}
}
