/*
 * Builds asset paths under Assets/GameMain by putting a bare name into a fixed folder and file
 * extension for each kind of asset. For example, GetDataTableAsset("Param") gives
 * Assets/GameMain/DataTables/Param.txt. Resource and data table loads are given these paths. The
 * same name passed to two different methods points at two different files.
 */
namespace BralaVik.Utility
{
    /// <summary>
    /// 资源路径
    /// </summary>
    public static class Asset
    {
        public static string GetUIFormAsset(string assetName)
        {
            return string.Format("Assets/GameMain/UI/UIForms/{0}.prefab", assetName);
        }

        public static string GetUIItemsAsset(string assetName)
        {
            return string.Format("Assets/GameMain/UI/UIItems/{0}.prefab", assetName);
        }

        public static string GetAtlasAsset(string assetName)
        {
            return string.Format("Assets/GameMain/UI/Atlas/{0}.png", assetName);
        }

        public static string GetDataTableAsset(string assetName)
        {
            return string.Format("Assets/GameMain/DataTables/{0}.txt", assetName);
        }

        /// <summary>
        /// The preload procedure calls this with "Levels", which gives
        /// Assets/GameMain/Battle/LevelData/Levels.xml.
        /// </summary>
        public static string GetBattleLevelDataAsset(string assetName)
        {
            return string.Format("Assets/GameMain/Battle/LevelData/{0}.xml", assetName);
        }

        public static string GetBattlePrefabAsset(string assetName)
        {
            return string.Format("Assets/GameMain/Battle/Prefabs/{0}.prefab", assetName);
        }

        public static string GetBattleMaterialAsset(string assetName)
        {
            return string.Format("Assets/GameMain/Battle/Materials/{0}.mat", assetName);
        }

        public static string GetBattleTutorialAsset(string assetName)
        {
            return string.Format("Assets/GameMain/Battle/Tutorial/{0}.prefab", assetName);
        }

        public static string GetBattleItemEffectsAsset(string assetName)
        {
            return string.Format("Assets/GameMain/Battle/ItemEffects/{0}.prefab", assetName);
        }

        /// <summary>
        /// Unlike GetBattleItemEffectsAsset, this points into the UI folder, so the name must match
        /// the folder the effect is stored in.
        /// </summary>
        public static string GetItemEffectsAsset(string assetName)
        {
            return string.Format("Assets/GameMain/UI/ItemEffects/{0}.prefab", assetName);
        }

        public static string GetSoundAsset(string assetName)
        {
            return string.Format("Assets/GameMain/Sounds/{0}.wav", assetName);
        }

        public static string GetMusicAsset(string assetName)
        {
            return string.Format("Assets/GameMain/Music/{0}.mp3", assetName);
        }
    }
}
