/*
 * Holds the player's saved progress: gold, the highest cleared level id, per-phase star, unlock
 * and reward flags, the record of the level in play, and level layouts read from an XML asset.
 * InitPlayer loads the XML through the resource manager's success callback, then gold, then phase
 * data and the max level id from Utility.SaveData. Updates reach storage through the Save methods.
 * SavePhaseData always re-runs the star-based phase unlock before writing. Changes to gold, phases
 * and levels are also reported to the SDK as user properties or events.
 */
using System.Collections.Generic;
using GameFramework.Resource;
using iSlash;
using UnityEngine;

namespace BralaVik
{
    public static partial class Logic
    {
        /// <summary>
        /// 玩家存档
        /// </summary>
        public static class Common
        {

            //当前最大的关卡id,数组索引应该减1
            public static int MaxLevelId
            {
                // Reads 0 when no save key exists, and SaveMaxLevelId only ever raises it.
                get; private set;
            }

            //关卡阶段数据
            public static LevelPhaseSaveData LevelPhase
            { 
                get; private set;
            }

            //当前关卡
            public static LevelData CurrentLevel
            {
                get; private set;
            }

            //参数保存
            public static ParamData Param
            {
                get; private set;
            }


            public static int Gold
            {
                get; private set;
            }

            private static GameFramework.Resource.LoadAssetSuccessCallback au;

            /// <summary>
            /// 初始化玩家存档
            /// </summary>
            public static void InitPlayer()
            {
                // The XML level data is filled inside a load callback, so GetLevelXmlData works
                // only after that callback has run, not necessarily when InitPlayer returns.
                InitXmlData();
                InitParam();
                InitLevel();
            }


            public static void EnterBattle()
            {
                IsInBattle = true;
            }

            public static void ExitBattle()
            {
                IsInBattle = false;
            }

            private static Dictionary<int, GameBattleXmlData.GameLevelXmlData> LevelXmlDataDict = new Dictionary<int, GameBattleXmlData.GameLevelXmlData>();
            public static bool IsInBattle = false;

            public static void InitXmlData()
            {
                // Clearing first keeps a repeated load from hitting duplicate keys, because
                // Dictionary.Add throws ArgumentException on an id already present; a duplicate
                // LevelId within one file would throw the same way.
                LevelXmlDataDict.Clear();
                GameEntry.Resource.LoadAsset(Utility.Asset.GetBattleLevelDataAsset("Levels"),
                    new LoadAssetCallbacks(
                    (string assetName, object asset, float duration, object userData) =>
                    {
                        GameBattleXmlController xmlController = new GameBattleXmlController();
                        TextAsset file = (TextAsset)asset;
                        System.Xml.XmlTextReader txtReader = new System.Xml.XmlTextReader(new System.IO.StringReader(file.text));
                        // A null resolver keeps the reader from fetching external resources such
                        // as DTDs referenced by the XML.
                        txtReader.XmlResolver = null;
                        List<GameBattleXmlData.GameLevelXmlData> battleXmlList = xmlController.ReadAllGameLevelXmlData(txtReader);
                        for(int i = 0; i < battleXmlList.Count; ++i)
                        {
                            LevelXmlDataDict.Add(battleXmlList[i].LevelId, battleXmlList[i]);
                        }
                    }));
            }

            public static GameBattleXmlData.GameLevelXmlData GetLevelXmlData(int levelId)
            {
                // The indexer throws KeyNotFoundException for an unknown id, or before the XML
                // callback has filled the dictionary.
                return LevelXmlDataDict[levelId];
            }

            private static void InitParam()
            {
                // Saved gold takes priority; otherwise the starting amount comes from the "Coin"
                // parameter, and it is not written until UpdateGold or SaveGold runs.
                if (Utility.SaveData.instance.KeyExists(Constant.SaveData.Gold))
                {
                    Gold = Utility.SaveData.instance.Load<int>(Constant.SaveData.Gold);
                }
                else
                {
                    Gold = DRParam.GetIntParam("Coin");
                }
            }

            /// <summary>
            /// Takes the new absolute amount, not a change: with 30 gold, UpdateGold(30 - 50)
            /// passes -20, returns false and leaves gold unchanged. An accepted value is reported
            /// to the SDK and saved at once.
            /// </summary>
            public static bool UpdateGold(int gold)
            {
                if (gold < 0)
                    return false;

                Gold = gold;
                GameEntry.Sdk.SetUserProperty("coin", Gold.ToString());
                SaveGold();
                return true;
            }

