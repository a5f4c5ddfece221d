/*
 * Polled operations that wait for an asset bundle to be available and then start an asynchronous
 * scene or asset load from it. Each one is an IEnumerator so a coroutine can yield on it: MoveNext
 * stays true until IsDone, and Current is always null. Other code must call Update repeatedly.
 * Each Update call asks the AssetBundleManager singleton for the bundle and starts the Unity
 * request once, the first time the bundle is returned. A downloading error reported before any
 * request exists ends the operation as done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

public abstract class AssetBundleLoadOperation : IEnumerator
{
    protected string assetBundleName;
    protected AsyncOperation request;
    protected string downloadingError = string.Empty;
    public abstract bool Update();

    public object Current
    {
        get
        {
            return null;
        }
    }

    public bool MoveNext()
    {
        return !IsDone();
    }

    /// <summary>
    /// Needs an existing request, which the level operation only has after the bundle loads or when
    /// it was created in simMode.
    /// </summary>
    public void AllowSceneActivation(bool allow)
    {
        request.allowSceneActivation = allow;
    }

    public void Reset()
    {
    }

    public float GetProgress()
    {
        if (request != null)
        {
            // Unity's progress runs from 0 to 1, so 0.9 reports as 90.
            return request.progress * 100;  //100 is done for scene load
        }

        return 0f;
    }

    public bool IsDone()
    {
        // With an error and no request, the operation counts as done so a yielding coroutine stops
        // waiting. The error is logged on every call that reaches this case.
        if (request == null && downloadingError != string.Empty)
        {
            Debug.LogError("Assetbundle downloading error! " + downloadingError);
            return true;
        }

        return (request != null) ? request.isDone : false;
    }
}

public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
    private string levelName;
    private bool isAdditive;

    public AssetBundleLoadLevelOperation(string assetBundleName, string levelName, bool isAdditive, bool simMode)
    {
        this.assetBundleName = assetBundleName;
        this.levelName = levelName;
        this.isAdditive = isAdditive;

        // In simMode the scene load starts immediately, without waiting for a bundle.
        if (simMode)
        {
            if (isAdditive)
            {
                request = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
            }
            else
            {
                request = SceneManager.LoadSceneAsync(levelName);
            }
        }
    }

    public override bool Update()
    {
        if (request != null && request.isDone)
            return false;

        // The out argument overwrites downloadingError on every call, so it reflects only the
        // latest lookup.
        AssetBundle bundle = Singleton<AssetBundleManager>.instance.GetLoadedAssetBundle(this.assetBundleName, out downloadingError);
        if (bundle != null)
        {
            if (request == null)
            {
                if (isAdditive)
                    request = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
                else
                    request = SceneManager.LoadSceneAsync(levelName);
            }
        }

        return true;
    }
}

public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
    private string assetName;

    /// <summary>
    /// simMode is accepted but not used by this operation.
    /// </summary>
    public AssetBundleLoadAssetOperation(string assetBundleName, string assetName, bool simMode)
    {
        this.assetBundleName = assetBundleName;
        this.assetName = assetName;
    }

    public UnityEngine.Object GetAsset()
    {
        if (request != null && request.isDone)
        {
            // LoadAssetAsync returns an AssetBundleRequest, which carries the loaded asset.
            return (request as AssetBundleRequest).asset;
        }

        return null;
    }

    //Returns true if more Update calls are required
    public override bool Update()
    {
        if (request != null && request.isDone)
        {
            return false;
        }

        AssetBundle bundle = Singleton<AssetBundleManager>.instance.GetLoadedAssetBundle(this.assetBundleName, out downloadingError);
        if (bundle != null)
        {
            if (request == null)
            {
                request = bundle.LoadAssetAsync(assetName);
            }
        }

        return true;
    }
}
