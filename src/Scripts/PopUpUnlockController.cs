/*
 * A popup that also shows a price, written as plain digits.
 */
using UnityEngine;
using TMPro;

public class PopUpUnlockController : PopupController
{

	[SerializeField]
	private TMP_Text priceText;

	public void SetPrice(int price)
	{
		priceText.text = price.ToString();
	}
}
