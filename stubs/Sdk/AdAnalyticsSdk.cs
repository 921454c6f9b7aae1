// Stands in for the advert and analytics SDK that the game's SdkComponent hands on to: events and
// user properties are recorded; adverts are never ready and a shown advert ends unwatched. Only a
// test may set AdvertsSucceed, which makes adverts ready and watched to the end.
using System;
using System.Collections.Generic;

namespace AdAnalytics
{
    public static class AdAnalyticsSdk
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events =
            new List<KeyValuePair<string, Dictionary<string, string>>>();

        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        /// <summary>For tests only.</summary>
        public static bool AdvertsSucceed;

        public static void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
        }

        public static void SetUserProperty(string name, string value)
        {
            UserProperties[name] = value;
        }

        public static bool IsRewardVideoReady()
        {
            return AdvertsSucceed;
        }

        public static bool IsInterstitialReady()
        {
            return AdvertsSucceed;
        }

        /// <summary>Shows an advert; onEnd gets whether it was watched to the end.</summary>
        public static void ShowRewardVideo(Action<bool> onEnd)
        {
            onEnd(AdvertsSucceed);
        }

        public static void ShowInterstitial(Action<bool> onEnd)
        {
            onEnd(AdvertsSucceed);
        }
    }
}
