// Stand-in for the Unity engine (UnityEngine.AssetBundle, AssetBundleRequest): plain, host-driven; not Unity's code. No bundles exist here.
using System;

namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
        public Object[] allAssets => m_Asset == null ? new Object[0] : new[] { m_Asset };
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle => null;
    }

    public sealed class AssetBundle : Object
    {
        public bool isStreamedSceneAssetBundle => false;
        public Object LoadAsset(string name) => null;
        public T LoadAsset<T>(string name) where T : Object => null;
        public AssetBundleRequest LoadAssetAsync(string name) { var r = new AssetBundleRequest(); r.Complete(); return r; }
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name);
        public string[] GetAllAssetNames() => new string[0];
        public string[] GetAllScenePaths() => new string[0];
        public void Unload(bool unloadAllLoadedObjects) { }
        public static AssetBundle LoadFromFile(string path) => null;
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { var r = new AssetBundleCreateRequest(); r.Complete(); return r; }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { }
    }
}
