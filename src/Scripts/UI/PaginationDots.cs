/*
 * Enlarges the dot for the current page among this object's children and tweens the previous dot
 * back to normal size.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaginationDots : MonoBehaviour {
    private List<GameObject> dots = new List<GameObject>();
    private Vector3 normalScale = new Vector3(1.0f, 1.0f);
    private Vector3 bigScale = new Vector3(1.5f, 1.5f);
    /// <summary>
    /// -1 means no dot is enlarged yet, so the first call only grows the new dot.
    /// </summary>
    private int currentDotIndex = -1;

    void Awake() {
        SetTotalDots(9);
    }

    /// <summary>
    /// Collects every child as a dot in hierarchy order; SetCurrentDot indexes into that order.
    /// </summary>
    public void SetTotalDots(int num) {
        for(int i = 0; i < transform.childCount; i++) {
            dots.Add(transform.GetChild(i).gameObject);
        }
    }

    public void SetCurrentDot(int i) {
        if(i != currentDotIndex) { //Only animate dots if new dot
            if(currentDotIndex != -1) {
                LeanTween.scale(dots[currentDotIndex], normalScale, 0.5f).setEaseOutCubic();
            }
            LeanTween.scale(dots[i], bigScale, 0.5f).setEaseOutBack();
            currentDotIndex = i;
        }
    }
}
