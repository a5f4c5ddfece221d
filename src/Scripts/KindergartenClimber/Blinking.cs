/*
 * Hides and shows the renderers under this object in turn for a set time. StartBlinking collects
 * the renderers that are enabled, hides them and arms two timers. Update counts both timers down
 * with the game's delta time, flips visibility every interval, and shows everything again when the
 * duration runs out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KindergartenClimber
{
    //Blinks the player's renderers for a moment, e.g. when the player comes back after a fall
    public class Blinking : MonoBehaviour
    {
        [SerializeField] private float duration = 2f;
        [SerializeField] private float interval = 0.1f;

        private List<Renderer> renderers = new List<Renderer>();
        private float blinkTime = 0f;
        private float shiftTime = 0f;
        private bool visible = true;

        public void StartBlinking()
        {
            // Renderers are only gathered when no blink is running. Mid-blink, half of them may be
            // hidden, so gathering again would skip those and leave them switched off.
            if (blinkTime <= 0f)
            {
                renderers.Clear();
                foreach (Renderer r in GetComponentsInChildren<Renderer>())
                {
                    if (r.enabled)
                        renderers.Add(r);
                }
            }
            blinkTime = duration;
            shiftTime = interval;
            SetVisible(false);
        }

        void Update()
        {
            if (blinkTime <= 0f)
                return;

            blinkTime -= GameManager.instance.deltaTime;
            shiftTime -= GameManager.instance.deltaTime;

            if (blinkTime <= 0f)
            {
                SetVisible(true);
            }
            else if (shiftTime <= 0f)
            {
                shiftTime = interval;
                SetVisible(!visible);
            }
        }

        void SetVisible(bool show)
        {
            visible = show;
            foreach (Renderer r in renderers)
            {
                if (r != null)
                    r.enabled = show;
            }
        }
    }
}
