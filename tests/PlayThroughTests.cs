// Play-through tests, each started and driven as stubs/Player does it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using BralaVik;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which these tests need because they share
/// static game state such as Contexts.sharedInstance and Application.persistentDataPath.
/// </summary>
[Collection("Game")]
public class PlayThroughTests
{
    /// <summary>
    /// A null folder gives a fresh save folder, so the run starts as a first launch; the closing
    /// one-second Wait gives start-up time before the caller looks at the screen.
    /// </summary>
    private static Launcher Launch(string folder = null)
    {
        var launcher = new Launcher(folder ?? NewFolder());
        // A new run starts with no battle entities and no level record in memory.
        Contexts.sharedInstance.Reset();
        Logic.Common.UpdateLevelData(null);
        launcher.Wait(1f);
        return launcher;
    }

    private static string NewFolder()
    {
        // The Guid in N format is 32 hex digits without hyphens, so each call names a new folder;
        // the folder is not created here, which is why ProgressIsRestoredOnTheNextRun creates one
        // before copying into it.
        return Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>A save folder where level 1's tutorial is already done.</summary>
    private static string TutorialDone()
    {
        string folder = NewFolder();
        // Seeding tutorial_1 before launch keeps the tutorial off so that free cuts count; in a
        // fresh folder only the two scripted swipes count, as
        // TutorialShowsItsStepsCountsOnlyTheScriptedCutsAndIsSavedAsDone shows.
        Rig.PreSave(folder, "tutorial_1", true);
        return folder;
    }

    private static string[] Forms()
    {
        // Asset paths are cut to bare names, so a path ending in U_ReadyUI.prefab becomes
        // U_ReadyUI; the order is kept, and tests that compare whole arrays depend on it.
        return Launcher.Shown<UIForm>().Select(f => Path.GetFileNameWithoutExtension(f.UIFormAssetName)).ToArray();
    }

    private static bool Open(string form)
    {
        return Forms().Contains(form);
    }

    private static string TextIn(string form, string name)
    {
        // Last picks the newest of several shown forms with the same name, and
        // GetComponentsInChildren(false) skips inactive objects, so a hidden Text is never read;
        // if no Text matches, First throws and the test fails at this call.
        UIForm shown = Launcher.Shown<UIForm>().Last(f => Path.GetFileNameWithoutExtension(f.UIFormAssetName) == form);
        return shown.GetComponentsInChildren<Text>(false).First(t => t.gameObject.name == name).text;
    }

    private static string[] Shown(string name)
    {
        // Unlike TextIn, this looks across all shown Texts and gives one entry per match, as with
        // the two starText values 15/15 and 0/9 for two open phases.
        return Launcher.Shown<Text>().Where(t => t.gameObject.name == name).Select(t => t.text).ToArray();
    }

    private static bool ButtonShown(string name)
    {
        return Launcher.Shown<Button>().Any(b => b.gameObject.name == name);
    }

    private static JsonElement Saved(string key)
    {
        // The file is read from disk on each call, so assertions see what the game has written out
        // rather than what it holds in memory; GetProperty throws when the key is absent, and keys
        // such as Level.Data_1 are top-level names that contain dots.
        string file = Path.Combine(Application.persistentDataPath, "SaveData.json");
        return JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty(key);
    }

    /// <summary>
    /// Battle_None is returned when there is no state info at all, as on the start screen before
    /// any battle is set up.
    /// </summary>
    private static BattleState State => Contexts.sharedInstance.gameInfo.hasStateInfo ? Contexts.sharedInstance.gameInfo.stateInfo.State : BattleState.Battle_None;

    /// <summary>
    /// A ratio of remaining to total shape area, so 1 means nothing has been cut.
    /// </summary>
    private static float AreaLeft => Logic.Statistics.instance.LevelRemainPolyArea / Logic.Statistics.instance.LevelTotalPolyArea;

    private static void Until(Launcher launcher, Func<bool> done, float seconds = 10f)
    {
        // done is checked before each frame, so a condition that is already true costs no frame;
        // time is counted in FrameStep steps rather than wall-clock time, so the 10 s default is
        // about 10 / FrameStep frames.
        for (float t = 0; t < seconds && !done(); t += Launcher.FrameStep)
        {
            launcher.Frame();
        }
        // The final check names the shown forms and the battle state, so a timeout reports where
        // the game got stuck.
        Assert.True(done(), "still on " + string.Join(", ", Forms()) + " in " + State);
    }

    private static void UntilRunning(Launcher launcher)
    {
        // The running state alone is not enough: the ready and loading pop-ups must also be gone
        // and the battle UI up before callers send input.
        Until(launcher, () => State == BattleState.Battle_Running && Open("U_BattleUI") && !Open("U_ReadyUI") && !Open("U_LoadUI"));
    }

    /// <summary>Starts on the folder and plays the next level from the start screen.</summary>
    private static Launcher Battle(string folder)
    {
        var launcher = Launch(folder);
        // Click's result is asserted so that a missing button fails here rather than as a later
        // timeout.
        Assert.True(launcher.Click("BattleButton"));
        UntilRunning(launcher);
        return launcher;
    }

    /// <summary>A swipe between two world points.</summary>
    private static void Cut(Launcher launcher, float x1, float y1, float x2, float y2)
    {
        // The points are world coordinates; the main camera maps them to screen pixels, so ends
        // such as ±3 reach past the edges of the square, which spans -2.2 to 2.2.
        Vector3 a = Camera.main.WorldToScreenPoint(new Vector3(x1, y1, 0));
        Vector3 b = Camera.main.WorldToScreenPoint(new Vector3(x2, y2, 0));
        launcher.Swipe(a.x, a.y, b.x, b.y);
    }

    /// <summary>Level 1's two scripted cuts (bottom and top strips) up to the result screen; gives
    /// the forms in the order they first showed.</summary>
    private static List<string> WinLevel1(Launcher launcher)
    {
        var seen = new List<string>();
        // These raw screen points are the tutorial's two scripted swipes, the same ones the
        // tutorial test uses, so the win works whether the tutorial is on or off.
        launcher.Swipe(40, 314.9f, 680, 436.5f);
        launcher.Wait(0.5f);
        launcher.Swipe(40, 960, 680, 832);
        Until(launcher, () =>
        {
            // Forms are gathered every frame because U_WinUI can show and close before U_EndUI
            // opens; Except adds only new names, so the list keeps the order in which forms were
            // first seen.
            seen.AddRange(Forms().Except(seen));
            return Open("U_EndUI");
        });
        return seen;
    }

    [Fact]
    public void LaunchPreloadsEverythingAndOpensTheStartScreenWithMusic()
    {
        Launch();

        Assert.Equal(new[] { "U_StartUI" }, Forms());
        // At least six level rows and level 1's XML show that the tables and level files load
        // during start-up, and a fresh save's gold equals the Coin parameter.
        Assert.True(BralaVik.GameEntry.DataTable.GetDataTable<DRLevels>().GetAllDataRows().Length >= 6);
        Assert.NotNull(Logic.Common.GetLevelXmlData(1));
        Assert.Equal(DRParam.GetIntParam("Coin"), Logic.Common.Gold);
        Assert.Contains(BralaVik.GameEntry.Sound.PlayingSounds, s => s.SoundAssetName.Contains("Music_ChooseLevel"));
    }

    [Fact]
    public void BattleButtonLoadsTheNextLevelAndStartsItAfterTheReadyPopUp()
    {
        var launcher = Launch();
        var seen = new HashSet<string>();
        BattleState stateUnderReady = BattleState.Battle_None;
        string readyGroup = null;

        Assert.True(launcher.Click("BattleButton"));
        // At most 300 frames are stepped so that every form on the way is recorded; the pop-up's
        // state and group are caught once, with Battle_None meaning not seen yet.
        for (int i = 0; i < 300 && State != BattleState.Battle_Running; i++)
        {
            seen.UnionWith(Forms());
            if (Open("U_ReadyUI") && stateUnderReady == BattleState.Battle_None)
            {
                stateUnderReady = State;
                readyGroup = Launcher.Shown<UIForm>().Single(f => f.UIFormAssetName.EndsWith("U_ReadyUI.prefab")).UIGroup.Name;
            }
            launcher.Frame();
        }
        UntilRunning(launcher);

        Assert.Contains("U_LoadUI", seen);
        Assert.Contains("U_ReadyUI", seen);
        // The ready pop-up appears while the battle is still in Battle_Init and sits in the pop
        // group, and level 1 starts with two darts.
        Assert.Equal(BattleState.Battle_Init, stateUnderReady);
        Assert.Equal("pop", readyGroup);
        Assert.Equal(new[] { "U_BattleUI" }, Forms());
        Assert.Equal("1", TextIn("U_BattleUI", "levelText"));
        Assert.Equal(2, Contexts.sharedInstance.game.GetEntities(GameMatcher.DartInfo).Length);
        Assert.Contains(BralaVik.GameEntry.Sound.PlayingSounds, s => s.SoundAssetName.Contains("Music_GamePlay"));
    }

    [Fact]
    public void LevelSelectionShowsPhasesAndLevelsChoosesALevelAndGoesBack()
    {
        var launcher = Launch();
        Assert.True(launcher.Click("ChooseButton"));
        launcher.Wait(1f);

        // A fresh save shows one open phase at 0 of its 15 stars, two locked phases, and only
        // level 01.
        Assert.Equal(new[] { "U_CheckpointUI", "U_TitleStartBartUI" }, Forms());
        Assert.Equal(new[] { "Stage 1" }, Shown("phaseText"));
        Assert.Equal(new[] { "0/15" }, Shown("starText"));
        Assert.Equal(2, Launcher.Shown<PhaseLockUI>().Length);
        Assert.Equal(new[] { "01" }, Shown("Text_Level"));

        Assert.True(launcher.Click("Button_Close"));
        Until(launcher, () => Forms().SequenceEqual(new[] { "U_StartUI" }));

        Assert.True(launcher.Click("ChooseButton"));
        launcher.Wait(1f);
        Assert.True(launcher.Click("LevelItem1", 1));
        UntilRunning(launcher);
        Assert.Equal(new[] { "U_BattleUI" }, Forms());
        Assert.Equal("1", TextIn("U_BattleUI", "levelText"));
    }

    [Fact]
    public void FullStarPhaseGivesItsRewardAndALockedPhaseIsUnlockedByBuying()
    {
        string folder = NewFolder();
        // Phase 1 is complete with 15 stars and phase 3 is open with none; phase 2 is absent from
        // the save and stays locked until it is bought below.
        Rig.PreSave(folder, Constant.SaveData.NewLevelPhase, new LevelPhaseSaveData
        {
            phaseData = new Dictionary<int, PhaseSaveData>
            {
                { 1, new PhaseSaveData { IsUnlock = true, Stars = 15 } },
                { 3, new PhaseSaveData { IsUnlock = true } },
            },
        });
        var launcher = Launch(folder);
        Assert.True(launcher.Click("ChooseButton"));
        launcher.Wait(1f);
        // These are the star counts of the two open phases; 0/9 is phase 3's three levels at three
        // stars each, which matches the 5, 5, 3 level counts at the end.
        Assert.Equal(new[] { "15/15", "0/9" }, Shown("starText"));

        // Phase 3 is short of stars: its chest only shows what it holds (two bombs).
        Assert.True(launcher.Click("RewardBtn", 2));
        launcher.Wait(0.5f);
        Assert.Equal("2", TextIn("U_ReviewRewadUI", "mNumText"));
        Assert.True(launcher.Click("mCloseButton"));
        Assert.False(Open("U_ReviewRewadUI"));

        // Phase 1 has all its stars: its chest pays 100 coins once.
        Assert.True(launcher.Click("RewardBtn", 1));
        Assert.True(Open("U_OpenRewardUI"));
        // A fresh save holds 100 coins, so the 100-coin reward makes 200, and this is already
        // written to the save file before the pop-up is closed.
        Assert.Equal(200, Logic.Common.Gold);
        Assert.Equal(200, Saved(Constant.SaveData.Gold).GetInt32());
        Assert.True(Saved(Constant.SaveData.NewLevelPhase).GetProperty("phaseData").GetProperty("1").GetProperty("IsReward").GetBoolean());
        Assert.True(launcher.Click("Button_OpenReward"));
        Until(launcher, () => !Open("U_OpenRewardUI"));
        Assert.Equal("200", TextIn("U_TitleStartBartUI", "Text_GoldNum"));
        // Once paid, phase 1's chest button is gone and only phase 3's remains.
        Assert.Equal(1, Launcher.Shown<Button>().Count(b => b.gameObject.name == "RewardBtn"));

        // Phase 2 needs 10 more stars; buying it opens it and shows its five levels.
        Assert.True(launcher.Click("mBuyButton"));
        launcher.Wait(0.5f);
        Assert.Empty(Launcher.Shown<PhaseLockUI>());
        Assert.True(Saved(Constant.SaveData.NewLevelPhase).GetProperty("phaseData").GetProperty("2").GetProperty("IsUnlock").GetBoolean());
        Assert.Equal(new[] { "Stage 1", "Stage 2", "Stage 3" }, Shown("phaseText"));
        Assert.Equal(new[] { 5, 5, 3 }, Launcher.Shown<LevelItemGroup>().Select(g => g.GetComponentsInChildren<LevelItem>(false).Length));
    }

    [Fact]
    public void BattleDartsMoveAndBounceInsideTheShapeAndASwipeCutsAStrip()
    {
        string folder = NewFolder();
        // A saved maximum level of 1 makes BattleButton start level 2, which has a single dart.
        Rig.PreSave(folder, Constant.SaveData.ParamMaxLevelID, 1);
        var launcher = Battle(folder);
        Assert.Equal("2", TextIn("U_BattleUI", "levelText"));
        GameEntity dart = Contexts.sharedInstance.game.GetEntities(GameMatcher.DartInfo).Single();
        Vector2 last = dart.position.Position;
        float path = 0;

        // Travelling further than the 4.4 wide square is across, the dart must bounce to stay inside.
        for (int i = 0; i < 150; i++)
        {
            launcher.Frame();
            path += Vector2.Distance(last, dart.position.Position);
            last = dart.position.Position;
            // On every frame the dart must stay within the square's half-width of 2.2 on both
            // axes.
            Assert.True(Mathf.Abs(last.x) <= 2.2f && Mathf.Abs(last.y) <= 2.2f);
        }
        Assert.True(path > 4.4f, "the dart moved " + path);

        // A vertical cut 1.4 from the centre, on the side away from the dart.
        float side = dart.position.Position.x > 0 ? -1.4f : 1.4f;
        // The cut runs from -3 to 3, past both edges, on the side chosen from where the dart is at
        // this moment.
        Cut(launcher, side, -3f, side, 3f);
        launcher.Wait(2f);

        Assert.Equal(BattleState.Battle_Running, State);
        // The strip from 1.4 to 2.2 is 0.8 of the 4.4 width, which leaves 1 - 0.8 / 4.4 ≈ 0.818 of
        // the area; the HP bar is expected to fall below 85% of its full width.
        Assert.InRange(AreaLeft, 0.80f, 0.84f);
        Assert.Equal(1, Logic.Statistics.instance.SlashCount);
        Assert.True(BattleUIForm.HpBar.rectTransform.rect.width < BattleUIForm.hpMaxWidth * 0.85f);
        Assert.Equal(Logic.Statistics.instance.SlashScore.ToString(), TextIn("U_BattleUI", "scoreText"));
        Assert.True(Logic.Statistics.instance.SlashScore > 0);
    }

    [Fact]
    public void WinShowsTheWinThenTheResultSavesItAndNextPlaysLevel2()
    {
        var launcher = Battle(TutorialDone());
        var seen = WinLevel1(launcher);

        // IndexOf gives -1 for a form never seen, so the first check also proves that U_WinUI
        // showed at all, and that it came before the result screen.
        Assert.True(seen.IndexOf("U_WinUI") >= 0 && seen.IndexOf("U_WinUI") < seen.IndexOf("U_EndUI"));
        // All three star images, Image_1Star1 to Image_1Star3, are shown for a level 1 won with
        // both scripted cuts.
        Assert.Equal(3, Enumerable.Range(1, 3).Count(i => Launcher.Shown<Transform>().Any(t => t.name == "Image_1Star" + i)));
        Assert.Equal("60", TextIn("U_EndUI", "Text_GoldNum"));
        // The level pays 60 coins on top of a fresh save's 100, giving 160 both in memory and on
        // disk.
        Assert.Equal(160, Logic.Common.Gold);
        Assert.Equal(160, Saved(Constant.SaveData.Gold).GetInt32());
        Assert.Equal(3, Saved("Level.Data_1").GetProperty("maxStars").GetInt32());
        Assert.Equal(1, Saved(Constant.SaveData.ParamMaxLevelID).GetInt32());
        Assert.Equal(3, Saved(Constant.SaveData.NewLevelPhase).GetProperty("phaseData").GetProperty("1").GetProperty("Stars").GetInt32());

        launcher.Wait(4f);
        Assert.True(launcher.Click("Button_Next"));
        Assert.True(launcher.Click("Button_Close1"));
        UntilRunning(launcher);
        launcher.Wait(1f);
        Assert.Equal(new[] { "U_BattleUI" }, Forms());
        Assert.Equal("2", TextIn("U_BattleUI", "levelText"));
    }

    [Fact]
    public void LoseOffersReliveForCoinsWithACountdownAndASecondLossEndsInTheResult()
    {
        var launcher = Battle(TutorialDone());
        // The first scripted swipe followed by a full-width cut at y = 0.7 loses level 1 and
        // brings up the relive offer instead of the result.
        launcher.Swipe(40, 314.9f, 680, 436.5f);
        launcher.Wait(0.5f);
        Cut(launcher, -3f, 0.7f, 3f, 0.7f);
        Until(launcher, () => Open("U_LifeItemsUI"));

        Assert.Equal(BattleState.Battle_WaitRelive, State);
        Assert.True(ButtonShown("Button_BuyGold"));
        Assert.False(ButtonShown("Button_BuyVideo"));
        launcher.Wait(2f);
        Assert.InRange(int.Parse(TextIn("U_LifeItemsUI", "Text_Time")), 1, 4);

        Assert.True(launcher.Click("Button_BuyGold"));
        UntilRunning(launcher);
        Assert.False(Open("U_LifeItemsUI"));
        // Reliving costs 50 of the 100 starting coins, which leaves 50, and the save holds that
        // value.
        Assert.Equal(50, Logic.Common.Gold);
        Assert.Equal(50, Saved(Constant.SaveData.Gold).GetInt32());

        // A second losing cut at y = -0.7 ends the battle outright: there is no relive offer, and
        // the result screen offers restart and level choice but no next level.
        Cut(launcher, -3f, -0.7f, 3f, -0.7f);
        Until(launcher, () => Open("U_EndUI"));
        Assert.Equal(BattleState.Battle_End, State);
        Assert.False(Open("U_LifeItemsUI"));
        Assert.True(ButtonShown("Button_Restart2") && ButtonShown("Button_Level"));
        Assert.False(ButtonShown("Button_Next"));
    }

    [Fact]
    public void PauseStopsTheBattleContinueResumesItAndChooseLevelQuitsToLevelSelection()
    {
        var launcher = Battle(TutorialDone());

        Assert.True(launcher.Click("Button_Pause"));
        Assert.Equal(BattleState.Battle_Pause, State);
        // Pausing stops game time with timeScale 0, and a swipe made while paused leaves the shape
        // uncut.
        Assert.Equal(0f, Time.timeScale);
        launcher.Swipe(40, 314.9f, 680, 436.5f);
        Assert.Equal(1f, AreaLeft);

        Assert.True(launcher.Click("Button_Continue"));
        Assert.Equal(BattleState.Battle_Running, State);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ButtonShown("Button_Continue"));

        Assert.True(launcher.Click("Button_Pause"));
        // Quitting from the pause menu removes the GameController and still puts timeScale back to
        // 1, even though the battle was paused.
        Assert.True(launcher.Click("Button_ChooseLevel"));
        Until(launcher, () => Forms().SequenceEqual(new[] { "U_CheckpointUI", "U_TitleStartBartUI" }));
        Assert.Empty(Launcher.Shown<GameController>());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ItemBarBuysAShieldWithCoinsUsesItAndTheShieldTakesADartHit()
    {
        var launcher = Battle(TutorialDone());
        // With no shield owned, the count text is empty rather than 0, and the fourth item button
        // starts disabled.
        Assert.Equal("", TextIn("U_BattleUI", "Num_Text"));
        Assert.False(Launcher.Shown<Button>().Single(b => b.gameObject.name == "Button_Prop4").interactable);

        Assert.True(launcher.Click("Button_Prop1"));
        Until(launcher, () => Open("U_BuyItemsUI"));
        Assert.True(launcher.Click("Button_BuyGold"));
        Assert.False(Open("U_BuyItemsUI"));
        // The shield costs the whole 100 starting coins; the bought count is saved as Item.num_1
        // and shown on the item bar.
        Assert.Equal(0, Logic.Common.Gold);
        Assert.Equal(1, Saved("Item.num_1").GetInt32());
        Assert.Equal("1", TextIn("U_BattleUI", "Num_Text"));

        // A second click uses the shield: the saved count drops to 0 and one shield becomes active
        // in gameInfo.
        Assert.True(launcher.Click("Button_Prop1"));
        launcher.Wait(0.5f);
        Assert.Equal(0, Saved("Item.num_1").GetInt32());
        Assert.Equal(1, Contexts.sharedInstance.gameInfo.itemShield.Count);

        // A full-width cut at y = 0.7, like the losing cut in the loss test, is taken by the
        // shield here: the battle keeps running and the shield is spent.
        Cut(launcher, -3f, 0.7f, 3f, 0.7f);
        launcher.Wait(1f);
        Assert.Equal(BattleState.Battle_Running, State);
        Assert.Equal(0, Contexts.sharedInstance.gameInfo.itemShield.Count);
    }

    [Fact]
    public void TutorialShowsItsStepsCountsOnlyTheScriptedCutsAndIsSavedAsDone()
    {
        // A fresh folder has no tutorial_1 flag, so level 1 runs with the tutorial's red line and
        // hand guides.
        var launcher = Battle(NewFolder());
        Assert.Single(Launcher.Shown<TutorialRedLineView>());
        Assert.Single(Launcher.Shown<TutorialHandView>());

        // A cut that is fine outside the tutorial (no dart near x = 1.6) does not count.
        Cut(launcher, 1.6f, -4f, 1.6f, 4f);
        launcher.Wait(0.5f);
        Assert.Equal(1f, AreaLeft);

        launcher.Swipe(40, 314.9f, 680, 436.5f);
        launcher.Wait(0.5f);
        // The first scripted swipe does count and leaves 0.8 to 0.86 of the area, but the hand
        // stays and tutorial_1 is not yet written, so a tutorial left part-way is not saved as
        // done.
        Assert.InRange(AreaLeft, 0.8f, 0.86f);
        Assert.Single(Launcher.Shown<TutorialHandView>());
        Assert.DoesNotContain("tutorial_1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveData.json")));

