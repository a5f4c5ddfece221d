/*
 * Shows a message popup with no buttons, an OK button, a close button, or both, and runs the
 * chosen callbacks when those buttons are pressed. A caller gets an instance, for example from
 * ObjectPool.SpawnGameObject, and then calls one ConfigurePopup overload. That overload sets the
 * text, the buttons and the callbacks, starts the panel resize, and moves the popup under the
 * object named "Canvas". Each button handler runs its callback and then Close, which hides both
 * buttons and passes the object to ObjectPool.RemoveObject. The Image on this object is a dark
 * backdrop whose starting alpha is saved so it can be hidden and then restored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupController : MonoBehaviour
{

	[SerializeField]
	private GameObject okButton;

	[SerializeField]
	private GameObject closeButton;

	[SerializeField]
	private TMP_Text popupText;

	[SerializeField]
	private RectTransform panel;

	private System.Action okAction;
	private System.Action closeAction;

	private Image blackBG;
	/// <summary>
	/// Alpha read in Awake, so EnableBlackBG puts back the prefab's value after DisableBlackBG has
	/// set it to zero.
	/// </summary>
	private float blackBGAlpha;

	private bool closeDisabled;

	private GameObject popUpGraphic;
	/// <summary>
	/// Zero means "not captured yet". OnEnable records the child's scale only on the first enable,
	/// so later enables always tween back to that same baseline.
	/// </summary>
	private Vector3 originalScale = Vector3.zero;


	private void Awake()
	{
		blackBG = GetComponent<Image>();
		blackBGAlpha = blackBG.color.a;
	}

	private void OnEnable()
	{
		if (originalScale == Vector3.zero)
		{
			popUpGraphic = transform.GetChild(0).gameObject;
			originalScale = popUpGraphic.transform.localScale;
		}

		// Clears any DisableNextClose left over from an earlier showing.
		closeDisabled = false;
		// Shrinks x and y by 0.25 and leaves z alone. For example, a scale of (1,1,1) starts at
		// (0.75,0.75,1) and then eases back out to full size over 0.5 s.
		popUpGraphic.transform.localScale = originalScale - new Vector3(0.25f, 0.25f);
		LeanTween.scale(popUpGraphic, originalScale, 0.5f).setEaseOutBack();
	}

	public void ConfigurePopup(string text)
	{
		popupText.text = text;
		// Both buttons must be set before StartCoroutine, because the coroutine's first step runs
		// at once and reads their active state to pick the height offset.
		closeButton.SetActive(false);
		okButton.SetActive(false);

		StartCoroutine(ResizeToFitText());
		// Passing false keeps the popup's local layout values instead of its world position.
		// Moving it to the last sibling slot makes it draw above the Canvas's other children.
		transform.SetParent(GameObject.Find("Canvas").transform, false);
		transform.SetSiblingIndex(transform.parent.childCount);
	}

	public void ConfigurePopup(string text, PopUpButtonType buttonType, System.Action buttonAction)
	{
		popupText.text = text;
		// Any value other than okButton shows the close button. Only the button that is shown gets
		// the callback.
		if (buttonType == PopUpButtonType.okButton)
		{
			okButton.SetActive(true);
			okAction = buttonAction;
		}
		else
		{
			closeButton.SetActive(true);
			closeAction = buttonAction;
		}

		StartCoroutine(ResizeToFitText());
		transform.SetParent(GameObject.Find("Canvas").transform, false);
		transform.SetSiblingIndex(transform.parent.childCount);
	}

	public void ConfigurePopup(string text, System.Action okAction, System.Action closeAction)
	{
		popupText.text = text;
		this.okAction = okAction;
		this.closeAction = closeAction;
		closeButton.SetActive(true);
		okButton.SetActive(true);

		StartCoroutine(ResizeToFitText());
		transform.SetParent(GameObject.Find("Canvas").transform, false);
		transform.SetSiblingIndex(transform.parent.childCount);
	}

	/// <summary>
	/// The OK handler reads and resets this flag, so it keeps the popup open for exactly one OK
	/// press.
	/// </summary>
	public void DisableNextClose()
	{
		closeDisabled = true;
	}

	public void OkButtonClicked()
	{
		// The callback runs before the flag is checked, so okAction can itself call
		// DisableNextClose to keep the popup open.
		okAction();
		if (closeDisabled)
			closeDisabled = false;
		else
			Close();
	}

	public void CloseButtonClicked()
	{
		closeAction();
		Close();
	}

	public void Close()
	{
		okButton.SetActive(false);
		closeButton.SetActive(false);
		ObjectPool.RemoveObject(gameObject);
	}

	public void PlaySound (AudioClip clip)
	{
		SoundManager.PlaySFXSound(clip);
	}

	protected virtual IEnumerator ResizeToFitText()
	{
		// 275 leaves room for the buttons. With no buttons active the offset drops to 90, so text
		// 200 high gives a panel of 475 with buttons and 290 without.
		float offset = 275f;
		if (!okButton.activeInHierarchy && !closeButton.activeInHierarchy)
		{
			offset -= 185f;
		}
		
		panel.sizeDelta = new Vector3(panel.sizeDelta.x, LayoutUtility.GetPreferredHeight(popupText.GetComponent<RectTransform>()) + offset);
		yield return null;

		// Measured again one frame later, after the text has been laid out with the new string.
		panel.sizeDelta = new Vector3(panel.sizeDelta.x, LayoutUtility.GetPreferredHeight(popupText.GetComponent<RectTransform>()) + offset);
	}

	public void DisableBlackBG()
	{
		Color blackAlpha = blackBG.color;
		blackAlpha.a = 0;
		blackBG.color = blackAlpha;
	}

	public void EnableBlackBG()
	{
		Color blackAlpha = blackBG.color;
		blackAlpha.a = blackBGAlpha;
		blackBG.color = blackAlpha;
	}
}
