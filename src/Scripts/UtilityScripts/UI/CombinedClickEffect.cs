/*
 * Applies one press effect across several UI pieces. Each listed RectTransform shrinks by 0.025
 * per axis on pointer down, springs back on exit and snaps back on click. During a press, every
 * listed image and the video image take the button's pressed color. Pointer events are also passed
 * on to the MachineClickEffect under machineObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CombinedClickEffect : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerClickHandler {
	public List<RectTransform> rectTransforms = new List<RectTransform>();
	public List<Image> images = new List<Image>();
	private Vector3[] from;
	private Vector3[] to;

	public RawImage videoImage;
	public GameObject machineObject;
	private MachineClickEffect machineClickEffect;

	private Button btn;
	private bool colorSet;
	private bool down;

    // Use this for initialization
    void Start() {
		btn = GetComponent<Button>();
		if (machineObject != null) {
			// Child images of the machine join the tinted set once, at Start.
			images.AddRange(machineObject.GetComponentsInChildren<Image>());
			machineClickEffect = machineObject.GetComponentInChildren<MachineClickEffect>();
		}
		// from and to are sized to the list as it is at Start, so RectTransforms added later have
		// no entries.
		from = new Vector3[rectTransforms.Count];
		to = new Vector3[rectTransforms.Count];
		for (int i = 0; i < rectTransforms.Count; i++) {
			from[i] = rectTransforms[i].localScale;
			to[i] = from[i] - new Vector3(1, 1, 1) * 0.025f;
		}
	}

	public void OnPointerDown(PointerEventData data) {
		for (int i = 0; i < rectTransforms.Count; i++) {
			LeanTween.scale(rectTransforms[i], to[i], 0.2f).setEaseOutExpo();
		}
		down = true;
		if (machineObject)
			machineClickEffect.OnPointerDown(data);
	}
	public void OnPointerExit(PointerEventData data) {
		for (int i = 0; i < rectTransforms.Count; i++) {
			LeanTween.scale(rectTransforms[i], from[i], 0.4f).setEaseOutBack();
		}
		down = false;
		if (machineObject)
			machineClickEffect.OnPointerExit(data);
	}
	public void OnPointerClick(PointerEventData data) {
		for (int i = 0; i < rectTransforms.Count; i++) {
			rectTransforms[i].localScale = from[i];
		}
		down = false;
		if (machineObject)
			machineClickEffect.OnPointerClick(data);
	}

	void Update() {
		if (down) {
			colorSet = false;
			for (int j = 0; j < images.Count; j++) {
				images[j].color = btn.colors.pressedColor;
			}
			videoImage.color = btn.colors.pressedColor;
		}
		else if (!colorSet) {
			// colorSet makes the reset to white happen once after release instead of every frame.
			colorSet = true;
			for (int j = 0; j < images.Count; j++) {
				images[j].color = Color.white;
			}
			videoImage.color = Color.white;
		}
	}
}
