/*
 * Decides whether an interstitial or rewarded video may play now, and records which trigger
 * passed. A single instance reads its thresholds once from DRParam, and each Check method tests
 * its gates in a fixed order. Those gates are level progress from Logic.Common or Statistics,
 * player gold, SDK readiness, and either a time interval or a per-day play count kept in save
 * data. A check returns true only after every gate passes. It then stores its AD_Type in _type, so
 * Type reports the trigger of the most recent successful check. All rewarded-video checks read the
 * same daily counter, so plays from one trigger count against the caps of the others.
 */
using GameFramework;
using System;
using UnityEngine;

namespace BralaVik
{
    public static partial class Logic
    {
        /// <summary>
        /// 广告辅助器
        /// </summary>
        public class Ad
        {
            /// <summary>
            /// Each value is written to _type by a check that succeeds: Game_ReStart and
            /// Game_NextLevel by the interstitial checks, Game_LeaveShop by the coin-less check,
            /// and Game_BuyItem by both the relive and the buy-item checks.
            /// </summary>
            public enum AD_Type
            {
                Game_ReStart,
                Game_NextLevel,
                Game_LeaveShop,
                Game_BuyItem,
            }

            /// <summary>
            /// The static initializer runs the private constructor, so every parameter is read
            /// once; a DRParam value changed later is not seen by this instance.
            /// </summary>
            public static Ad instance = new Ad();
            /// <summary>
            /// The {0} slot takes RealDayTime(), so each local date gets its own counter key and a
            /// new day starts from no key, which reads as a count of 0.
            /// </summary>
            private string ToDaySaveConstString = "__RewardVideoCount{0}";

            /// <summary>
            /// 插屏广告等级限制
            /// </summary>
            private int Interstitial_Level;

            /// <summary>
            /// 插屏广告播放间隔
            /// </summary>
            private int Interstitial_Interval;

            /// <summary>
            /// 激励广告播放等级限制
            /// </summary>
            private int RewardVideo_Level;

            /// <summary>
            /// 激励广告播放金币限制
            /// </summary>
            private int RewardVideo_Coins;

            /// <summary>
            /// 激励广告播放获取金币
            /// </summary>
            private int RewardVideo_GetCoin;

            /// <summary>
            /// 道具激励广告一天播放次数
            /// </summary>
            private int ToolsVideo_ShowTime;

            /// <summary>
            /// 激励广告一天播放次数
            /// </summary>
            private int RewardVideo_ShowTime;

            /// <summary>
            /// 上一次播放插屏的时间
            /// </summary>
            public float BeforePlayInterstitialTime;

            /// <summary>
            /// 上一次播放激励广告的时间
            /// </summary>
            public float BeforePlayRewardVideoTime;

            /// <summary>
            /// Holds the SaveData singleton that stores the daily rewarded-video counters.
            /// </summary>
            private Utility.SaveData _SaveData;

            /// <summary>
            /// 广告媒体类型
            /// </summary>
            private AD_Type _type;

            /// <summary>
            /// Before any check succeeds, this reads the enum's default value, Game_ReStart.
            /// </summary>
            public AD_Type Type
            {
                private set { }
                get { return _type; }
            }

            /// <summary>
            /// 获取标准日期
            /// </summary>
            /// <returns></returns>
            private string RealDayTime()
            {
                // Builds the per-day key suffix with month and day padded to two digits, so each
                // date has its own counter, e.g. 2020-01-11 gives "20200111".
                var d = DateTime.Today;
                return string.Format("{0}{1:D2}{2:D2}", d.Year, d.Month, d.Day);
            }

            /// <summary>
            /// 游戏开始到现实经历的时间
            /// </summary>
            /// <returns></returns>
            private float RealGameTime()
            {
                // Unscaled seconds since the application started, so the interstitial interval
                // keeps counting even when the game's time scale is changed.
                return Time.realtimeSinceStartup;
            }

