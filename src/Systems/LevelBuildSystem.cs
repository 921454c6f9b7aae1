/*
 * Initialize empties the game, render, gameInfo and input contexts, sets the controller and slash
 * state, then builds entities from the level data in a fixed order. The main shape comes first
 * because its area seeds the info entity's SliceInfo. Each electric fence is created after its two
 * pods because it stores their IDs. Obstacles and the main shape share CreateShape, which places
 * the table outline and attaches the mesh settings. Darts are handed to DartCreatorUtility, and
 * the input intersection and the trail render entity close the build.
 */
using System.Collections.Generic;
using BralaVik;
using BralaVik.GameBattleXmlData;
using Entitas;
using iSlash;
using UnityEngine;

/// <summary>
/// Builds the level from its XML layout and tables: the main shape, obstacles, electric fences and
/// darts, plus the unique and info entities the other systems look up in their Initialize.
/// </summary>
public class LevelBuildSystem : IInitializeSystem
{
    // Mesh heights and insets shared by the main shape and the obstacles.
    private const float UpperHeight = 0.1f, UpperInset = 0.08f, BevelHeight = 0.1f, BevelInset = 0.08f, BaseHeight = 0.4f, CornerBevel = 0.05f;
    /// <summary>
    /// Radius given to every electric pod.
    /// </summary>
    private const float PodRadius = 0.3f;

    private Contexts _contexts;
    private GameController _controller;
    private ILevelDataService _dataService;

    public LevelBuildSystem(Contexts contexts, GameController controller, ILevelDataService dataService)
    {
        _contexts = contexts;
        _controller = controller;
        _dataService = dataService;
    }

    public void Initialize()
    {
        // Entities left by a battle that was torn down go first; unique ones could not be set again.
        foreach (var e in _contexts.game.GetEntities())
        {
            // GetEntities gives an array taken before the loop, so destroying entities while
            // iterating does not disturb it.
            e.Destroy();
        }
        foreach (var e in _contexts.render.GetEntities())
        {
            e.Destroy();
        }
        foreach (var e in _contexts.gameInfo.GetEntities())
        {
            e.Destroy();
        }
        foreach (var e in _contexts.input.GetEntities())
        {
            e.Destroy();
        }

        GameContext game = _contexts.game;
        game.ReplaceMainContrller(_controller);
        game.ReplaceSlashInfo(SlashStatus.Normal, 0);

        GameLevelXmlData level = _dataService.GetLevelXmlData();
        // The main shape sits at the origin with no rotation, so its world outline equals its
        // table points.
        DRShapes shape = GameEntry.DataTable.GetDataTable<DRShapes>().GetDataRow(level.ShapeId);
        GameEntity main = CreateShape(shape.Points, Vector2.zero, 0, shape.Asset);
        main.isMainInfo = true;

        foreach (ObstacleXmlData data in level.Obstacles)
        {
            DRObstacle row = _dataService.GetObstacle(data.Id);
            GameEntity obstacle = CreateShape(row.Points, data.Position, data.Angle, row.Asset);
            obstacle.AddObstacleInfo(row);
            // A path needs at least two points; one point or none gives no movement.
            bool hasPath = data.Path != null && data.Path.Count > 1;
            // Rotation outranks a path: Rotate 30 gives RotateCCW and Rotate -30 gives RotateCW,
            // both with value 30. An obstacle with both a rotation and a path still gets the
            // PathMove below, and only with Rotate 0 does a path give Line.
            PathType type = data.Rotate > 0 ? PathType.RotateCCW : data.Rotate < 0 ? PathType.RotateCW : hasPath ? PathType.Line : PathType.Null;
            obstacle.AddPathInfo(type, Mathf.Abs(data.Rotate));
            if (hasPath)
            {
                // The path is copied into a new list, so moving along it leaves the level data
                // unchanged.
                obstacle.AddPathMove(data.Speed, new List<Vector2>(data.Path), 1, MoveFromToStatus.From);
            }
            // Only obstacles with a positive HurtDuration get the hurt cycle, timed from the
            // global time service's current time at build.
            if (row.HurtDuration > 0)
            {
                obstacle.AddShapeHurt(row.HurtInterval, row.HurtDuration, Services.Singleton.TimeService.CurTime(), ObstacleStatus.Normal);
                obstacle.AddEffectStatus(false);
            }
        }

        foreach (ElectricXmlData data in level.Electrics)
        {
            GameEntity pod1 = CreatePod(data.PodA);
            GameEntity pod2 = CreatePod(data.PodB);
            GameEntity electric = game.CreateEntity();
            // The fence refers to its pods by their ID components, which CreatePod sets.
            electric.AddElectric(pod1.iD.ID, pod2.iD.ID);
            electric.AddAsset("P_Electric");
        }

        foreach (DartXmlData data in level.Darts)
        {
            DartCreatorUtility.CreateStandardDart(data.Id, data);
        }

        GameInfoEntity info = _contexts.gameInfo.CreateEntity();
        // Both slice values start at the main shape's area.
        info.AddSliceInfo(main.shapeInfo.originArea, main.shapeInfo.originArea);
        info.AddStateInfo(BattleState.Battle_Init);
        info.AddAsset("GameInfoManager");

        _contexts.input.SetIntersection(new List<IntersectionPoint>(), IntersectionPoint.zero);

        RenderEntity trail = _contexts.render.CreateEntity();
        trail.AddPosition(Vector2.zero);
        trail.AddAsset("P_Trail");
    }

    /// <summary>
    /// Origin vertices are the table points around the shape's position; the world outline is them
    /// turned by the angle (degrees) and moved to the position.
    /// </summary>
    private GameEntity CreateShape(List<Vector2> points, Vector2 position, float angle, string asset)
    {
        ShapePoint[] origin = new ShapePoint[points.Count];
        ShapePoint[] world = new ShapePoint[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            // Each origin point carries its index in the outline and the type Normal.
            origin[i] = new ShapePoint(points[i].x, points[i].y, ShapePointType.Normal, i, 0);
            // Points are turned about the shape's own origin first and then moved. With angle 0, a
            // point (1, 0) at position (2, 3) lands at (3, 3).
            world[i] = origin[i].Rotate(angle) + position;
        }
        // The area is measured on the placed outline and stored twice in ShapeInfo.
        float area = SlashMath.PolyArea(world);
        GameEntity entity = _contexts.game.CreateEntity();
        entity.AddMainShape(origin);
        entity.AddShapeInfo(world, null, area, area);
        entity.AddPosition(position);
        entity.AddRotate(angle);
        entity.AddSettings(UpperHeight, UpperInset, BevelHeight, BevelInset, BaseHeight, CornerBevel);
        entity.AddAsset(asset);
        return entity;
    }

    private GameEntity CreatePod(Vector2 position)
    {
        GameEntity pod = _contexts.game.CreateEntity();
        pod.AddPosition(position);
        pod.AddElectricPod(PodRadius);
        // The pod's ID is its creation index, which the electric entity stores to find it.
        pod.AddID(pod.creationIndex);
        pod.AddAsset("P_ElectricPod");
        return pod;
    }
}
