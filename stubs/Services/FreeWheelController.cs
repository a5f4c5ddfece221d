// Stand-in for the FreeWheel ad SDK's Unity controller: "shows" a blank preroll ad and reports SHOW_ENDED a moment later; not the vendor's code.
using System;
using System.Collections;
using UnityEngine;

public class FreeWheelController : MonoBehaviour
{
    public const float AdSeconds = 1f;

    private static FreeWheelController current;

    static FreeWheelController()
    {
        EngineHost.OnReset += () => current = null;
    }

    // Lives on a DontDestroyOnLoad object named "SDKs" (a name the game leaves alone when it hides the scene).
    public static FreeWheelController instance
    {
        get
        {
            if (current == null)
            {
                GameObject go = new GameObject("SDKs");
                DontDestroyOnLoad(go);
                current = go.AddComponent<FreeWheelController>();
            }
            return current;
        }
    }

    public event Action<string> FreeWheelEvent;

    public void RequestPrerollAd()
    {
        Debug.Log("[FreeWheel] showing a blank preroll ad");
        StartCoroutine(ShowAd());
    }

    private IEnumerator ShowAd()
    {
        yield return new WaitForSecondsRealtime(AdSeconds);
        Debug.Log("[FreeWheel] ad ended");
        if (FreeWheelEvent != null) FreeWheelEvent("SHOW_ENDED");
    }
}
