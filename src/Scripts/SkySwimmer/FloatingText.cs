/*
 * Pooled UI text that reparents itself to the first Canvas found. On each enable it plays a random
 * close-call clip, pops in from 0.1 scale at local y 350, rises 150 units and fades out, then
 * returns to the pool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

namespace SkySwimmer {

    public class FloatingText : MonoBehaviour {

        public AudioClip[] closeCallClips;

		void Awake () {
			Canvas canvas = FindObjectOfType<Canvas>();
			transform.SetParent(canvas.transform);
		}

        void OnEnable() {
            GetComponent<CanvasGroup>().alpha = 1.0f;
            StartCoroutine(StartTweening());
            SoundManager.PlaySFXSound(closeCallClips[UnityEngine.Random.Range(0, closeCallClips.Length)]);
        }

        public void SetText(string textString) {
            GetComponent<TMP_Text>().text = textString;
        }

        IEnumerator StartTweening () {
            transform.localPosition = new Vector3(0, 350, 0);

            transform.localScale = new Vector3(0.1f, 0.1f, 0);
            LeanTween.scale(gameObject, new Vector3(1, 1, 0), 0.5f).setEaseOutBack();
            LeanTween.moveLocalY(gameObject, transform.localPosition.y + 150, 1);
            LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 0, 0.4f).setDelay(0.6f);
            // The pool removal at one second lines up with the end of the fade, which starts at
            // 0.6 seconds and lasts 0.4.
            yield return new CustomWaitForSeconds(1, GameManager.instance);
            ObjectPool.RemoveObject(gameObject);
        }
    }
}
