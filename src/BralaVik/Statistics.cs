/*
 * Tracks one level attempt from start to finish. init resets the counters and loads the stored
 * best record, and the caller sets LevelTotalPolyArea and LevelRemainPolyArea. Each Slash then
 * updates the removed area, score and stars, and checks for a win. A win adds a time bonus, merges
 * the results into the best record through Logic.Level, adds any new stars to the phase, and fires
 * the UIWinner event. Cuts can also roll item drops, whose odds rise after each miss, and LogEvent
 * sends the attempt's summary to the SDK.
 */
using GameFramework.DataTable;
using GameFramework.Resource;
using iSlash;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BralaVik
{
    public static partial class Logic
    {
        /// <summary>
        /// 关卡统计
        /// </summary>
        public class Statistics
        {
            private Statistics() {}
            /// <summary>
            /// The single shared instance; init must run before each attempt, and the two area
            /// properties are not reset by it.
            /// </summary>
            public static Statistics instance = new Statistics();
            /// <summary>
            /// LevelData is the working best record, NewLevelData holds this attempt's results, and
            /// OldLevelData is the record loaded from save data.
            /// </summary>
            public LevelData LevelData;
            public LevelData NewLevelData;
            public LevelData OldLevelData;
            public int ReliveCount { get; set; }
            public int VideoReliveCount { get; set; }
            public int VideoBuyItemCount { get; set; }
            public int EnterShopCount { get; set; }
            public int SliceObstacleCount { get; set; }
            public bool isNewLevel { get; private set; }
            public bool isGameOver { get; private set; }
            public int SlashCount { get; private set; }
            public float SlashMaxPercent { get; private set; }
            public int SlashScore { get; private set; }
            public int SlashBaseScore { get; private set; }
            public float SlashBattleTime { get; private set; }
            public int LevelStar { get; private set; }
            float SlahTotalPercent;
            public float LevelTotalPolyArea { get; set; }
            public float LevelRemainPolyArea { get; set; }
            public float LevelRemovePolyArea;
            public DRLevels LevelStaticData;

            public bool isWin;

            public int TimeScore { get; private set; }
            public int SlashMaxPercentScore { get; private set; }
            public int SlashNumScore { get; private set; }
            public int SlashAreaScore { get; private set; }

            private BaseController controller;

            public List<int> UseItems;

            public List<int> DropItems;

            public List<int> DropUseItems;

            public List<int> InvalidItems;


            //每个面积档位掉落道具的概率加成
            private Dictionary<int, int> dorpItemPrecent;

            public Statistics init(BaseController controller,int levelID)
            {
                this.controller = controller;
                //如果是新的还不存在的关卡，用户数据为null
                OldLevelData = Logic.Level.GetLevelData(levelID);
                isNewLevel = OldLevelData == null;
                isWin = false;
                if (OldLevelData == null)
                {
                    OldLevelData = new LevelData
                    {
                        
                    };
                }
                
                
                NewLevelData = new LevelData
                {
                    id = levelID
                };

                //计算并保存关卡新数据，如果为新关卡，则把数据标为新数据
                LevelData = new LevelData { id = levelID };
                // Copying into a separate object lets later merges change LevelData without
                // touching OldLevelData; a new level keeps the type's default values.
                if (!isNewLevel)
                {
                    LevelData.bestTime = OldLevelData.bestTime;
                    LevelData.maxScore = OldLevelData.maxScore;
                    LevelData.maxStars = OldLevelData.maxStars;
                    LevelData.minSlashNum = OldLevelData.minSlashNum;
                    LevelData.maxSlashPercent = OldLevelData.maxSlashPercent;
                    LevelData.dropdownCoinCount = OldLevelData.dropdownCoinCount;
                }

                isGameOver = false;
                ReliveCount = 0;
                SlashCount = 0;
                SlashMaxPercent = 0;
                SlashScore = 0;
                SlashBaseScore = 0;
                SlashBattleTime = 0;
                LevelStar = 0;
                SlahTotalPercent = 0;
                LevelRemovePolyArea = 0;
                TimeScore = 0;
                SlashNumScore = 0;
                SlashMaxPercentScore = 0;
                SlashAreaScore = 0;
                VideoReliveCount = 0;
                VideoBuyItemCount = 0;
                EnterShopCount = 0;
                SliceObstacleCount = 0;

                UseItems = new List<int>();
                DropItems = new List<int>();
                DropUseItems = new List<int>();
                InvalidItems = new List<int>();

                dorpItemPrecent = new Dictionary<int, int>();
                // One entry per tier number that checkFallDownItem can produce.
                for (int i = 1; i < 8; ++i)
                {
                    dorpItemPrecent[i] = 0;
                }

                // The row is null for an unknown id, and star and win checks read it, so levelID
                // must exist in DRLevels.
                LevelStaticData = GameEntry.DataTable.GetDataTable<DRLevels>().GetDataRow(levelID);
                return this;
            }
            
            //每次切割都会调用
            public void Slash(float remainArea)
            {
                // Example: total 100, remaining 80, a cut down to 50 gives a separated area of 30
                // and a fraction of 0.3.
                float separateArea = LevelRemainPolyArea - remainArea;
                LevelRemovePolyArea += separateArea;
                LevelRemainPolyArea = remainArea;
                SlashCount++;

                float precent = separateArea / LevelTotalPolyArea;
                SlahTotalPercent += precent;

                if (SlashMaxPercent < precent)
                {
                    SlashMaxPercent = precent;
                }
                // Score comes first so the star count reflects this cut, and the win check last
                // may add the time bonus on top.
                caclPrecentScore(precent);
                //根据分数计算星级
                caclCurrentStar();

                checkIsGameOver();
            }

            //根据切除面积的比例来检查掉落道具
            public DRItems checkFallDownItem(float precent)
            {
                bool hasItem = false;

                int randomValue = UnityEngine.Random.Range(1, 100 + 1);

                precent *= 100;
                int itemType = 7;
                int minRandom = 0;
                int maxRandom = 0;

                //从大面积到小面积对道具进行随机
                if (precent >= 50f && precent < 100f)
                {
                    itemType = 1;
                    minRandom = 0;
                    maxRandom = 50;
                }
                else if (precent >= 40f && precent < 50f)
                {
                    itemType = 2;
                    minRandom = 10;
                    maxRandom = 50;
                }
                else if (precent >= 30f && precent < 40f)
                {
                    itemType = 3;
                    minRandom = 20;
                    maxRandom = 50;
                }
                else if (precent >= 20f && precent < 30f)
                {
                    itemType = 4;
                    minRandom = 30;
                    maxRandom = 50;
                }
                else if (precent >= 10f && precent < 20f)
                {
                    itemType = 5;
                    minRandom = 40;
                    maxRandom = 50;
                }
                else if (precent >= 5f && precent < 10f)
                {
                    itemType = 6;
                    minRandom = 45;
                    maxRandom = 50;
                }
                else
                {
                    itemType = 7;
                    minRandom = 48;
                    maxRandom = 50;
                }

                // A hit is minRandom ≤ roll < maxRandom + bonus. Tier 4 starts at rolls 30–49
                // (20%), and tier 1 at rolls 1–49, since the roll is never 0.
                hasItem = randomValue >= minRandom && randomValue < maxRandom + dorpItemPrecent[itemType];
                if (!hasItem)
                {
                    // A miss widens the window by a fifth of its base width, capped at width minus
                    // one. For tier 4 that is +4 per miss up to 19, i.e. rolls 30–68. For tier 7
                    // it is 2/5, which is 0 in integer division, so that window stays at 2%.
                    dorpItemPrecent[itemType] = Math.Min(maxRandom - minRandom - 1, dorpItemPrecent[itemType] + (maxRandom - minRandom) / 5);
                    return null;
                }
                //每次随机到，则概率置0
                dorpItemPrecent[itemType] = 0;
                return RandomFallDownItem();
            }

            //从掉落道具列表里面每个权重随机一个道具
            private DRItems RandomFallDownItem()
            {
                int allWeight = 0;
                var itemList = BralaVik.Logic.Items.GetDrItems();
                var canDropList = new System.Collections.Generic.List<DRItems>();
                for (int i = 0; i < itemList.Length; i++)
                {
                    var item = itemList[i];
                    if (CanUseItem(item.Id) && item.IsDrop == 1 && BralaVik.Logic.Items.IsUnlockItem(item.Id))
                    {
                        if (item.Id == 6 && LevelData.dropdownCoinCount >= item.GetIntParam("totalCount"))
                            continue;
                        canDropList.Add(item);
                        allWeight += item.Weight;
                    }
                }

                if (allWeight == 0)
                {
                    return null;
                }

                //乱序
                iSlash.SlashUtils.Shuffle(canDropList);
                //随机
                int randowWeight = UnityEngine.Random.Range(0, allWeight);

                int currentWeight = 0;
                DRItems dropItem = null;

                for (int i = 0; i < canDropList.Count; i++)
                {
                    DRItems item = canDropList[i];
                    currentWeight += item.Weight;
                    if (randowWeight < currentWeight)
                    {
                        dropItem = item;
                        break;
                    }
                }

                if (dropItem == null)
                    return null;

                //如果是增加金币道具的话，增加total计数，以及保存
                if (dropItem.Id == 6)
                {
                    LevelData.dropdownCoinCount++;
                    // The coin-drop count is written to storage immediately, so it persists even
                    // when the attempt is not won.
                    Logic.Level.saveNewLevel(LevelData);

                    BralaVik.Logic.Common.SaveCurrentLevelData();
                }

                return dropItem;
            }

            //检查是否过关
            private void checkIsGameOver()
            {
                // The returned value is the share of the total area already removed, truncated to
                // a whole percent, and it is compared against the level's Percent.
                int newPrecentInt = GetRemainPrecent();
                //切除比例未达到过关比例，则流程停止
                if (newPrecentInt < LevelStaticData.Percent)
                    return;

                // Truncating to whole seconds means 7.9 s still earns the under-8 bonus.
                int useTime = (int)SlashBattleTime;
                float timeBonus = 0;
                //8秒以内20%加成
                //12秒以内15%加成
                //20秒以内10%加成
                //30秒以内5%加成
                //30秒以上无加成
                if (useTime < 8)
                {
                    timeBonus = 0.2f;
                }
                else if (useTime >= 8 && useTime < 12)
                {
                    timeBonus = 0.15f;
                }
                else if (useTime >= 12 && useTime < 20)
                {
                    timeBonus = 0.1f;
                }
                else if (useTime >= 20 && useTime < 30)
                {
                    timeBonus = 0.05f;
                }

                // The bonus applies to the unbonused area score: a base of 10000 at 10 s adds
                // 1500.
                TimeScore = (int)(timeBonus * SlashBaseScore);
                SlashScore += (int)(timeBonus * SlashBaseScore);
                caclCurrentStar();

                isGameOver = true;
                NewLevelData.bestTime = useTime;
                NewLevelData.maxScore = SlashScore;
                NewLevelData.maxStars = LevelStar;
                NewLevelData.minSlashNum = SlashCount;
                NewLevelData.maxSlashPercent = SlashMaxPercent;

                // Measured against the previous best before merging, so only improvements count: a
                // best of 1 star beaten with 3 adds 2 to the phase.
                int addStar = LevelStar - LevelData.maxStars;
                LevelData = Logic.Level.ComparerLevelData(LevelData, NewLevelData);

                // Only sets Common.CurrentLevel and adds phase stars in memory; writing them to
                // storage is left to Level.SaveLevel.
                Logic.Level.saveNewLevel(LevelData);
                if (addStar > 0)
                {
                    Logic.Level.AddPhaseStars(LevelStaticData.Phase, addStar);
                }

                isWin = true;

                GameEntry.Event.Fire(this, new UItoGameEvent(BridgeState.UIWinner));
            }

            /// <summary>
            /// The isSuccess value is "fail" when the attempt did not end; otherwise it depends on
            /// isWin and on whether any relive happened.
            /// </summary>
            public void LogEvent()
            {
                Dictionary<string,string> eventParam = new Dictionary<string, string>();

                eventParam.Add("level", LevelData.id.ToString());
                if (isGameOver)
                {
                    if(ReliveCount > 0)
                    {
                        eventParam.Add("isSuccess", isWin ? "re-success" : "re-fail");
                    }
                    else
                    {
                        eventParam.Add("isSuccess", isWin ? "success" : "nore-fail");
                    }
                }
                else
                {
                    eventParam.Add("isSuccess", "fail");
                }

                eventParam.Add("retain_coins", Logic.Common.Gold.ToString());
                eventParam.Add("score", SlashScore.ToString());
                eventParam.Add("star", NewLevelData.maxStars.ToString());
                eventParam.Add("slice_sum", SlashCount.ToString());

                eventParam.Add("slice_obstacle", SliceObstacleCount.ToString());
                eventParam.Add("time", SlashBattleTime.ToString());

                eventParam.Add("video_relive", VideoReliveCount.ToString());
                eventParam.Add("video_item", VideoBuyItemCount.ToString());

                // Item ids are counted per list with CaclListChildCount: 1 guard, 2 bomb, 3
                // fireslade in uses; 4 deformation, 5 sandglass and 6 coin in drops.
                eventParam.Add("itemuse_guard", CaclListChildCount(UseItems, 1).ToString());
                eventParam.Add("guard_activation", CaclListChildCount(InvalidItems, 1).ToString());

                eventParam.Add("itemuse_bomb", CaclListChildCount(UseItems, 2).ToString());
                eventParam.Add("itemuse_fireslade", CaclListChildCount(UseItems, 3).ToString());


                eventParam.Add("itemdrop_guard", CaclListChildCount(DropItems, 1).ToString());
                eventParam.Add("itemdrop_bomb", CaclListChildCount(DropItems, 2).ToString());
                eventParam.Add("itemdrop_deformation", CaclListChildCount(DropItems, 4).ToString());
                eventParam.Add("itemdrop_sandglass", CaclListChildCount(DropItems, 5).ToString());
                eventParam.Add("itemdrop_coin", CaclListChildCount(DropItems, 6).ToString());

                eventParam.Add("itemropuse_guard", CaclListChildCount(DropUseItems, 1).ToString());
                eventParam.Add("itemropuse_bomb", CaclListChildCount(DropUseItems, 2).ToString());
                eventParam.Add("itemropuse_deformation", CaclListChildCount(DropUseItems, 4).ToString());
                eventParam.Add("itemropuse_sandglass", CaclListChildCount(DropUseItems, 5).ToString());
                eventParam.Add("itemropuse_coin", CaclListChildCount(DropUseItems, 6).ToString());

                eventParam.Add("entershop", EnterShopCount.ToString());

                GameEntry.Sdk.SendEvent("level_complete", eventParam);
            }

            private int CaclListChildCount(List<int> lists, int child)
            {
                int count = 0;
                foreach (var id in lists)
                {
                    if (id == child)
                        count++;
                }
                return count;
            }

            /// <summary>
            /// Example: total 200 with 50 remaining gives 75.
            /// </summary>
            public int GetRemainPrecent()
            {
                return (int)((LevelTotalPolyArea - LevelRemainPolyArea) / LevelTotalPolyArea * 100);
            }

            //计算星级
            private void caclCurrentStar()
            {
                // Recomputed after every cut and again after the time bonus, so stars follow the
                // latest SlashScore.
                LevelStar = LevelStaticData.calcStarCount(SlashScore);
            }

            /// <summary>
            /// The integer Range gives a multiplier of 290–309. A 30% cut with multiplier 300
            /// yields 9000, and its 1.7 tier adds 15300 to SlashScore and 6300 to SlashNumScore.
            /// </summary>
            private void caclPrecentScore(float precent)
            {
                precent = precent * 100;
                //基础分为切除百分比乘以290-310的随机值
                //触发条件为切除面积的一定比例
                //6%-15%的话，固定倍数 10%
                //15-25 ， 30%
                //25-50 ， 70%
                //50%以上， 100%

                int scoreValue = (int) (UnityEngine.Random.Range(290, 310) * precent);
                SlashAreaScore += scoreValue;
                // Slash has already raised SlashMaxPercent to this cut when it is the largest, so
                // the test holds for a new maximum or a tie.
                if (precent >= SlashMaxPercent * 100)
                {
                    SlashMaxPercentScore = scoreValue;
                }
                SlashBaseScore += scoreValue;

                float bounsf = 1;
                if (precent >= 6 && precent <= 15)
                {
                    bounsf = 1.1f;
                }else if (precent > 15 && precent <= 25)
                {
                    bounsf = 1.3f;
                }else if (precent > 25 && precent <= 50)
                {
                    bounsf = 1.7f;
                }else if (precent > 50)
                {
                    bounsf = 2f;
                }

                // The whole bonused value goes to SlashScore, while SlashNumScore keeps only the
                // part above the base.
                var bounsValue = (int) (bounsf * scoreValue);
                SlashNumScore += (int) ((bounsf - 1) * scoreValue);
                SlashScore += bounsValue;

            }

            /// <summary>
            /// Each call adds one Time.fixedDeltaTime while the controller is running, whatever
            /// deltaTime is passed.
            /// </summary>
            public void UpdateBattleTime(float deltaTime)
            {
                if (!controller.isRunning())
                {
                    return;
                }
                SlashBattleTime += Time.fixedDeltaTime;
            }

            /// <summary>
            /// Reads live counts from the controller set in init: item 1 needs darts or obstacle
            /// hits, items 2 and 4 need darts, item 3 needs obstacles, and any other id is always
            /// usable.
            /// </summary>
            public bool CanUseItem(int itemID)
            {
                switch (itemID)
                {
                    case 1:
                        {
                            return controller.GetGameInfo(GameInfoType.DartCount) != 0 || controller.GetGameInfo(GameInfoType.HitObstacleCount) != 0;
                        }
                    case 2:
                        {
                            return controller.GetGameInfo(GameInfoType.DartCount) != 0;
                        }
                    case 3:
                        {
                            return controller.GetGameInfo(GameInfoType.ObstacleCount) != 0;
                        }
                    case 4:
                        {
                            return controller.GetGameInfo(GameInfoType.DartCount) != 0;
                        }
                    default:
                        {
                            return true;
                        }
                }
            }

            /// <summary>
            /// These four lists only record item ids for the counts sent by LogEvent.
            /// </summary>
            public void UseItem(int itemId)
            {
                UseItems.Add(itemId);
            }

            public void AddDropItem(int itemId)
            {
                DropItems.Add(itemId);
            }

            public void AddInvalidItem(int itemId)
            {
                InvalidItems.Add(itemId);
            }

            public void UseDropItems(int itemId)
            {
                DropUseItems.Add(itemId);
            }
        }
    }
}