            /// <summary>
            /// Both timestamps start at 0, so the first interstitial can pass the interval gate
            /// only once Interstitial_Interval seconds have passed since startup; e.g. with an
            /// interval of 30, a check at 20 s fails.
            /// </summary>
            private Ad()
            {
                _SaveData = Utility.SaveData.instance;
                Log.Info("---------------------ToDay: {0}---------------------", RealDayTime());

                BeforePlayInterstitialTime = 0;
                BeforePlayRewardVideoTime = 0;

                RewardVideo_Coins = DRParam.GetIntParam("RewardVideo_Coins");
                RewardVideo_Level = DRParam.GetIntParam("RewardVideo_Level");
                Interstitial_Level = DRParam.GetIntParam("Interstitial_Level");
                RewardVideo_GetCoin = DRParam.GetIntParam("RewardVideo_GetCoin");
                Interstitial_Interval = DRParam.GetIntParam("Interstitial_Interval");
                ToolsVideo_ShowTime = DRParam.GetIntParam("ToolsVideo_ShowTime");
                RewardVideo_ShowTime = DRParam.GetIntParam("RewardVideo_ShowTime");
            }

            /// <summary>
            /// Checks run in this order: current level id, highest reached level id, SDK readiness,
            /// then elapsed time; any failure returns false without touching the timestamp.
            /// Statistics.instance.LevelData must already be set by Statistics.init, because its id
            /// is read first.
            /// </summary>
            public bool CheckRestartInterstitialAD()
            {
                if (Logic.Statistics.instance.LevelData.id < Interstitial_Level)
                {
                    Log.Info("---------------------[----][插屏广告]未达到等级条件: {0}/{1}---------------------", Logic.Statistics.instance.LevelData.id,
                        Interstitial_Level);
                    return false;
                }

                if (Logic.Common.MaxLevelId < Interstitial_Level)
                {
                    Log.Info("---------------------[----][插屏广告]未达到条件：{0}/{1}---------------------", Logic.Common.MaxLevelId, Interstitial_Level);
                    return false;
                }

                if (!GameEntry.Sdk.IsInterstitialReady())
                {
                    Log.Info("---------------------[----][插屏广告]未准备好---------------------");
                    return false;
                }

                // Example: with an interval of 45, a last play at 100 s and the time now at 130 s,
                // disTime is 30 and the check fails.
                var disTime = RealGameTime() - BeforePlayInterstitialTime;
                if (disTime < Interstitial_Interval)
                {
                    Log.Info("---------------------[----][插屏广告]倒计时未结束：{0}/{1}---------------------", disTime, Interstitial_Interval);
                    return false;
                }

                // The countdown restarts here, at check time, so a true result is the moment the
                // interstitial is taken as played.
                BeforePlayInterstitialTime = RealGameTime();
                _type = AD_Type.Game_ReStart;
                Log.Info("---------------------[----][插屏广告]---------------------");
                return true;
            }

            /// <summary>
            /// Uses the same gates and the same shared timestamp as the restart check, so restart
            /// and next-level interstitials share one interval; only the recorded type differs.
            /// </summary>
            public bool CheckNextLevelInterstitialAD()
            {
                var r = CheckRestartInterstitialAD();
                if (r)
                {
                    _type = AD_Type.Game_NextLevel;
                }

                return r;
            }

            /// <summary>
            /// Passes when the highest level reaches RewardVideo_Level, gold is below
            /// RewardVideo_Coins, the SDK has a video ready and today's count is under
            /// RewardVideo_ShowTime. Unlike the relive and buy-item checks, it raises the daily
            /// counter itself on success.
            /// </summary>
            public bool CheckCoinLessRewardVideoAD()
            {
                if (Logic.Common.MaxLevelId < RewardVideo_Level)
                {
                    Log.Info("---------------------[离开商店][激励广告]未达到等级条件: {0}/{1}---------------------", Logic.Common.MaxLevelId,
                        RewardVideo_Level);
                    return false;
                }

                if (Logic.Common.Gold >= RewardVideo_Coins)
                {
                    Log.Info("---------------------[离开商店][激励广告]玩家金币大于限制金币: {0}/{1}---------------------", Logic.Common.Gold,
                        RewardVideo_Coins);
                    return false;
                }

                if (!GameEntry.Sdk.IsRewardVideoReady())
                {
                    Log.Info("---------------------[离开商店][激励广告]未准备好---------------------");
                    return false;
                }

                // A missing key for today leaves count at 0, so counters from earlier dates are
                // never read again.
                int count = 0;
                var today = RealDayTime();
                var key = string.Format(ToDaySaveConstString, RealDayTime());
                if (_SaveData.KeyExists(key))
                {
                    count = _SaveData.Load<int>(key);
                    Log.Info("---------------------[离开商店][激励广告]今日：{0}，播放次数：{1}---------------------", today, count);
                }

                // Example: with a cap of 5, a stored count of 5 fails, while a count of 4 saves 5
                // and returns true.
                if (count >= RewardVideo_ShowTime)
                {
                    Log.Info("---------------------[离开商店][激励广告]今日：{0}，播放次数到顶：{1}/{2}---------------------", today, count,
                        RewardVideo_ShowTime);
                    return false;
                }

                _SaveData.Save<int>(key, count + 1);
                _type = AD_Type.Game_LeaveShop;
                Log.Info("---------------------[离开商店][激励广告]播放成功---------------------");
                return true;
            }

