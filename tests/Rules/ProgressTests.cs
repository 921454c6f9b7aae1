// Winning at the level's percent, stars, reliving, best results, phase unlocking and the saved
// progress, played on level 1 (4.4 x 6 rectangle, 30% to win, stars at 7500, 10500 and 13500).
using System.Collections.Generic;
using BralaVik;
using UnityEngine;
using Xunit;
using static BralaVik.Logic;

[Collection("Game")]
public class ProgressTests
{
    /// <summary>
    /// The swipe runs from x = -3 to x = 3, beyond the rectangle's edges at ±2.2, so it starts and
    /// ends outside the shape.
    /// </summary>
    static void Cut(Launcher game, float y)
    {
        Rig.Drag(game, new Vector2(-3, y), new Vector2(3, y));
    }

    /// <summary>Lets the battle clock pass the last time bonus (30 s).</summary>
    static void Dawdle(Launcher game)
    {
        // Runs single frames until the clock reaches 31 s, one second past the last bonus.
        while (Statistics.instance.SlashBattleTime < 31f)
        {
            game.Frame();
        }
    }

    /// <summary>
    /// In the 6-high rectangle, each step of 0.3 from the bottom edge at -3 removes 5%. The last
    /// step, from -1.5 to -1.17, removes 0.33 / 6 = 5.5%. That makes 30.5%, and the total stays at
    /// 25% until the last strip.
    /// </summary>
    static readonly float[] ThinStrips = { -2.7f, -2.4f, -2.1f, -1.8f, -1.5f, -1.17f };

    [Theory]
    // Two 16.7% cuts at once: area score 290..309 x 33.3 x 1.3 plus the 20% time bonus, 3 stars.
    [InlineData(false, 3)]
    // After 30 s, five 5% strips and a 5.5% one: 290..309 x 30.5 with no bonus, 1 star.
    [InlineData(true, 1)]
    public void TheLevelIsWonAtItsPercentWithStarsForTheScore(bool slow, int stars)
    {
        var game = Rig.Battle();
        // The fast play cuts at -2 and 2, each taking 1 / 6 = 16.7%, so 33.3% passes 30% only on
        // the second cut.
        float[] cuts = slow ? ThinStrips : new[] { -2f, 2f };
        if (slow)
        {
            Dawdle(game);
        }
        for (int i = 0; i < cuts.Length; i++)
        {
            // Checked before every cut, so the win must come from the last cut and not earlier.
            Assert.False(Statistics.instance.isWin);
            Cut(game, cuts[i]);
        }
        Assert.True(Statistics.instance.isWin);
        Assert.Equal(stars, Statistics.instance.LevelStar);
        // The level's stars are also counted in phase 1's total.
        Assert.Equal(stars, Level.GetPhaseStar(1));
        // Gives the win sequence time to reach Battle_End.
        game.Wait(1.5f);
        Assert.Equal(BattleState.Battle_End, Rig.State);
    }

    [Theory]
    [InlineData(false, 0, BattleState.Battle_End)]
    [InlineData(true, 0, BattleState.Battle_WaitRelive)]
    [InlineData(true, 1, BattleState.Battle_End)]
    public void ALostBattleOffersReliveOnceWhenCloseToThePercent(bool cutFirst, int relives, BattleState after)
    {
        // Revive_Ratio is 20: 16% cut of the 30% needed is close enough, 0% is not.
        var game = Rig.Battle();
        if (cutFirst)
        {
            // This cut takes 16.7% of the area before the losing swipe.
            Cut(game, -2);
        }
        // Setting ReliveCount directly stands for a relive already used: with 1, the loss ends the
        // battle.
        Statistics.instance.ReliveCount = relives;
        // A swipe along y = -0.7 is the losing hit, as in HazardTests.
        Cut(game, -0.7f);
        game.Wait(1.5f);
        Assert.Equal(after, Rig.State);
    }

    [Fact]
    public void ComparerLevelDataKeepsTheBestOfEach()
    {
        var old = new LevelData { id = 4, bestTime = 20, minSlashNum = 3, maxStars = 2, maxScore = 900, maxSlashPercent = 0.5f, dropdownCoinCount = 1 };
        var now = new LevelData { id = 4, bestTime = 12, minSlashNum = 5, maxStars = 1, maxScore = 1200, maxSlashPercent = 0.3f, dropdownCoinCount = 2 };
        LevelData best = Level.ComparerLevelData(old, now);
        // Each field keeps its best: the lower time 12, the fewer slashes 3, the more stars 2, the
        // higher score 1200 and the larger percent 0.5. The coin count 2 is both the newer and the
        // larger value.
        Assert.Equal(new object[] { 4, 12, 3, 2, 1200, 0.5f, 2 },
            new object[] { best.id, best.bestTime, best.minSlashNum, best.maxStars, best.maxScore, best.maxSlashPercent, best.dropdownCoinCount });
    }

