/*
 * Counts result values up on screen. SetScoreAndTickets stores the values, sets the score display
 * straight to its target, resets the ticket display to zero and, by default, credits unpaid
 * tickets. After a one-second wait from enabling, Update raises any display still below its target
 * linearly over 1.5 seconds. It plays a tick sound roughly every 0.1 seconds and a closing sound
 * once both match.
 */
using UnityEngine;
using TMPro;

public class ScoreTally : MonoBehaviour {

	public TMP_Text scoreField;
	public TMP_Text ticketField;

	public static int lastTickets;
	public static int lastScore;

	public AudioClip tallyA;
	public AudioClip tallyB;

	private float scoreDisplayed = 0;
	private float ticketsDisplayed = 0;

	protected int score = 0;
	protected int tickets = 0;
	private int ticketsPaid = 0;

	private float ticketTime;
	private float scoreTime;
	private float tallyTime = 0f;
	private float waitTime;

	private Vector3 originalScale;

	private float countDuration = 1.5f;
	protected bool tallyActive = true;

	private void Awake()
	{
		score = 0;
		tickets = 0;

		originalScale = gameObject.transform.localScale;
	}

	private void OnEnable()
	{
		waitTime = 1f;
		ticketTime = 0;
		scoreTime = 0;
		tallyTime = 0f;
	}

	public void Reset()
	{
		tallyActive = true;
	}

	public int GetScore()
	{
		return score;
	}

	public int GetTickets()
	{
		return tickets;
	}

	/// <summary>
	/// Only the difference from ticketsPaid is credited, so repeated calls don't double-count: 10
	/// tickets then 15 adds 10 and then 5.
	/// </summary>
	public void SetScoreAndTickets(int score, int tickets, bool addTicketsNow = true)
	{
		this.score = score;
		this.tickets = tickets;

		ScoreTally.lastScore = score;
		ScoreTally.lastTickets = tickets;

		scoreDisplayed = score;
		ticketsDisplayed = 0;

		if (addTicketsNow)
		{
			TicketKeeper.AddTickets(tickets - ticketsPaid);
			ticketsPaid = tickets;
		}
	}

	public void TweenIn()
	{
		gameObject.transform.localScale = originalScale - new Vector3(0.25f, 0.25f);
		LeanTween.scale(gameObject, originalScale, 0.5f).setEaseOutBack();
	}
	
	// Update is called once per frame
	protected virtual void Update () {

		// Nothing animates when the tally is finished or both values are zero.
		if (!tallyActive || (score == 0 && tickets == 0))
			return;

		if (transform.localScale != originalScale)
			LeanTween.resume(gameObject);

		if (waitTime > 0)
			waitTime -= Time.deltaTime;
		else
		{
			if (scoreDisplayed < score)
			{
				if (scoreTime < countDuration)
					scoreTime = Mathf.Min(countDuration, scoreTime += Time.deltaTime);
				scoreDisplayed = score * scoreTime / countDuration;
			}
			if (ticketsDisplayed < tickets)
			{
				if (ticketTime < countDuration)
					ticketTime = Mathf.Min(countDuration, ticketTime += Time.deltaTime);
				// The timer is clamped to countDuration so the display ends on the target: 200
				// tickets at 0.75 s of 1.5 s shows 100.
				ticketsDisplayed = tickets * ticketTime / countDuration;
			}

			if (tallyTime > 0.1f)
			{
				// Both displays done ends the tally with the closing sound; otherwise a tick plays
				// and the 0.1 s interval restarts.
				if (ticketsDisplayed == tickets && scoreDisplayed == score)
				{
					tallyActive = false;
					PlaySound(tallyB);
				}
				else
				{
					PlaySound(tallyA);
					tallyTime = 0;
				}
			}
			else
			{
				tallyTime += Time.deltaTime;
			}
		}


		if (scoreField != null && ticketField != null)
		{
			// Values are truncated to whole numbers for display.
			scoreField.text = "Score: " + (int)scoreDisplayed;
			ticketField.text = "x " + (int)ticketsDisplayed;
		}
	}

	public void PlaySound(AudioClip clip)
	{
		SoundManager.PlaySFXSound(clip);
	}
}
