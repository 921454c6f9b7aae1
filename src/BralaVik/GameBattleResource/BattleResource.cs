/*
 * Keeps a static registry of battle assets shared by every caller. Asset names are registered
 * either for the current level or as common. StartPreLoadAsset then loads whatever is not yet
 * cached through GameEntry.Resource and stores each result under its file name without extension.
 * GetAsset and HasAsset read that cache. UnloadAllLevel unloads every cached asset and clears both
 * registration lists, so the next level must register its assets again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameFramework;
using GameFramework.Resource;

namespace BralaVik.GameBattleResource
{
    /// <summary>
    /// 战斗资源：加载界面先登记当前关卡和公共的资源，再一起预加载；战斗中按文件名（不含扩展名）取用。
    /// </summary>
    public static class BattleResource
    {
        private static readonly List<string> s_CurrentLevelAssets = new List<string>();
        private static readonly List<string> s_CommonAssets = new List<string>();
        /// <summary>
        /// Keyed by file name without extension, so a/Bomb.prefab and b/Bomb.png share one slot,
        /// and whichever load answers later wins.
        /// </summary>
        private static readonly Dictionary<string, UnityEngine.Object> s_Assets = new Dictionary<string, UnityEngine.Object>();

        public static void AddCurrentLevelPreloadAsset(string assetName)
        {
            if (!s_CurrentLevelAssets.Contains(assetName))
            {
                s_CurrentLevelAssets.Add(assetName);
            }
        }

        public static void AddLevelCommonPreloadAsset(string assetName)
        {
            if (!s_CommonAssets.Contains(assetName))
            {
                s_CommonAssets.Add(assetName);
            }
        }

        /// <summary>
        /// Loads every registered asset not loaded yet; progress gets the loaded share, success
        /// runs once all have answered.
        /// </summary>
        public static void StartPreLoadAsset(Action<float> progress, Action success)
        {
            List<string> toLoad = new List<string>();
            foreach (string assetName in s_CommonAssets)
            {
                if (!HasAsset(GetName(assetName)))
                {
                    toLoad.Add(assetName);
                }
            }

            foreach (string assetName in s_CurrentLevelAssets)
            {
                // Skips assets already cached and paths already queued from the common list, so
                // each path is requested once.
                if (!HasAsset(GetName(assetName)) && !toLoad.Contains(assetName))
                {
                    toLoad.Add(assetName);
                }
            }

            // With nothing to load, success runs at once and progress is never called.
            if (toLoad.Count == 0)
            {
                success();
                return;
            }

            // Counts answered loads, successes and failures alike; both callbacks capture and
            // share it.
            int loaded = 0;
            LoadAssetCallbacks callbacks = new LoadAssetCallbacks(
                (assetName, asset, duration, userData) =>
                {
                    s_Assets[GetName(assetName)] = (UnityEngine.Object)asset;
                    // Each answer reports loaded/total. With 4 assets, progress sees 0.25, 0.5,
                    // 0.75 and 1, and success fires on the fourth.
                    OnLoaded(++loaded, toLoad.Count, progress, success);
                },
                (assetName, status, errorMessage, userData) =>
                {
                    // A failed load still counts as answered, so success runs even when some
                    // assets are missing, and GetAsset later throws for those.
                    Log.Error("Preload battle asset '{0}' failure: {1}", assetName, errorMessage);
                    OnLoaded(++loaded, toLoad.Count, progress, success);
                });
            foreach (string assetName in toLoad)
            {
                GameEntry.Resource.LoadAsset(assetName, callbacks);
            }
        }

        private static void OnLoaded(int loaded, int total, Action<float> progress, Action success)
        {
            progress((float)loaded / total);
            if (loaded == total)
            {
                success();
            }
        }

        public static UnityEngine.Object GetAsset(string name)
        {
            UnityEngine.Object asset;
            if (!s_Assets.TryGetValue(name, out asset))
            {
                throw new GameFrameworkException(string.Format("Battle asset '{0}' is not loaded.", name));
            }

            return asset;
        }

        public static bool HasAsset(string name)
        {
            return s_Assets.ContainsKey(name);
        }

        public static void UnloadAllLevel()
        {
            foreach (UnityEngine.Object asset in s_Assets.Values)
            {
                GameEntry.Resource.UnloadAsset(asset);
            }

            s_Assets.Clear();
            s_CurrentLevelAssets.Clear();
            s_CommonAssets.Clear();
        }

        private static string GetName(string assetName)
        {
            return Path.GetFileNameWithoutExtension(assetName);
        }
    }
}
