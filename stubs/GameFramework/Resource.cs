// Stands in for the framework's resource loading: LoadAssetCallbacks and its delegates
// (GameFramework.Resource) and ResourceComponent (UnityGameFramework.Runtime), which loads by asset
// name from the files under Assets/: .prefab through PrefabLoader (cached template), text files as
// TextAsset, anything else as a blank placeholder. Callbacks are delivered on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace GameFramework.Resource
{
    /// <summary>
    /// Only two statuses exist here; the framework's enum also has NotReady, DependencyError and
    /// TypeError.
    /// </summary>
    public enum LoadResourceStatus { NotExist, AssetError }

    public delegate void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userData);
    public delegate void LoadAssetFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData);

    public sealed class LoadAssetCallbacks
    {
        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback) : this(loadAssetSuccessCallback, null) { }

        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback, LoadAssetFailureCallback loadAssetFailureCallback)
        {
            LoadAssetSuccessCallback = loadAssetSuccessCallback ?? throw new GameFrameworkException("Load asset success callback is invalid.");
            LoadAssetFailureCallback = loadAssetFailureCallback;
        }

        public LoadAssetSuccessCallback LoadAssetSuccessCallback { get; }
        public LoadAssetFailureCallback LoadAssetFailureCallback { get; }
    }
}

namespace UnityGameFramework.Runtime
{
    public sealed class ResourceComponent : GameFrameworkComponent
    {
        /// <summary>Placeholder type by file extension when the caller names none.</summary>
        public static readonly Dictionary<string, Type> PlaceholderTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { ".mat", typeof(Material) },
        };

        static readonly string[] s_TextExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv" };

        readonly Dictionary<string, UnityEngine.Object> m_Assets = new Dictionary<string, UnityEngine.Object>();
        readonly Queue<(int frame, string name, Type type, LoadAssetCallbacks callbacks, object userData)> m_Queue =
            new Queue<(int, string, Type, LoadAssetCallbacks, object)>();

        /// <summary>"Assets/GameMain/..." resolved against the folder holding Application.dataPath.</summary>
        static string GetAssetPath(string assetName) => Path.GetFullPath(Path.Combine(Application.dataPath, "..", assetName));

        public void LoadAsset(string assetName, LoadAssetCallbacks loadAssetCallbacks) => LoadAsset(assetName, null, loadAssetCallbacks, null);

        public void LoadAsset(string assetName, Type assetType, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            if (string.IsNullOrEmpty(assetName)) throw new GameFrameworkException("Asset name is invalid.");
            if (loadAssetCallbacks == null) throw new GameFrameworkException("Load asset callbacks is invalid.");
            m_Queue.Enqueue((Time.frameCount, assetName, assetType, loadAssetCallbacks, userData));
        }

        public void UnloadAsset(object asset)
        {
            // This only forgets the cached entry, so a later load builds a new object; there is no
            // reference counting or release through an asset pool as in the framework.
            foreach (var key in m_Assets.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToArray()) m_Assets.Remove(key);
        }

        private void Update()
        {
            int frame = Time.frameCount;
            while (m_Queue.Count > 0 && m_Queue.Peek().frame < frame)
            {
                var r = m_Queue.Dequeue();
                UnityEngine.Object asset = null;
                LoadResourceStatus status = LoadResourceStatus.NotExist;
                string error = "Asset '" + r.name + "' does not exist.";
                try { asset = Load(r.name, r.type); }
                catch (Exception e) { status = LoadResourceStatus.AssetError; error = e.Message; }
                // Duration is always 0 here, where the framework passes the time the load took.
                if (asset != null) r.callbacks.LoadAssetSuccessCallback(r.name, asset, 0f, r.userData);
                else if (r.callbacks.LoadAssetFailureCallback != null) r.callbacks.LoadAssetFailureCallback(r.name, status, error, r.userData);
                else Log.Error("Load asset failure: {0}", error);
            }
        }

        UnityEngine.Object Load(string assetName, Type assetType)
        {
            if (m_Assets.TryGetValue(assetName, out var cached) && cached != null) return cached;
            string path = GetAssetPath(assetName), ext = Path.GetExtension(assetName), name = Path.GetFileNameWithoutExtension(assetName);
            bool exists = File.Exists(path);
            UnityEngine.Object asset;
            if (ext.Equals(".prefab", StringComparison.OrdinalIgnoreCase) || assetType == typeof(GameObject))
            {
                // A missing prefab still succeeds with an empty object, where the framework would
                // report a failure through the failure callback.
                if (!exists) Log.Warning("Prefab '{0}' is missing; an empty object stands in.", assetName);
                asset = PrefabLoader.Load(exists ? File.ReadAllText(path) : name, name);
            }
            else if (s_TextExtensions.Contains(ext, StringComparer.OrdinalIgnoreCase))
            {
                if (!exists) return null;
                asset = new TextAsset(File.ReadAllText(path)) { name = name };
            }
            else
            {
                // Any other extension always succeeds with a blank object, even when no such file
                // exists, since existence is never checked on this path.
                asset = CreatePlaceholder(assetType ?? (PlaceholderTypes.TryGetValue(ext, out var t) ? t : typeof(UnityEngine.Object)));
                asset.name = name;
            }
            m_Assets[assetName] = asset;
            return asset;
        }

        static UnityEngine.Object CreatePlaceholder(Type type)
        {
            var ctor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .OrderBy(c => c.GetParameters().Length).First();
            return (UnityEngine.Object)ctor.Invoke(ctor.GetParameters()
                .Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
        }
    }
}
