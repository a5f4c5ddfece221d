/*
 * Shows a ticket count, prefixed with "x " unless noX is set. Each frame it places the icon image
 * left of the text, offset by the text's scaled width plus 50 and customoffset. With autoUpdate it
 * reads the count from TicketKeeper every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TicketText : MonoBehaviour {

	public TMP_Text text;
	public Image img;
	public int customoffset;
	public bool autoUpdate;
	public bool dontResize;
	public bool noX;

	private void Awake()
	{
		SetTickets(0);
	}

	public void UpdateSize()
	{
		if (dontResize)
			return;

		img.transform.localPosition = new Vector3(-50 - customoffset - (text.preferredWidth * text.transform.localScale.x), 0);
	}

	public void SetTickets(int tickets)
	{
		if (noX)
		{
			text.text = tickets.ToString();
		}
		else
		{
			text.text = "x " + tickets.ToString();
		}
	}

	private void Update()
	{
		if (autoUpdate)
			SetTickets(TicketKeeper.GetTickets());
		UpdateSize();
	}
}
