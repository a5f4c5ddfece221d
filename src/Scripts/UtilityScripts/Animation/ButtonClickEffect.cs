/*
 * Gives a UI element a press feel: pointer down shrinks it by 0.05 per axis, leaving springs it
 * back, and a click snaps it to rest scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonClickEffect : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerClickHandler {

    private Vector3 from;
    private Vector3 to;
	private RectTransform rectTrans;

	// Use this for initialization
	void Start () {
		rectTrans = GetComponent<RectTransform>();
		UpdateSizes();
	}

	/// <summary>
	/// Re-reads the current scale as rest scale; call this after changing the scale from outside.
	/// </summary>
	public void UpdateSizes() {
		from = rectTrans.localScale;
		to = from - new Vector3(1, 1, 1) * 0.05f;
	}
	public void OnPointerDown(PointerEventData data) {
		LeanTween.scale(rectTrans, to, 0.2f).setEaseOutExpo();
	}
	public void OnPointerExit(PointerEventData data) {
		LeanTween.scale(rectTrans, from, 0.4f).setEaseOutBack();
	}
	public void OnPointerClick(PointerEventData data) {
		rectTrans.localScale = from;
	}
}
