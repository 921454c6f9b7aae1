/*
 * Holds the save-data key strings; LevelData is a format string whose {0} the caller fills in,
 * giving one key per value.
 */
namespace BralaVik
{
    public static class Constant
    {
        /// <summary>
        /// 存档键
        /// </summary>
        public static class SaveData
        {
            public const string Gold = "Param.Gold";
            public const string ParamMaxLevelID = "Param.MaxLevelID";
            public const string NewLevelPhase = "Level.Phase";
            public const string LevelData = "Level.Data_{0}";
        }
    }
}
