// The advert rules of Logic.Ad against the SDK stand-in (Param.txt: interstitials from level 3
// every 60 s; reward videos from level 2, when under 100 coins, 5 a day).
using System;
using AdAnalytics;
using BralaVik;
using Xunit;
using static BralaVik.Logic;

[Collection("Game")]
public class AdTests : IDisposable
{
    /// <summary>
    /// The key ends in the year followed by the two-digit month and day, so each day's video count
    /// is kept under its own key.
    /// </summary>
    static readonly string TodayKey = string.Format("__RewardVideoCount{0}{1:D2}{2:D2}", DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);

    /// <summary>Started with a cleared level, coins and today's video count saved as given.</summary>
    static void Start(int maxLevel, int gold, int videosToday)
    {
        string folder = Rig.NewSaveFolder();
        Rig.PreSave(folder, Constant.SaveData.ParamMaxLevelID, maxLevel);
        Rig.PreSave(folder, Constant.SaveData.Gold, gold);
        Rig.PreSave(folder, TodayKey, videosToday);
        Rig.Start(folder);
        // The current level is set to the cleared level so that per-level checks see it, and the
        // last interstitial time is pushed far back so that the 60 s interval has already passed.
        Statistics.instance.LevelData = new LevelData { id = maxLevel };
        Ad.instance.BeforePlayInterstitialTime = -1000;
    }

    public void Dispose()
    {
        // xUnit calls Dispose after each test, so the shared SDK flag goes back to no advert being
        // ready for the next test.
        AdAnalyticsSdk.AdvertsSucceed = false;
    }

    [Theory]
    [InlineData(null)]
    [InlineData("level")]
    [InlineData("interval")]
    public void AnInterstitialNeedsTheLevelAndTheInterval(string failing)
    {
        // Level 3 with the interval passed allows the restart interstitial, and level 2 is below
        // the level-3 start; in the interval case a next-level interstitial plays first, so the
        // restart check right after it falls inside the 60 s.
        Start(failing == "level" ? 2 : 3, 0, 0);
        AdAnalyticsSdk.AdvertsSucceed = true;
        if (failing == "interval")
        {
            Assert.True(Ad.instance.CheckNextLevelInterstitialAD());
        }
        Assert.Equal(failing == null, Ad.instance.CheckRestartInterstitialAD());
    }

    [Fact]
    public void NoAdvertIsOfferedWhileTheSdkHasNoneReady()
    {
        Start(5, 0, 0);
        // Even at level 5 with no coins and no videos watched, every check fails while the SDK
        // flag is false.
        Assert.False(Ad.instance.CheckRestartInterstitialAD());
        Assert.False(Ad.instance.CheckCoinLessRewardVideoAD());
        Assert.False(Ad.instance.CheckReliveRewardVideoAD());
        Assert.False(Ad.instance.CheckBuyItemCoinRewardVideoAD(500));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("level")]
    [InlineData("gold")]
    [InlineData("limit")]
    public void TheCoinVideoIsForPoorPlayersAndCountsItself(string failing)
    {
        // The passing case is level 2, 99 coins and 4 videos today, each one step inside its
        // limit; each failing case moves one value onto its limit: level 1, 100 coins or 5 videos.
        Start(failing == "level" ? 1 : 2, failing == "gold" ? 100 : 99, failing == "limit" ? 5 : 4);
        AdAnalyticsSdk.AdvertsSucceed = true;
        Assert.Equal(failing == null, Ad.instance.CheckCoinLessRewardVideoAD());
        // A passing check raises today's count from 4 to 5; a failing check leaves the saved value
        // as it was, so of the failing cases only the limit case reads 5.
        Assert.Equal(failing == null ? 5 : failing == "limit" ? 5 : 4, BralaVik.Utility.SaveData.instance.Load<int>(TodayKey));
    }

    [Fact]
    public void TheReliveVideoSharesTheDailyCountButLeavesItToTheCaller()
    {
        // The 500 coins do not block the relive video; the check passes twice at 4 videos because
        // it does not count itself, and once AddRewardPlayCount brings the count to 5, it fails.
        Start(2, 500, 4);
        AdAnalyticsSdk.AdvertsSucceed = true;
        Assert.True(Ad.instance.CheckReliveRewardVideoAD());
        Assert.True(Ad.instance.CheckReliveRewardVideoAD());
        Ad.instance.AddRewardPlayCount();
        Assert.False(Ad.instance.CheckReliveRewardVideoAD());
    }

    [Fact]
    public void TheItemVideoIsOfferedOnlyWhenCoinsAreShort()
    {
        Start(2, 80, 0);
        AdAnalyticsSdk.AdvertsSucceed = true;
        // The 80 coins cover an item cost of 80, so no video is offered; at 81 the player is one
        // coin short and the video is offered.
        Assert.False(Ad.instance.CheckBuyItemCoinRewardVideoAD(80));
        Assert.True(Ad.instance.CheckBuyItemCoinRewardVideoAD(81));
    }

    [Fact]
    public void AWatchedReliveVideoCountsTowardsTheDailyLimit()
    {
        // Lost on level 1 after a 16.7% cut, with level 2 cleared so the video is offered.
        string folder = Rig.NewSaveFolder();
        Rig.PreSave(folder, Constant.SaveData.ParamMaxLevelID, 2);
        var game = Rig.Battle(folder, true);
        AdAnalyticsSdk.AdvertsSucceed = true;
        Rig.Drag(game, new UnityEngine.Vector2(-3, -2), new UnityEngine.Vector2(3, -2));
        Rig.Drag(game, new UnityEngine.Vector2(-3, -0.7f), new UnityEngine.Vector2(3, -0.7f));
        // The 1.5 seconds after the losing cut let the relive offer open; watching the video then
        // both revives and adds one to today's count.
        game.Wait(1.5f);
        Assert.True(game.Click("Button_BuyVideo"));
        game.Wait(1f);
        Assert.Equal(1, Statistics.instance.ReliveCount);
        Assert.Equal(1, BralaVik.Utility.SaveData.instance.Load<int>(TodayKey));
    }
}
