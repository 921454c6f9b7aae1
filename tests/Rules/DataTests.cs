// The data tables and the level layouts, parsed from the real files under Assets/GameMain at launch.
using System.Linq;
using BralaVik;
using BralaVik.GameBattleXmlData;
using iSlash;
using UnityEngine;
using Xunit;
using static BralaVik.Logic;

[Collection("Game")]
public class DataTests
{
    /// <summary>
    /// Fetches one row by id from a table that Rig.Start has already loaded. The Assert.NotNull
    /// checks below use it to prove that an id referenced from another table or layout exists.
    /// </summary>
    static T Row<T>(int id) where T : GameFramework.DataTable.DataRowBase
    {
        return GameEntry.DataTable.GetDataTable<T>().GetDataRow(id);
    }

    [Fact]
    public void TheTablesReadEveryKindOfColumn()
    {
        // Every fact starts the rig itself before reading a table, so none depends on another fact
        // having run first.
        Rig.Start();
        DRLevels level = Row<DRLevels>(7);
        // The tuple compares both columns in one assert, and a failure shows both values together.
        Assert.Equal((2, 70), (level.Phase, level.Percent));
        // There is one score threshold per star, in rising order.
        Assert.Equal(new[] { 17500, 24500, 31500 }, level.StarPoint);
        Assert.Equal(new[] { 1, 2 }, Row<DRPhaseUnlock>(2).Reward);
        // The relive rule in ProgressTests relies on this value being 20.
        Assert.Equal(20f, DRParam.GetFloatParam("Revive_Ratio"));

        DRItems coin = Row<DRItems>(6);
        // These flag columns come back as ints, not bools.
        Assert.Equal((0, 1, 20, 1), (coin.IsFixed, coin.IsDrop, coin.Weight, coin.Time));
        // The free-form Params column is parsed into named values that GetIntParam reads.
        Assert.Equal((10, 3), (coin.GetIntParam("randomMix"), coin.GetIntParam("totalCount")));
        // An empty Params column gives an empty collection rather than null, since Assert.Empty
        // fails on null.
        Assert.Empty(Row<DRItems>(1).Params);

        DRObstacle burning = Row<DRObstacle>(4);
        Assert.Equal((ObstacleType.Normal, true, 2f, 3f), (burning.Type, burning.Bind, burning.HurtDuration, burning.HurtInterval));
        // A negative fractional coordinate checks both the sign and the decimal parsing of the
        // point list.
        Assert.Equal(new Vector2(-1, -0.15f), burning.Points[0]);
        Assert.Equal(ObstacleType.Edge, Row<DRObstacle>(3).Type);
        Assert.Equal(8, Row<DRShapes>(4).Points.Count);

        // Dart settings are reached through Sharpes.GetDardData by dart id.
        levelDartData fission = Sharpes.GetDardData(8);
        Assert.Equal(0.3f, fission.DartRadius);
        Assert.Equal(0.5f, fission.GetFloatParam("FissionIntervalTime"));
        Assert.True(Sharpes.GetDardData(2).CanSlash);
        Assert.True(Sharpes.GetDardData(7).IgnoreObstacle);
    }

    [Fact]
    public void TheLevelLayoutsReadEveryElement()
    {
        Rig.Start();
        GameLevelXmlData six = Common.GetLevelXmlData(6);
        Assert.Equal(3, six.ShapeId);
        // Param stays a raw string: points are separated by ';' and coordinates by ','.
        Assert.Equal("-1,1;1,1;1,-1", six.Darts[0].Param);
        Assert.Equal((1, new Vector2(0, -0.5f), 40f), (six.Darts[1].Id, six.Darts[1].Position, six.Darts[1].Angle));
        // A fence is stored as the positions of its two pods.
        Assert.Equal((new Vector2(-1.5f, -1.2f), new Vector2(1.5f, -1.2f)), (six.Electrics[0].PodA, six.Electrics[0].PodB));

        // In level 13, obstacle 1 moves along a two-point path, while obstacle 0 stays put.
        ObstacleXmlData moving = Common.GetLevelXmlData(13).Obstacles[1];
        Assert.Equal(new[] { new Vector2(-1, -1.5f), new Vector2(1, -1.5f) }, moving.Path);
        Assert.Equal(0.8f, moving.Speed);
        ObstacleXmlData edge = Common.GetLevelXmlData(13).Obstacles[0];
        Assert.Equal((3, 90f), (edge.Id, edge.Angle));
        // Rotate is read as its own field, separate from Angle.
        Assert.Equal(-45f, Common.GetLevelXmlData(10).Obstacles[0].Rotate);
    }

    [Fact]
    public void EveryLevelHasALayoutOfKnownPiecesInsideItsShape()
    {
        Rig.Start();
        foreach (DRLevels level in GameEntry.DataTable.GetDataTable<DRLevels>().GetAllDataRows())
        {
            GameLevelXmlData layout = Common.GetLevelXmlData(level.Id);
            DRShapes shape = Row<DRShapes>(layout.ShapeId);
            // The outline is converted to ShapePoint because SlashMath.PointInPolygon takes that
            // type.
            ShapePoint[] outline = shape.Points.Select(p => new ShapePoint(p.x, p.y)).ToArray();
            // Phase unlock rows are keyed by phase number, so every level's phase must have one.
            Assert.NotNull(Row<DRPhaseUnlock>(level.Phase));
            Assert.NotEmpty(layout.Darts);
            Assert.All(layout.Darts, d => Assert.NotNull(Row<DRDarts>(d.Id)));
            // The message names the level and the position, so a dart placed outside its shape can
            // be found.
            Assert.All(layout.Darts, d => Assert.True(SlashMath.PointInPolygon(d.Position, outline), "level " + level.Id + " dart " + d.Position));
            Assert.All(layout.Obstacles, o => Assert.NotNull(Row<DRObstacle>(o.Id)));
        }
    }
}
