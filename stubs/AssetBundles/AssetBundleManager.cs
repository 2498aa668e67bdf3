// Stand-in for the AssetBundle Manager plug-in (AssetBundles): bundles are the sub-folders of a local base folder
// (the Data folder, or any copy of it), read through UnityEngine.AssetBundle; nothing is downloaded. Each request
// completes on the next frame and can be yielded in a coroutine or awaited (Numba stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>The bundle names found in the base folder.</summary>
    public class BundleManifest
    {
        private readonly string[] names;

        public BundleManifest(string[] names) { this.names = names; }

        public string[] GetAllAssetBundles() => (string[])names.Clone();
    }

    /// <summary>A request that is done from the frame after it was made.</summary>
    public abstract class FrameRequest : CustomYieldInstruction
    {
        private readonly int frame = Time.frameCount;

        public bool IsDone => Time.frameCount > frame;

        public override bool keepWaiting => !IsDone;
    }

    public class AssetBundleManifestAsync : FrameRequest
    {
        private readonly bool success;

        internal AssetBundleManifestAsync(bool success) { this.success = success; }

        public bool Success => IsDone && success;
    }

    public class AssetBundleAsync : FrameRequest
    {
        private readonly AssetBundle bundle;

        internal AssetBundleAsync(AssetBundle bundle) { this.bundle = bundle; }

        public AssetBundle AssetBundle => IsDone ? bundle : null;

        public bool Failed => IsDone && bundle == null;
    }

    public class AssetBundleManager : IDisposable
    {
        private string baseFolder;
        private readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>(StringComparer.OrdinalIgnoreCase);

        public BundleManifest Manifest { get; private set; }

        /// <summary>A folder path or a file:// URI; other schemes (http...) cannot be reached here.</summary>
        public AssetBundleManager SetBaseUri(string uri)
        {
            baseFolder = null;
            if (string.IsNullOrEmpty(uri)) return this;
            if (uri.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) uri = new Uri(uri).LocalPath;
            else if (uri.Contains("://")) return this;
            baseFolder = Path.GetFullPath(uri);
            return this;
        }

        public AssetBundleManifestAsync InitializeAsync()
        {
            bool ok = baseFolder != null && Directory.Exists(baseFolder);
            if (ok)
                Manifest = new BundleManifest(Directory.GetDirectories(baseFolder).Select(Path.GetFileName)
                    .Where(n => !n.Equals("Resources", StringComparison.OrdinalIgnoreCase)).OrderBy(n => n, StringComparer.Ordinal).ToArray());
            else
                Debug.LogError("AssetBundleManager: base folder not found: " + baseFolder);
            return new AssetBundleManifestAsync(ok);
        }

        public AssetBundleAsync GetBundleAsync(string bundleName)
        {
            if (!loaded.TryGetValue(bundleName, out var bundle))
            {
                var folder = baseFolder == null ? null : Path.Combine(baseFolder, bundleName);
                if (folder != null && Directory.Exists(folder))
                {
                    // UnityEngine.AssetBundle reads "<DataPath>/<name>/...": a bundle outside DataPath is named by its relative path.
                    var dataPath = Path.GetFullPath(EngineHost.DataPath);
                    var name = string.Equals(Path.GetFullPath(baseFolder).TrimEnd('/', '\\'), dataPath.TrimEnd('/', '\\'), StringComparison.Ordinal)
                        ? bundleName : Path.GetRelativePath(dataPath, folder).Replace('\\', '/');
                    loaded[bundleName] = bundle = new AssetBundle(name);
                }
                else Debug.LogError("AssetBundleManager: no bundle " + bundleName + " in " + baseFolder);
            }
            return new AssetBundleAsync(bundle);
        }

        public void UnloadBundle(AssetBundle bundle, bool unloadAllLoadedObjects = false)
        {
            if (bundle == null) return;
            foreach (var key in loaded.Where(p => p.Value == bundle).Select(p => p.Key).ToList()) loaded.Remove(key);
            bundle.Unload(unloadAllLoadedObjects);
        }

        public void Dispose()
        {
            foreach (var bundle in loaded.Values) bundle.Unload(false);
            loaded.Clear();
        }
    }
}
