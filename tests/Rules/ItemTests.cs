// ItemHandleSystem: items used in a running level 1 battle, as the item bar sends them.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ItemTests
{
    static void Use(Launcher game, int itemId)
    {
        BralaVik.GameEntry.Event.Fire(game, new UseItemToGameEvent(itemId));
        game.Wait(0.1f);
    }

    static void Dart(Vector2 position, int hierarchy)
    {
        GameEntity dart = DartCreatorUtility.CreateStandardDart(10);
        dart.ReplacePosition(position);
        dart.dartInfo.Hierarchy = hierarchy;
    }

    [Fact]
    public void TheBombTakesTheDartOfTheHighestHierarchy()
    {
        // Items.txt: the bomb's count is 1. The level's own darts have hierarchy 1.
        var game = Rig.Battle();
        Dart(new Vector2(-1, 2), 2);
        Dart(new Vector2(1, 2), 3);
        game.Wait(0.1f);
        Use(game, 2);
        Assert.Equal(new[] { 1, 1, 2 }, Rig.Darts.Select(d => d.dartInfo.Hierarchy).OrderBy(h => h));
    }

    [Fact]
    public void EachShieldAddsToTheCount()
    {
        var game = Rig.Battle();
        Use(game, 1);
        Use(game, 1);
        Assert.Equal(2, Contexts.sharedInstance.gameInfo.itemShield.Count);
    }

    [Fact]
    public void AnItemUsedAgainBeforeTheLastOneIsClearedLeavesOneLiveItem()
    {
        var game = Rig.Battle();
        for (int i = 0; i < 3; i++)
        {
            BralaVik.GameEntry.Event.FireNow(game, new UseItemToGameEvent(5));
        }
        game.Wait(0.1f);
        Assert.Single(Rig.Game.GetEntities(GameMatcher.ItemInfo));
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Theory]
    [InlineData(5)]
    [InlineData(3)]
    public void ATimedItemIsUndoneWhenItsTimeIsUp(int itemId)
    {
        // Items.txt: the hourglass sets time speed 0.5, the fire blade pierces obstacles; both last
        // 5 s. Used as a tapped drop, so the battle screen shows the item's slot, on a device whose
        // numbers have a decimal comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var game = Rig.Battle();
            System.Func<bool> on = () => itemId == 5 ? Time.timeScale == 0.5f : Rig.Game.isItemPowerBlade;
            System.Func<int> slots = () =>
            {
                Transform effects = Launcher.Shown<BralaVik.BattleItemUIEffects>().Single().transform;
                return Enumerable.Range(0, effects.childCount).Count(i => effects.GetChild(i).gameObject.activeSelf);
            };
            BralaVik.GameEntry.Event.Fire(game, new UseItemEvenArgs(BralaVik.GameEntry.DataTable.GetDataTable<BralaVik.DRItems>().GetDataRow(itemId)));
            game.Wait(0.1f);
            Assert.True(on());
            game.Wait(4.5f);
            Assert.True(on());
            Assert.Equal(1, slots());
            game.Wait(1f);
            Assert.False(on());
            Assert.Equal(1f, Time.timeScale);
            game.Wait(1f);
            Assert.Equal(0, slots());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