            /// <summary>
            /// Only returns the configured coin amount; no gold is added here.
            /// </summary>
            public int PlayRewardVideoADGetCoin()
            {
                return RewardVideo_GetCoin;
            }

            /// <summary>
            /// Passes on highest level and SDK readiness alone, with no gold gate. The shared daily
            /// count is compared against ToolsVideo_ShowTime and is not raised here;
            /// AddRewardPlayCount raises it.
            /// </summary>
            public bool CheckReliveRewardVideoAD()
            {
                if (Logic.Common.MaxLevelId < RewardVideo_Level)
                {
                    Log.Info("---------------------[购买复活][激励广告]未达到等级条件: {0}/{1}---------------------", Logic.Common.MaxLevelId,
                        RewardVideo_Level);
                    return false;
                }

                if (!GameEntry.Sdk.IsRewardVideoReady())
                {
                    Log.Info("---------------------[购买复活][激励广告]未准备好---------------------");
                    return false;
                }

                int count = 0;
                var today = RealDayTime();
                var key = string.Format(ToDaySaveConstString, today);
                if (_SaveData.KeyExists(key))
                {
                    count = _SaveData.Load<int>(key);
                    Log.Info("---------------------[购买复活][激励广告]今日：{0}，播放次数：{1}---------------------", today, count);
                }

                if (count >= ToolsVideo_ShowTime)
                {
                    Log.Info("---------------------[购买复活][激励广告]今日：{0}，播放到顶：{1}/{2}---------------------", today, count,
                        RewardVideo_ShowTime);
                    return false;
                }

                _type = AD_Type.Game_BuyItem;
                Log.Info("---------------------[购买复活][激励广告]播放成功---------------------");
                return true;
            }

            /// <summary>
            /// The gold gate passes only when the player cannot afford the item: needCoin 200 with
            /// 150 gold passes, while 200 gold returns false.
            /// </summary>
            public bool CheckBuyItemCoinRewardVideoAD(int needCoin)
            {
                if (Logic.Common.MaxLevelId < RewardVideo_Level)
                {
                    Log.Info("---------------------[购买道具][激励广告]未达到等级条件: {0}/{1}---------------------", Logic.Common.MaxLevelId,
                        RewardVideo_Level);
                    return false;
                }

                if (needCoin <= Logic.Common.Gold)
                {
                    Log.Info("---------------------[购买道具][激励广告]玩家金币大于限制金币: {0}/{1}---------------------", Logic.Common.Gold, needCoin);
                    return false;
                }

                if (!GameEntry.Sdk.IsRewardVideoReady())
                {
                    Log.Info("---------------------[购买道具][激励广告]未准备好---------------------");
                    return false;
                }

                int count = 0;
                var today = RealDayTime();
                var key = string.Format(ToDaySaveConstString, RealDayTime());
                if (_SaveData.KeyExists(key))
                {
                    count = _SaveData.Load<int>(key);
                    Log.Info("---------------------[购买道具][激励广告]今日：{0}，播放次数：{1}---------------------", today, count);
                }

                // The daily cap for this trigger is ToolsVideo_ShowTime, checked against the same
                // counter that all rewarded videos raise.
                if (count >= ToolsVideo_ShowTime)
                {
                    Log.Info("---------------------[购买道具][激励广告]今日：{0}，播放到顶：{1}/{2}---------------------", today, count,
                        RewardVideo_ShowTime);
                    return false;
                }

                _type = AD_Type.Game_BuyItem;
                Log.Info("---------------------[购买道具][激励广告]播放成功---------------------");
                return true;
            }

            /// <summary>
            /// Read-modify-write of today's shared counter, starting from 0 when today has no key
            /// yet.
            /// </summary>
            public void AddRewardPlayCount()
            {
                int count = 0;
                var key = string.Format(ToDaySaveConstString, RealDayTime());
                if (_SaveData.KeyExists(key))
                {
                    count = _SaveData.Load<int>(key);
                }

                _SaveData.Save<int>(key, count + 1);
            }
        }
    }
}
