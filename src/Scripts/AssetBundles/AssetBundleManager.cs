using UnityEngine;
using System.Collections.Generic;

// Loads levels for SceneManagerCustom. This build runs in simulation mode: no asset bundles are
// downloaded, every scene is loaded from the build. It steps its load operations every frame.
public class AssetBundleManager : Singleton<AssetBundleManager>
{
    // The asset variants to use ("sd"/"hd"), set by SceneManagerCustom
    public string[] activeVariants = new string[0];

    private List<AssetBundleLoadOperation> inProgressOperations = new List<AssetBundleLoadOperation>();

    public void Initialize()
    {
        Debug.Log("AssetBundleManager: simulation mode, scenes load from the build.");
    }

    public AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
    {
        AssetBundleLoadOperation operation = new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive, true);
        inProgressOperations.Add(operation);
        return operation;
    }

    // No bundle is ever loaded in simulation mode
    public AssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
    {
        error = string.Empty;
        return null;
    }

    // Nothing to unload in simulation mode
    public void UnloadAssetBundle(string assetBundleName)
    {
    }

    void Update()
    {
        inProgressOperations.RemoveAll(operation => !operation.Update());
    }
}
