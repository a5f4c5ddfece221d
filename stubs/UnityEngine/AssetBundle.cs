// Stand-in for the Unity engine (UnityEngine.AssetBundle, AssetBundleRequest): plain, host-driven; not Unity's code. No bundles exist here.

namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public sealed class AssetBundle : Object
    {
        public AssetBundleRequest LoadAssetAsync(string name) { var r = new AssetBundleRequest(); r.Complete(); return r; }
    }
}
