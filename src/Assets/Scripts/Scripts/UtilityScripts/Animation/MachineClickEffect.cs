using UnityEngine;
using UnityEngine.EventSystems;

public class MachineClickEffect : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerClickHandler {

    private Vector3 from;
    private Vector3 to;
	private RectTransform rectTrans;

	void Start () {
		rectTrans = GetComponent<RectTransform>();
		from = rectTrans.localScale;
		to = from - new Vector3(1, 1, 1) * 0.025f;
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