            public static void SaveGold()
            {
                Utility.SaveData.instance.Save<int>(Constant.SaveData.Gold, Gold);
            }

            private static void InitLevel()
            {
                // On a first run the total stars are summed from the dictionary just created
                // empty, so the total is 0 and only phases requiring 0 stars start unlocked.
                if (Utility.SaveData.instance.KeyExists(Constant.SaveData.NewLevelPhase))
                {
                    LevelPhase = Utility.SaveData.instance.Load<LevelPhaseSaveData>(Constant.SaveData.NewLevelPhase);
                }
                else
                {
                    LevelPhase = new LevelPhaseSaveData();
                    LevelPhase.phaseData = new Dictionary<int, PhaseSaveData>();
                    //初始化已解锁的阶段
                    int totalStars = GetAllLevelStars();
                    DRPhaseUnlock[] phases = GameEntry.DataTable.GetDataTable<DRPhaseUnlock>().GetAllDataRows();
                    for (int i = 0; i < phases.Length; i++)
                    {
                        if (phases[i].Stars <= totalStars)
                        {
                            PhaseSaveData phaseSaveData = new PhaseSaveData();
                            phaseSaveData.IsUnlock = true;

                            LevelPhase.phaseData.Add(phases[i].Id, phaseSaveData);
                        }
                    }
                }
                
                MaxLevelId = Utility.SaveData.instance.KeyExists(Constant.SaveData.ParamMaxLevelID) ?
                    Utility.SaveData.instance.Load<int>(Constant.SaveData.ParamMaxLevelID) : 0;
            }

            private static string GetSaveLevelDataKey(int levelId)
            {
                return string.Format(Constant.SaveData.LevelData, levelId);
            }

            /// <summary>
            /// Reloads only when the cached record is null or belongs to another id, so a null load
            /// for an unsaved level is retried on every call.
            /// </summary>
            public static void RefreshCurrentLevel(int id)
            {
                if (CurrentLevel == null || CurrentLevel.id != id)
                {
                    CurrentLevel = Utility.SaveData.instance.Load<LevelData>(GetSaveLevelDataKey(id));
                }
            }

            /// <summary>
            /// Same caching as RefreshCurrentLevel; switching to another id replaces CurrentLevel,
            /// so in-memory changes to the previous level that were not saved no longer reach
            /// storage.
            /// </summary>
            public static LevelData GetLevelData(int id)
            {
                if (CurrentLevel == null || CurrentLevel.id != id)
                {
                    CurrentLevel = Utility.SaveData.instance.Load<LevelData>(GetSaveLevelDataKey(id));
                }

                return CurrentLevel;
            }

            /// <summary>
            /// Stores the reference as-is; nothing is persisted until SaveCurrentLevelData.
            /// </summary>
            public static void UpdateLevelData(LevelData data)
            {
                CurrentLevel = data;
            }

            public static void SaveCurrentLevelData()
            {
                // Requires CurrentLevel to be non-null; each level id gets its own save key.
                Utility.SaveData.instance.Save<LevelData>(GetSaveLevelDataKey(CurrentLevel.id), CurrentLevel);
            }

            public static int GetPhaseStars(int phase)
            {
                if (LevelPhase.phaseData.ContainsKey(phase))
                {
                    return LevelPhase.phaseData[phase].Stars;
                }
                return 0;
            }

            public static bool IsUnlockPhase(int phase)
            {
                if (LevelPhase.phaseData.ContainsKey(phase))
                {
                    return LevelPhase.phaseData[phase].IsUnlock;
                }
                return false;
            }

            public static bool IsRewardPhase(int phase)
            {
                if (LevelPhase.phaseData.ContainsKey(phase))
                {
                    return LevelPhase.phaseData[phase].IsReward;
                }

                return false;
            }

            /// <summary>
            /// The indexer requires the phase to have an entry already. Saving also re-runs the
            /// star-based unlock.
            /// </summary>
            public static void RewardPhase(int phase)
            {
                GameEntry.Sdk.SendEvent(
                    "stageReward_get",
                    "stage", phase.ToString(),
                    "level", MaxLevelId.ToString(),
                    "star", Logic.Level.GetAllLevelStars().ToString()
                    );

                LevelPhase.phaseData[phase].IsReward = true;
                SavePhaseData();
            }

