using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;

namespace Pelvazo.Common.Asset
{
    /// <summary>
    /// Downloads bundles from baseUrl into persistentDataPath/AssetBundles, records their CRC from the
    /// manifest in BundleCrcManager (keyed by bundle name), and keeps the loaded bundles by name.
    /// </summary>
    public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
    {
        static Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();

        /// <summary>bundle name → {crc, size, hash}, from the platform manifest.</summary>
        static IDictionary manifest;

        string baseUrl;

        public int FileIndex { get; set; }

        public void Initialize(string baseUrl, int version)
        {
            this.baseUrl = baseUrl;
        }

        static string CachePath(string bundleName)
        {
            return Path.Combine(Application.persistentDataPath, "AssetBundles", bundleName);
        }

        /// <summary>
        /// The manifest is named after the platform, next to the bundles. A failed fetch keeps the
        /// previous one.
        /// </summary>
        public static IEnumerator loadAssetBundleManifest()
        {
            WWW www = new WWW(Instance.baseUrl + PlatformUtils.GetPlatformName());
            yield return www;
            if (string.IsNullOrEmpty(www.error)) {
                manifest = (Json.Deserialize(www.text) as IDictionary).GetDictionary("bundles");
            } else {
                Debug.LogError("manifest: " + www.error);
            }
        }

        /// <summary>
        /// Downloads the bundles one by one from FileIndex on, so a retry resumes at the failed one.
        /// A bundle whose CRC is already recorded and whose file is cached is not fetched again.
        /// </summary>
        public void DownloadAssetBundle(List<string> bundleNames, Action<float, int, bool, string> callback)
        {
            StartCoroutine(Download(bundleNames, callback));
        }

        IEnumerator Download(List<string> bundleNames, Action<float, int, bool, string> callback)
        {
            for (; FileIndex < bundleNames.Count; FileIndex++) {
                string name = bundleNames[FileIndex];
                uint crc = 0;
                if (manifest != null && manifest.Contains(name)) {
                    crc = Convert.ToUInt32(((IDictionary)manifest[name])["crc"]);
                }
                if (crc != 0 && BundleCrcManager.Instance.getCrc(name) == crc && File.Exists(CachePath(name))) {
                    continue;
                }
                string error = null;
                yield return StartCoroutine(Fetch(name, (p) => callback(p, FileIndex, false, null), (e) => error = e));
                if (error != null) {
                    callback(0, FileIndex, false, error);
                    yield break;
                }
                BundleCrcManager.Instance.add(name, crc);
                BundleCrcManager.Instance.save();
                callback(1, FileIndex, false, null);
            }
            callback(1, FileIndex, true, null);
        }

        IEnumerator Fetch(string bundleName, Action<float> progress, Action<string> onError)
        {
            WWW www = new WWW(baseUrl + bundleName);
            while (!www.isDone) {
                progress(www.progress);
                yield return null;
            }
            if (!string.IsNullOrEmpty(www.error)) {
                onError(www.error);
                yield break;
            }
            string path = CachePath(bundleName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, www.bytes);
        }

        /// <summary>
        /// Gives the bundle from memory or the cache; one not cached yet is downloaded first. On
        /// failure the callback gets null and the error. As with Unity's bundle loads, the callback
        /// comes on a later frame, never inside this call.
        /// </summary>
        public static void LoadAssetBundle(string bundleName, Action<AssetBundle, string> callback)
        {
            Loads.StartCoroutine(Instance.LoadNextFrame(bundleName, callback));
        }

        /// <summary>
        /// The loads run on their own component, so that stopping the manager's coroutines (as
        /// UpdateResourcesPanel does with its download) ends none of them.
        /// </summary>
        static MonoBehaviour Loads
        {
            get {
                BundleLoads loads = Instance.GetComponent<BundleLoads>();
                return loads != null ? loads : Instance.gameObject.AddComponent<BundleLoads>();
            }
        }

        class BundleLoads : MonoBehaviour {}

        IEnumerator LoadNextFrame(string bundleName, Action<AssetBundle, string> callback)
        {
            yield return null;
            LoadNow(bundleName, callback);
        }

        static void LoadNow(string bundleName, Action<AssetBundle, string> callback)
        {
            AssetBundle ab;
            if (loaded.TryGetValue(bundleName, out ab)) {
                callback(ab, null);
            } else if (File.Exists(CachePath(bundleName))) {
                ab = AssetBundle.LoadFromFile(CachePath(bundleName));
                if (ab != null) {
                    ab.name = bundleName;
                    loaded[bundleName] = ab;
                }
                callback(ab, ab != null ? null : "cannot load " + bundleName);
            } else {
                Loads.StartCoroutine(Instance.FetchThenLoad(bundleName, callback));
            }
        }

        IEnumerator FetchThenLoad(string bundleName, Action<AssetBundle, string> callback)
        {
            string error = null;
            yield return Fetch(bundleName, (p) => {}, (e) => error = e);
            if (error != null) {
                callback(null, error);
            } else {
                LoadNow(bundleName, callback);
            }
        }

        public static void LoadAssetBundle(string bundleName, Action<AssetBundle> callback)
        {
            LoadAssetBundle(bundleName, (ab, error) => callback(ab));
        }

        public static void LoadAssetBundle(string bundleName, Action<bool> callback)
        {
            LoadAssetBundle(bundleName, (ab, error) => callback(ab != null));
        }

        public static T Load<T>(string bundleName, string assetName) where T : UnityEngine.Object
        {
            AssetBundle ab;
            return loaded.TryGetValue(bundleName, out ab) ? ab.LoadAsset<T>(assetName) : null;
        }

        public static void Unload(string bundleName)
        {
            AssetBundle ab;
            if (loaded.TryGetValue(bundleName, out ab)) {
                ab.Unload(false);
                loaded.Remove(bundleName);
            }
        }

        public static void Unload(bool unloadAllLoadedObjects)
        {
            foreach (AssetBundle ab in loaded.Values) {
                ab.Unload(unloadAllLoadedObjects);
            }
            loaded.Clear();
        }
    }

    public static class AssetBundleExtensions
    {
        /// <summary>
        /// Reads a text asset as T, for T = JSONObject (null for other types or a missing asset).
        /// </summary>
        public static T Load<T>(this AssetBundle ab, string assetName, bool unused) where T : class
        {
            TextAsset text = ab.LoadAsset<TextAsset>(assetName);
            return text == null ? null : new JSONObject(text.text) as T;
        }
    }
}
