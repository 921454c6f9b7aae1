/*
 * Serves level and phase lookups to the game. It groups the rows of the DRLevels table by phase,
 * building the grouping lazily once. It also passes progress queries and updates through to
 * Logic.Common, which owns the saved player data. Phase grouping follows the table's row order,
 * and ComparerLevelData merges one attempt's results into the best-so-far record. Apart from the
 * lazily built cache, most methods hold no state of their own, so saving is left to SaveLevel and
 * the Common methods it reaches.
 */
using GameFramework;
using System.Collections.Generic;

namespace BralaVik
{
    public static partial class Logic
    {
        /// <summary>
        /// 关卡辅助器
        /// </summary>
        public static class Level
        {
            //所有关卡列表
            public static List<DRLevels> Levels
            {
                get; private set;
            }
            //所有关卡数
            public static int LevelCounts
            {
                get; private set;
            }

            //阶段和它下对应的所有关卡
            private static Dictionary<int, List<DRLevels>> phaseLevels;
            //阶段是否解锁
            private static Dictionary<int, bool> phaseUnlockDict;
            //阶段的idList
            private static List<int> phaseIds;

            /// <summary>
            /// Calls GetAllLevelStars, which reads Common.LevelPhase, so Common.InitPlayer must
            /// have run before the first call that builds the cache.
            /// </summary>
            private static void InitLevels()
            {
                phaseLevels = new Dictionary<int, List<DRLevels>>();
                phaseUnlockDict = new Dictionary<int, bool>();

                int allStar = GetAllLevelStars();

                phaseIds = new List<int>();

                DRLevels[] allDrLevels = GameEntry.DataTable.GetDataTable<DRLevels>().GetAllDataRows();
                Levels = new List<DRLevels>();
                LevelCounts = allDrLevels.Length;

                for (int i = 0; i < allDrLevels.Length; i++)
                {
                    var dr = allDrLevels[i];
                    // The first row seen for a phase creates its list and records the id, so
                    // phaseIds keeps first-appearance order with no duplicates.
                    if (!phaseLevels.ContainsKey(dr.Phase))
                    {
                        phaseLevels[dr.Phase] = new List<DRLevels>();
                        phaseIds.Add(dr.Phase);
                    }

                    Levels.Add(dr);
                    phaseLevels[dr.Phase].Add(dr);
                }
            }

            /// <summary>
            /// Built on first use and never rebuilt, so rows added to the data table afterwards are
            /// not reflected.
            /// </summary>
            public static Dictionary<int, List<DRLevels>> GetAllLevels()
            {
                if (phaseLevels == null)
                {
                    InitLevels();
                }

                return phaseLevels;
            }

            public static List<DRLevels> GetPhaseLevels(int phase)
            {
                // The dictionary indexer throws KeyNotFoundException for a phase that has no level
                // rows.
                return GetAllLevels()[phase];
            }

            public static List<int> GetPhaseIds()
            {
                if (phaseIds == null)
                {
                    InitLevels();
                }

                return phaseIds;
            }

            /// <summary>
            /// Sums the StarPoint entries of every level in the phase; e.g. three levels with three
            /// star points each give 9.
            /// </summary>
            public static int GetMaxPhaseStars(int phase)
            {
                var drLevels = GetPhaseLevels(phase);
                int maxStars = 0;
                for (int i = 0; i < drLevels.Count; i++)
                {
                    maxStars += drLevels[i].StarPoint.Length;
                }

                return maxStars;
            }

            /// <summary>
            /// Mutates and returns oldData itself: lower bestTime and minSlashNum win, while higher
            /// maxStars, maxScore, maxSlashPercent and dropdownCoinCount win. Example: old bestTime
            /// 20 and new 15 leave 15. It returns null when either record is null or the ids
            /// differ.
            /// </summary>
            public static LevelData ComparerLevelData(LevelData oldData, LevelData newData)
            {
                if (oldData == null || newData == null || oldData.id != newData.id)
                    return null;

                if (oldData.bestTime > newData.bestTime)
                    oldData.bestTime = newData.bestTime;
                if (oldData.maxStars < newData.maxStars)
                    oldData.maxStars = newData.maxStars;
                if (oldData.maxScore < newData.maxScore)
                    oldData.maxScore = newData.maxScore;
                if (oldData.maxSlashPercent < newData.maxSlashPercent)
                    oldData.maxSlashPercent = newData.maxSlashPercent;
                if (oldData.minSlashNum > newData.minSlashNum)
                    oldData.minSlashNum = newData.minSlashNum;
                if(oldData.dropdownCoinCount < newData.dropdownCoinCount)
                    oldData.dropdownCoinCount = newData.dropdownCoinCount;

                return oldData;
            }

            /// <summary>
            /// Only replaces Common.CurrentLevel in memory; storage is written later by SaveLevel
            /// or SaveCurrentLevelData.
            /// </summary>
            public static void saveNewLevel(LevelData data)
            {
                Common.UpdateLevelData(data);
            }

            public static LevelData GetLevelData(int id)
            {
                return Common.GetLevelData(id);
            }

            //获取关卡星星数量
            public static int GetLevelDataStar(int id)
            {
                // GetLevelData can yield null when nothing is saved for the id; such a level
                // counts as 0 stars.
                var data = GetLevelData(id);
                if (data == null)
                {
                    return 0;
                }

                return data.maxStars;
            }

            /// <summary>
            /// A level counts as unlocked when the star total over all phases reaches its phase's
            /// required Stars in DRPhaseUnlock. An unknown level id gives false, and the IsUnlock
            /// flags set by money unlocks are not consulted.
            /// </summary>
            public static bool IsUnlockLevel(int levelId)
            {
                var dr = GameEntry.DataTable.GetDataTable<DRLevels>().GetDataRow(levelId);
                if (dr != null)
                {
                    var phase = GameEntry.DataTable.GetDataTable<DRPhaseUnlock>().GetDataRow(dr.Phase);
                    if (phase.Stars <= GetAllLevelStars())
                        return true;
                }
                return false;
            }

            public static bool IsUnlockPhase(int phase)
            {
                return Common.IsUnlockPhase(phase);
            }

            public static void MoneyUnlockPhase(int phase)
            {
                Common.UnLockPhaseWithMoney(phase);
            }

            public static int GetMaxId()
            {
                return Common.MaxLevelId;
            }

            /// <summary>
            /// Creates the phase entry when it is missing, then adds the stars in memory only; the
            /// change is written when phase data is next saved.
            /// </summary>
            public static void AddPhaseStars(int phase, int star)
            {
                if (!Common.LevelPhase.phaseData.ContainsKey(phase))
                {
                    Common.LevelPhase.phaseData.Add(phase, new PhaseSaveData());
                }
                Common.LevelPhase.phaseData[phase].Stars += star;
            }

            public static int GetPhaseStar(int phase)
            {
                return Common.GetPhaseStars(phase);
            }

            public static int GetAllLevelStars()
            {
                return Common.GetAllLevelStars();
            }

            public static bool IsRewardPhase(int phase)
            {
                return Common.IsRewardPhase(phase);
            }

            public static void RewardPhase(int phase)
            {
                Common.RewardPhase(phase);
            }

            public static void SaveLevel()
            {
                Common.SaveLevel();
            }
        }
    }
}
