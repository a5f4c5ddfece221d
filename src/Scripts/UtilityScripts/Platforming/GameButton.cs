using UnityEngine;
using UnityEngine.UI;

public class GameButton : MonoBehaviour {

	public string game;
	public int ticketPrice;
	private GameLocker locker;

	private string name;

	// Use this for initialization
	void Start () {
		name = GetComponentInChildren<Text>().text;
		locker = GameObject.FindObjectOfType<GameLocker>();
		if (!locker[game]) {
			GetComponentInChildren<Text>().text = name + ": " + ticketPrice + "t";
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
			if (!locker[game])
				GetComponentInChildren<Text>().text = name + ": " + ticketPrice + "t";
			else
				GetComponentInChildren<Text>().text = name;
		}
	}
}
