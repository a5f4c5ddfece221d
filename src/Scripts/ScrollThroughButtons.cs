/*
 * Lets a drag that starts on a button scroll the enclosing ScrollRect by forwarding drag and
 * scroll events to it. Once the horizontal position moves more than 0.025 of its normalized range,
 * the button and its event trigger are disabled so that releasing does not click. They are
 * re-enabled when the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollThroughButtons : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler {

	public ScrollRect mainScroll; 

	private float startDragPoint;

	private bool disabledButton;

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (mainScroll)
		{
			mainScroll.OnBeginDrag(eventData);
			startDragPoint = mainScroll.horizontalNormalizedPosition;
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (mainScroll)
		{
			mainScroll.OnDrag(eventData);
			var distance = Mathf.Abs(mainScroll.horizontalNormalizedPosition - startDragPoint);
			if (distance > 0.025f)
			{
				disabledButton = true;
				GetComponent<Button>().enabled = false;
				GetComponent<EventTrigger>().enabled = false;
				if (GetComponent<MachineClickEffect>())
				{
					GetComponent<MachineClickEffect>().OnPointerExit(eventData);
				}
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (mainScroll)
		{
			mainScroll.OnEndDrag(eventData);
			if (disabledButton)
			{
				GetComponent<Button>().enabled = true;
				GetComponent<EventTrigger>().enabled = true;
			}
		}
	}

	public void OnScroll(PointerEventData data)
	{
		if (mainScroll)
		{
			mainScroll.OnScroll(data);
		}
	}
}