        launcher.Swipe(40, 960, 680, 832);
        Until(launcher, () => Open("U_WinUI") || Open("U_EndUI"));
        Assert.Empty(Launcher.Shown<TutorialHandView>());
        Assert.Empty(Launcher.Shown<TutorialRedLineView>());
        Assert.True(Saved("tutorial_1").GetBoolean());
    }

    [Fact]
    public void SettingsMuteSoundAndMusicGroupsAndSaveTheChosenLanguage()
    {
        var launcher = Launch();
        Assert.True(launcher.Click("SettingButton"));
        launcher.Wait(0.5f);
        Assert.True(Open("U_SettingUI"));

        Assert.True(launcher.Click("Button_Sound"));
        Assert.True(launcher.Click("Button_Music"));
        // The option index is looked up by its text, so the test does not depend on the order of
        // languages in the dropdown.
        int chinese = Launcher.Shown<Dropdown>().Single().options.FindIndex(o => o.text == "Chinese");
        Assert.True(launcher.Choose("LanguangeDropdown", chinese));
        Assert.True(launcher.Click("Button_close"));
        Until(launcher, () => Forms().SequenceEqual(new[] { "U_StartUI" }));

        Assert.Equal("Chinese", LocalizationManager.CurrentLanguage);
        Assert.Equal("Chinese", Saved("Setting.Language").GetString());
        Assert.True(launcher.Click("SettingButton"));
        launcher.Wait(0.5f);
        // Reopening the settings screen shows its title in the chosen language.
        Assert.Equal("设置", TextIn("U_SettingUI", "Title"));
        Assert.Equal(0, Saved("Setting.SoundMuted").GetInt32());
        Assert.Equal(0, Saved("Setting.MusicMuted").GetInt32());
        Assert.True(BralaVik.GameEntry.Sound.GetSoundGroup("UISound").Mute, "sound turned off but the UISound group is not muted");
        Assert.True(BralaVik.GameEntry.Sound.GetSoundGroup("Music").Mute, "music turned off but the Music group is not muted");
    }

    [Fact]
    public void ShopButtonShowsTheShopNotOpenTipWhichHidesItself()
    {
        var launcher = Launch();
        Assert.True(launcher.Click("ShoppingButton"));

        Assert.Equal(new[] { "U_StartUI", "U_TipMessageUI" }, Forms());
        Assert.Equal("The shop is not open yet", TextIn("U_TipMessageUI", "mTipText"));
        // The tip closes on its own within three seconds of frames, with no click.
        Until(launcher, () => Forms().SequenceEqual(new[] { "U_StartUI" }), 3f);
    }

    [Fact]
    public void ProgressIsRestoredOnTheNextRun()
    {
        var launcher = Launch();
        // The first run's save folder is kept so that its SaveData.json can be copied for the
        // second run.
        string first = Application.persistentDataPath;
        Assert.True(launcher.Click("SettingButton"));
        Assert.True(launcher.Click("Button_Music"));
        Assert.True(launcher.Click("Button_close"));
        launcher.Wait(1f);
        Assert.True(launcher.Click("BattleButton"));
        UntilRunning(launcher);
        WinLevel1(launcher);

        // The next run reads the save file afresh from another folder.
        string second = NewFolder();
        // File.Copy needs the target folder to exist, and NewFolder only makes a name.
        Directory.CreateDirectory(second);
        File.Copy(Path.Combine(first, "SaveData.json"), Path.Combine(second, "SaveData.json"));
        launcher = Launch(second);

        // The second run picks up the first run's 160 coins, its cleared level 1 and the muted
        // music.
        Assert.Equal(160, Logic.Common.Gold);
        Assert.Equal(1, Logic.Common.MaxLevelId);
        Assert.True(BralaVik.GameEntry.Sound.GetSoundGroup("Music").Mute);
        Assert.True(launcher.Click("ChooseButton"));
        launcher.Wait(1f);
        // Three of phase 1's fifteen stars are earned, level 02 is now open, and level 1's item
        // shows three star images.
        Assert.Equal(new[] { "3/15" }, Shown("starText"));
        Assert.Equal(new[] { "01", "02" }, Shown("Text_Level"));
        Assert.Equal(3, Launcher.Shown<LevelItem>().First().GetComponentsInChildren<Image>(false).Count(i => i.name.StartsWith("Image_Star")));
        Assert.True(launcher.Click("LevelItem2", 1));
        UntilRunning(launcher);
        Assert.Equal("2", TextIn("U_BattleUI", "levelText"));
    }
}
