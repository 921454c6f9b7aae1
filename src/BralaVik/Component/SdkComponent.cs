/*
 * Wraps the AdAnalyticsSdk calls for analytics events, user properties and ad display, and turns
 * the end of any ad into a game event. Both ad kinds share OnAdEnd. OnAdEnd fires AdEventArgs
 * through GameEntry.Event, carrying the ad type read from Logic.Ad.instance and whether the ad
 * succeeded.
 */
using System.Collections.Generic;
using AdAnalytics;
using UnityGameFramework.Runtime;

namespace BralaVik
{
    /// <summary>
    /// 广告与统计：转交 SDK，广告结束时发出 AdEventArgs（类型取自 Logic.Ad.instance.Type）。
    /// </summary>
    public class SdkComponent : GameFrameworkComponent
    {
        /// <summary>
        /// Parameters come as name, value pairs.
        /// </summary>
        public void SendEvent(string eventName, params object[] param)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Reads a pair only while a value follows its name, so a trailing odd argument is
            // dropped; ("lv", 3, "x") gives {lv: "3"}.
            for (int i = 0; i + 1 < param.Length; i += 2)
            {
                // Null values become empty strings, and a repeated name keeps its last value.
                dict[param[i].ToString()] = param[i + 1] == null ? string.Empty : param[i + 1].ToString();
            }

            SendEvent(eventName, dict);
        }

        public void SendEvent(string eventName, Dictionary<string, string> param)
        {
            AdAnalyticsSdk.LogEvent(eventName, param);
        }

        public void SetUserProperty(string name, string value)
        {
            AdAnalyticsSdk.SetUserProperty(name, value);
        }

        public bool IsRewardVideoReady()
        {
            return AdAnalyticsSdk.IsRewardVideoReady();
        }

        public bool IsInterstitialReady()
        {
            return AdAnalyticsSdk.IsInterstitialReady();
        }

        public void ShowRewardAD()
        {
            AdAnalyticsSdk.ShowRewardVideo(OnAdEnd);
        }

        public void ShowInterstitialAD()
        {
            AdAnalyticsSdk.ShowInterstitial(OnAdEnd);
        }

        private void OnAdEnd(bool isSuccess)
        {
            GameEntry.Event.Fire(this, new AdEventArgs(Logic.Ad.instance.Type, isSuccess));
        }
    }
}
