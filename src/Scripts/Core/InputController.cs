using System.Collections.Generic;
using UnityEngine;

// Base of every script that reads the player's touches. Subclasses call ProcessTouches() from their Update;
// it turns the touches (or the mouse) into world units and calls OnTouchAnywhereBegan, OnTouchAnywhere
// (every frame while the finger is down) and OnTouchAnywhereEnded. The object under a finger that goes down
// is told too, by the messages OnTouchBegan, OnTouch (while the finger drags) and OnTouchEnded.
public class InputController : MonoBehaviour {

    public class TouchInfo {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    private const int MOUSE_FINGER = -1;

    // The object each finger went down on; shared, so that a touch reaches it once per frame
    // however many InputControllers read it
    private static Dictionary<int, GameObject> touchedObjects = new Dictionary<int, GameObject>();
    private static int objectsTouchedFrame = -1;

    private Vector2 lastMousePosition;

    protected void ProcessTouches() {
        bool tellObjects = objectsTouchedFrame != Time.frameCount;
        objectsTouchedFrame = Time.frameCount;

        if (Input.touchCount > 0) {
            for (int i = 0; i < Input.touchCount; i++) {
                Touch touch = Input.GetTouch(i);
                TouchInfo info = new TouchInfo();
                info.position = ScreenToWorld(touch.position);
                info.deltaPosition = info.position - ScreenToWorld(touch.position - touch.deltaPosition);
                ProcessTouch(touch.fingerId, touch.phase, info, tellObjects);
            }
        }
        else if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) {
            TouchInfo info = new TouchInfo();
            info.position = ScreenToWorld(Input.mousePosition);
            info.deltaPosition = Input.GetMouseButtonDown(0) ? Vector2.zero : info.position - lastMousePosition;
            lastMousePosition = info.position;
            if (Input.GetMouseButtonDown(0)) {
                ProcessTouch(MOUSE_FINGER, TouchPhase.Began, info, tellObjects);
            }
            else if (!Input.GetMouseButtonUp(0)) {
                ProcessTouch(MOUSE_FINGER, info.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved, info, tellObjects);
            }
            if (Input.GetMouseButtonUp(0)) {
                ProcessTouch(MOUSE_FINGER, TouchPhase.Ended, info, tellObjects);
            }
        }
    }

    private void ProcessTouch(int finger, TouchPhase phase, TouchInfo info, bool tellObjects) {
        switch (phase) {
            case TouchPhase.Began:
                OnTouchAnywhereBegan(info);
                if (tellObjects) {
                    touchedObjects.Remove(finger);
                    Collider2D hit = Physics2D.OverlapPoint(info.position);
                    if (hit != null) {
                        touchedObjects[finger] = hit.gameObject;
                        TellObject(finger, "OnTouchBegan", info);
                    }
                }
                break;
            case TouchPhase.Moved:
                OnTouchAnywhere(info);
                if (tellObjects) {
                    TellObject(finger, "OnTouch", info);
                }
                break;
            case TouchPhase.Stationary:
                OnTouchAnywhere(info);
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                OnTouchAnywhereEnded(info);
                if (tellObjects) {
                    TellObject(finger, "OnTouchEnded", info);
                    touchedObjects.Remove(finger);
                }
                break;
        }
    }

    private static void TellObject(int finger, string message, TouchInfo info) {
        GameObject obj;
        if (touchedObjects.TryGetValue(finger, out obj) && obj != null && obj.activeInHierarchy) {
            obj.SendMessage(message, info, SendMessageOptions.DontRequireReceiver);
        }
    }

    private static Vector2 ScreenToWorld(Vector2 screenPosition) {
        if (Camera.main == null) {
            return screenPosition;
        }
        return Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
    }

    protected virtual void OnTouchAnywhereBegan(TouchInfo info) {
    }

    protected virtual void OnTouchAnywhere(TouchInfo info) {
    }

    protected virtual void OnTouchAnywhereEnded(TouchInfo info) {
    }
}
