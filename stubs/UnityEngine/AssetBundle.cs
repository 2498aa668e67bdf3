// Stand-in for Unity's engine (UnityEngine): AssetBundle and AssetBundleRequest. A bundle is the folder
// "<DataPath>/<bundle name>" holding one file per asset, loaded through EngineHost.LoadAsset.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public AssetBundle(string name) { this.name = name; }

        public Object LoadAsset(string name, Type type) => EngineHost.LoadAsset(this.name + "/" + name, type);

        public Object[] LoadAllAssets(Type type) =>
            EngineHost.AssetNames(name, type).Select(n => LoadAsset(n, type)).Where(o => o != null).ToArray();

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => Request(LoadAsset(name, typeof(T)));
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object => Request(LoadAllAssets(typeof(T)));

        public void Unload(bool unloadAllLoadedObjects) { }

        static AssetBundleRequest Request(params Object[] assets)
        {
            var r = new AssetBundleRequest(assets.Where(a => a != null).ToArray());
            EngineHost.s_Ops.Add(r);
            return r;
        }
    }

    // Completes on the next frame; the assets themselves are read at once (as Unity does when .asset is read early).
    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object[] assets) { allAssets = assets; }
        public Object asset => allAssets.Length > 0 ? allAssets[0] : null;
        public Object[] allAssets { get; }
    }
}