            /// <summary>
            /// Sums Stars across every saved phase entry, including phases that are still locked.
            /// </summary>
            public static int GetAllLevelStars()
            {
                int totalStars = 0;
                var it = LevelPhase.phaseData.Keys.GetEnumerator();
                while (it.MoveNext())
                {
                    int key = it.Current;
                    totalStars += LevelPhase.phaseData[key].Stars;
                }

                return totalStars;
            }

            /// <summary>
            /// Creates an unlocked entry when the phase has no data yet, so a phase can be bought
            /// open before it has stars.
            /// </summary>
            public static void UnLockPhaseWithMoney(int phase)
            {
                if (LevelPhase.phaseData.ContainsKey(phase))
                {
                    LevelPhase.phaseData[phase].IsUnlock = true;
                }
                else
                {
                    PhaseSaveData phaseSaveData = new PhaseSaveData();
                    phaseSaveData.IsUnlock = true;
                    LevelPhase.phaseData.Add(phase, phaseSaveData);
                }

                GameEntry.Sdk.SendEvent(
                "stage_unlock",
                "stage", phase.ToString(),
                "type", "coin",
                "level", MaxLevelId.ToString()
                );

                SavePhaseData();
            }

            /// <summary>
            /// Does nothing unless a current level is set. Each DRPhaseUnlock row is checked
            /// against the star total: an existing locked entry is unlocked with an SDK event, and
            /// a missing entry is created unlocked without one. The event's stage value is the
            /// current level's phase plus one.
            /// </summary>
            private static void UnlockPhaseWithStars()
            {
                if (CurrentLevel != null)
                {
                    DRLevels drLevel = GameEntry.DataTable.GetDataTable<DRLevels>().GetDataRow(CurrentLevel.id);

                    DRPhaseUnlock[] phases = GameEntry.DataTable.GetDataTable<DRPhaseUnlock>().GetAllDataRows();
                    int phaseForPart = drLevel.Phase + 1;
                    for (int i = 0; i < phases.Length; i++)
                    {
                        if (LevelPhase.phaseData.ContainsKey(phases[i].Id))
                        {
                            PhaseSaveData phaseData = LevelPhase.phaseData[phases[i].Id];
                            if (!phaseData.IsUnlock && phases[i].Stars <= GetAllLevelStars())
                            {
                                phaseData.IsUnlock = true;

                                GameEntry.Sdk.SendEvent(
                                "stage_unlock",
                                "stage", phaseForPart.ToString(),
                                "type", "star",
                                "level", MaxLevelId.ToString()
                                );
                            }
                        }
                        else if (phases[i].Stars <= GetAllLevelStars())
                        {
                            PhaseSaveData phaseSaveData = new PhaseSaveData();
                            phaseSaveData.IsUnlock = true;

                            LevelPhase.phaseData.Add(phases[i].Id, phaseSaveData);
                        }
                    }
                }
            }

            public static void SavePhaseData()
            {
                // Unlocking runs before the write, so phases opened by stars are stored in the
                // same save.
                UnlockPhaseWithStars();
                Utility.SaveData.instance.Save<LevelPhaseSaveData>(Constant.SaveData.NewLevelPhase, LevelPhase);
            }

            /// <summary>
            /// The stored max never decreases: replaying an earlier level rewrites the same value.
            /// </summary>
            private static void SaveMaxLevelId()
            {
                if (CurrentLevel.id > MaxLevelId)
                {
                    MaxLevelId = CurrentLevel.id;
                }
                Utility.SaveData.instance.Save<int>(Constant.SaveData.ParamMaxLevelID, MaxLevelId);
            }

            /// <summary>
            /// Writes the level record, then the max id, then phase data, with its unlock pass, and
            /// reports the SDK properties afterwards. The "level" property is MaxLevelId plus one.
            /// CurrentLevel must be set and have a DRLevels row.
            /// </summary>
            public static void SaveLevel()
            {
                SaveCurrentLevelData();
                SaveMaxLevelId();
                SavePhaseData();

                GameEntry.Sdk.SetUserProperty(
                    "level",
                    (Logic.Common.MaxLevelId + 1).ToString()
                    );

                GameEntry.Sdk.SetUserProperty(
                    "star",
                    Logic.Level.GetAllLevelStars().ToString()
                    );

                DRLevels drLevel = GameEntry.DataTable.GetDataTable<DRLevels>().GetDataRow(CurrentLevel.id);
                GameEntry.Sdk.SetUserProperty(
                    string.Format("stage_star_{0}", drLevel.Phase),
                    (Logic.Common.GetPhaseStars(drLevel.Phase)).ToString()
                    );
            }
        }
    }
}