    [Fact]
    public void ComparerLevelDataRefusesAnotherLevel()
    {
        // Results of different levels are not merged: the comparison gives null.
        Assert.Null(Level.ComparerLevelData(new LevelData { id = 1 }, new LevelData { id = 2 }));
    }

    [Fact]
    public void AWinSavesTheLevelAndUnlocksThePhaseItsStarsReach()
    {
        // Phase 2 needs 10 stars; 9 are saved and level 1, chosen from the level list, is won with 3.
        string folder = Rig.NewSaveFolder();
        // Writes save data into the folder before the game starts, so the battle begins from these
        // saved stars.
        Rig.PreSave(folder, Constant.SaveData.NewLevelPhase, new LevelPhaseSaveData { phaseData = new Dictionary<int, PhaseSaveData> { { 1, new PhaseSaveData { IsUnlock = true, Stars = 9 } } } });
        // Starting from the level list means closing the result returns there.
        var game = Rig.Battle(folder, fromLevelList: true);
        Assert.False(Level.IsUnlockPhase(2));
        Cut(game, -2);
        Cut(game, 2);
        game.Wait(3f);

        // Back in the level list, phase 2 shows its levels and phase 3 stays locked below.
        Assert.True(game.Click("Button_Close1"));
        game.Wait(2f);
        Assert.Equal(10, Launcher.Shown<LevelItem>().Length);
        Assert.Single(Launcher.Shown<PhaseLockUI>());

        // Restarting from the same folder reads everything back from disk, proving the win was
        // saved.
        Rig.Start(folder);
        Assert.True(Level.IsUnlockPhase(2));
        // The 9 saved stars plus the 3 just won make 12, reaching phase 2's 10.
        Assert.Equal(12, Level.GetAllLevelStars());
        Assert.Equal(1, Level.GetMaxId());
        LevelData saved = Level.GetLevelData(1);
        Assert.Equal(3, saved.maxStars);
        // Two slashes, the two cuts above, are the fewest used.
        Assert.Equal(2, saved.minSlashNum);
        Assert.True(saved.bestTime < 8);
    }

    [Fact]
    public void APhaseBoughtWithCoinsStaysUnlocked()
    {
        string folder = Rig.NewSaveFolder();
        Rig.Start(folder);
        Assert.True(Level.IsUnlockPhase(1));
        Assert.False(Level.IsUnlockPhase(3));
        // Buying phase 3 unlocks it directly, while phase 2 stays locked, as checked after the
        // restart.
        Level.MoneyUnlockPhase(3);
        Assert.True(Level.IsUnlockPhase(3));

        Rig.Start(folder);
        Assert.True(Level.IsUnlockPhase(3));
        Assert.False(Level.IsUnlockPhase(2));
    }

    [Fact]
    public void CoinsAreSavedAndANegativeTotalIsRefused()
    {
        string folder = Rig.NewSaveFolder();
        Rig.Start(folder);
        // A new save starts with 100 coins.
        Assert.Equal(100, Common.Gold);
        // The gold is 250 after restarting, not 350, so UpdateGold sets the total rather than
        // adding to it.
        Assert.True(Common.UpdateGold(250));
        // The refused total leaves the saved 250 unchanged.
        Assert.False(Common.UpdateGold(-1));

        Rig.Start(folder);
        Assert.Equal(250, Common.Gold);
    }

    [Fact]
    public void AWorseReplayKeepsTheSavedBestAndAddsNoStars()
    {
        string folder = Rig.NewSaveFolder();
        // The saved best beats the replay in stars, score, time and slash count.
        Rig.PreSave(folder, string.Format(Constant.SaveData.LevelData, 1), new LevelData { id = 1, maxStars = 3, maxScore = 20000, bestTime = 5, minSlashNum = 2 });
        Rig.PreSave(folder, Constant.SaveData.NewLevelPhase, new LevelPhaseSaveData { phaseData = new Dictionary<int, PhaseSaveData> { { 1, new PhaseSaveData { IsUnlock = true, Stars = 3 } } } });
        var game = Rig.Battle(folder);
        Dawdle(game);
        foreach (float y in ThinStrips)
        {
            Cut(game, y);
        }
        Assert.Equal(1, Statistics.instance.LevelStar);
        game.Wait(3f);

        Rig.Start(folder);
        // A 1-star replay of a 3-star level leaves the phase total at 3.
        Assert.Equal(3, Level.GetAllLevelStars());
        LevelData saved = Level.GetLevelData(1);
        Assert.Equal((3, 20000, 5, 2), (saved.maxStars, saved.maxScore, saved.bestTime, saved.minSlashNum));
    }
}
