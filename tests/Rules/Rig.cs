// Shared set-up for the rule tests: a fresh save folder, the launcher started as stubs/Player does,
// and a running battle of level 1 driven by touches given in world units.
using System;
using System.IO;
using System.Linq;
using BralaVik;
using BralaVik.Utility;
using iSlash;
using UnityEngine;
using Xunit;

public static class Rig
{
    public static string NewSaveFolder()
    {
        return Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>Saves one value in a save folder before the game is started on it.</summary>
    public static void PreSave<T>(string folder, string key, T value)
    {
        Application.persistentDataPath = folder;
        Directory.CreateDirectory(folder);
        SaveData.instance.Save<T>(key, value);
    }

    /// <summary>The launcher after the start screen is up (tables, levels and saves loaded).</summary>
    public static Launcher Start(string folder = null)
    {
        // What a new process would start without: the ECS entities and the last level read.
        Contexts.sharedInstance.Reset();
        Logic.Common.UpdateLevelData(null);
        Logic.Items.CleanPermanentItem();
        var launcher = new Launcher(folder ?? NewSaveFolder());
        launcher.Wait(1f);
        return launcher;
    }

    /// <summary>Level 1 running, its tutorial saved as done: a 4.4 x 6 rectangle centred on 0 and two
    /// still darts at (0, 0.7) and (0, -0.7). Chosen from the level list when a save has later
    /// levels cleared.</summary>
    public static Launcher Battle(string folder = null, bool fromLevelList = false)
    {
        folder = folder ?? NewSaveFolder();
        PreSave(folder, "tutorial_1", true);
        var launcher = Start(folder);
        if (fromLevelList)
        {
            Assert.True(launcher.Click("ChooseButton"));
            launcher.Wait(1f);
            Assert.True(launcher.Click("LevelItem1"));
        }
        else
        {
            Assert.True(launcher.Click("BattleButton"));
        }
        for (int i = 0; i < 300 && (State != BattleState.Battle_Running || Launcher.Shown<GameController>().Length == 0); i++)
        {
            launcher.Frame();
        }
        Assert.Equal(BattleState.Battle_Running, State);
        return launcher;
    }

    public static GameContext Game => Contexts.sharedInstance.game;

    public static BattleState State => Contexts.sharedInstance.gameInfo.hasStateInfo ? Contexts.sharedInstance.gameInfo.stateInfo.State : BattleState.Battle_None;

    public static GameInfoEntity Info => Contexts.sharedInstance.gameInfo.GetGroup(GameInfoMatcher.SliceInfo).GetSingleEntity();

    public static GameEntity Main => Game.GetGroup(GameMatcher.MainInfo).GetSingleEntity();

    /// <summary>Share of the level's shape still left, 0..1.</summary>
    public static float AreaLeft => SlashMath.PolyArea(Main.shapeInfo.shapes) / Main.shapeInfo.originArea;

    public static GameEntity[] Darts => Game.GetEntities(GameMatcher.DartInfo);

    static Vector2 ToScreen(Vector2 world)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(world.x, world.y, 0));
        return new Vector2(s.x, s.y);
    }

    /// <summary>One finger: down at the first point, moves along the others, up at the last.</summary>
    public static void Drag(Launcher launcher, params Vector2[] path)
    {
        Vector2 p = ToScreen(path[0]);
        launcher.Touch("down", p.x, p.y);
        for (int k = 1; k < path.Length; k++)
        {
            for (int i = 1; i <= 8; i++)
            {
                p = ToScreen(path[k - 1] + (path[k] - path[k - 1]) * (i / 8f));
                launcher.Touch("move", p.x, p.y);
            }
        }
        launcher.Touch("up", p.x, p.y);
        launcher.Frame();
    }

    /// <summary>An obstacle of a table row, placed as the level build places one.</summary>
    public static GameEntity AddObstacle(int rowId, Vector2 position)
    {
        DRObstacle row = GameEntry.DataTable.GetDataTable<DRObstacle>().GetDataRow(rowId);
        ShapePoint[] origin = row.Points.Select((v, i) => new ShapePoint(v.x, v.y, ShapePointType.Normal, i, 0)).ToArray();
        ShapePoint[] world = origin.Select(o => o + position).ToArray();
        float area = SlashMath.PolyArea(world);
        GameEntity obstacle = Game.CreateEntity();
        obstacle.AddMainShape(origin);
        obstacle.AddShapeInfo(world, null, area, area);
        obstacle.AddPosition(position);
        obstacle.AddRotate(0);
        obstacle.AddObstacleInfo(row);
        obstacle.AddPathInfo(PathType.Null, 0);
        obstacle.AddSettings(0.1f, 0.08f, 0.1f, 0.08f, 0.4f, 0.05f);
        obstacle.AddAsset(row.Asset);
        return obstacle;
    }
}
