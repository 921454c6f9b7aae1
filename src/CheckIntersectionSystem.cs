/*
 * Turns a finger stroke into a cut of the main shape on each frame where the slash status is
 * Slashing. Execute first moves the trail render entity. CheckIntersection then rebuilds the
 * intersection list shared on the input entity from this frame's stroke segment and from the
 * previously remembered crossing. CheckSlice tries consecutive pairs of crossings, applies at most
 * one legal cut per call, and then spawns a bonus, updates bound obstacles and electric nets, and
 * destroys sliceable darts on the cut line. Initialize must run before Execute because it caches
 * the groups and singletons used here.
 */
using Entitas;
using UnityEngine;
using System.Collections.Generic;
using iSlash;

public class CheckIntersectionSystem : IInitializeSystem, IExecuteSystem
{
    readonly Contexts _contexts;
    readonly IInputService _service;
    readonly ILogService _logService;
    readonly IGameService _gameService;
    readonly ISoundService _soundService;

    /// <summary>
    /// Crossings of this frame's LastPos→CurPos segment go in _tempList, and crossings from the
    /// remembered point go in _tempInnerList. Both lists are cleared and refilled rather than
    /// reallocated.
    /// </summary>
    List<IntersectionPoint> _tempList;
    List<IntersectionPoint> _tempInnerList;
    /// <summary>
    /// Sliceable darts that the current cut line touches. CheckSlice fills it and HandleSlashDart
    /// consumes it.
    /// </summary>
    List<GameEntity> _tmpSliceDart;

    GameInfoEntity _gameInfo;
    IGroup<GameEntity> _tutorialEntity;
    IGroup<GameEntity> _darts;
    IGroup<GameEntity> _electrics;
    IGroup<GameEntity> _obstacles;

    /// <summary>
    /// Holds the intersection component (IntList and LastPoint), which CheckSlashInfoSystem.Clear
    /// also empties when a slash ends.
    /// </summary>
    InputEntity _cross;
    RenderEntity _trail;
    GameEntity _main;

    /// <summary>
    /// Status is read from this cached component every frame. This system only reads it and never
    /// sets it.
    /// </summary>
    SlashInfoComponent slashInfoComponent;

    public CheckIntersectionSystem(Contexts contexts, IInputService inputService, ISoundService soundService, ILogService logService)
    {
        _contexts = contexts;
        _service = inputService;
        _soundService = soundService;
        _logService = logService;

        _gameService = Services.Singleton.GameService;

        _tempList = new List<IntersectionPoint>(5);
        _tempInnerList = new List<IntersectionPoint>(10);
        _tmpSliceDart = new List<GameEntity>(10);
    }

    public void Initialize()
    {
        _gameInfo = _contexts.gameInfo.GetGroup(GameInfoMatcher.SliceInfo).GetSingleEntity();
        _cross = _contexts.input.intersectionEntity;
        _main = _contexts.game.GetGroup(GameMatcher.MainInfo).GetSingleEntity();
        _trail = _contexts.render.GetGroup(RenderMatcher.Position).GetSingleEntity();
        _darts = _contexts.game.GetGroup(GameMatcher.DartInfo);
        _electrics = _contexts.game.GetGroup(GameMatcher.Electric);
        _tutorialEntity = _contexts.game.GetGroup(GameMatcher.Tutorial);
        _obstacles = _contexts.game.GetGroup(GameMatcher.ObstacleInfo);

        slashInfoComponent = _contexts.game.slashInfo;
    }


    public void Execute()
    {
        // Fetched again every frame instead of relying on the value cached in Initialize, so _main
        // is always the current MainInfo entity.
        _main = _contexts.game.GetGroup(GameMatcher.MainInfo).GetSingleEntity();
        // Stroke processing runs only while Slashing, but the cancel check below runs every frame
        // regardless.
        if (slashInfoComponent.Status == SlashStatus.Slashing)
        {
            // Clearing here guarantees an empty outer list, because CheckIntersection can return
            // early without clearing it.
            _tempList.Clear();

            MoveTrail();
            CheckIntersection();
            CheckSlice();
        }
        CheckSliceCancel();
    }

    private void CheckSliceCancel()
    {
        // When the pointer is outside the main shape, the crossings and the remembered LastPoint
        // are dropped. The next entry into the shape then starts a fresh list and does not measure
        // from a stale point.
        if (slashInfoComponent.Status == SlashStatus.Slashing && !SlashMath.PointInPolygon(_service.CurPos, _main.shapeInfo.shapes))
        {
            _cross.intersection.IntList.Clear();
            _cross.intersection.LastPoint = IntersectionPoint.zero;
        }
    }

    private void MoveTrail()
    {
        // The trail moves only when the pointer has moved more than about 0.316 units (squared
        // distance 0.1). For example, a move of (0.2, 0.2) has sqrMagnitude 0.08 and is ignored.
        if ((_trail.position.Position - _service.CurPos).sqrMagnitude > 0.1)
            _trail.ReplacePosition(_service.CurPos);
    }

    List<IntersectionPoint> tmpIntersection = new List<IntersectionPoint>();
    void CheckIntersection()
    {
        // With no movement there is no segment to test, and last frame's IntList is kept
        // unchanged.
        if (_service.LastPos.x - _service.CurPos.x == 0 && _service.LastPos.y - _service.CurPos.y == 0)
            return;

        // IntList is rebuilt from scratch in this order: inner crossings, then the remembered
        // LastPoint, then this frame's crossings.
        _cross.intersection.IntList.Clear();
        ShapeUtils.GetIntersections(_main.shapeInfo.shapes, _service.LastPos, _service.CurPos, ref _tempList);
        int outerCount = _tempList.Count;

        // A LastPoint at (0,0) is the IntersectionPoint.zero marker and counts as no previous
        // crossing.
        if (_cross.intersection.LastPoint.x != 0 || _cross.intersection.LastPoint.y != 0)
        {
            // Covers the stroke from the remembered crossing up to now, so two crossings that
            // happened on different frames can still end up next to each other in IntList.
            ShapeUtils.GetIntersections(_main.shapeInfo.shapes, new Vector2(_cross.intersection.LastPoint.x, _cross.intersection.LastPoint.y), _service.CurPos, ref _tempInnerList);
            int innerCount = _tempInnerList.Count;

            if (innerCount > 0)
            {
                // last is the final crossing of this frame's segment, or zero if there is none.
                // Inner crossings with its index are skipped because that crossing is appended
                // from _tempList below.
                IntersectionPoint last = outerCount > 0 ? _tempList[outerCount - 1] : IntersectionPoint.zero;
                for (int i = 0; i < innerCount; ++i)
                {
                    IntersectionPoint item = _tempInnerList[i];
                    // Skips inner crossings that share an index with the remembered LastPoint or
                    // with last, and any crossing whose x or y is exactly 0.
                    if (item.index != _cross.intersection.LastPoint.index && last.index != item.index && item.x != 0 && item.y != 0)
                        _cross.intersection.IntList.Add(item);
                }
                _tempInnerList.Clear();
            }

            // The remembered crossing goes after the inner ones, so it sits directly before this
            // frame's crossings.
            _cross.intersection.IntList.Add(_cross.intersection.LastPoint);

        }

        if (_tempList.Count > 0)
        {
            foreach (IntersectionPoint point in _tempList)
            {
                _cross.intersection.IntList.Add(point);
            }

            _tempList.Clear();
        }

        if (_cross.intersection.IntList.Count > 0)
        {
            // IntList can only be empty when LastPoint was already the zero marker and nothing was
            // found, so in that case LastPoint stays zero.
            _cross.intersection.LastPoint = _cross.intersection.IntList[_cross.intersection.IntList.Count - 1];
        }

    }

    void CheckSlice()
    {
        List<IntersectionPoint> intpoints = _cross.intersection.IntList;

        // Each consecutive pair of crossings is tried as a cut. The first pair that passes every
        // check is applied and the loop breaks, while any failed check returns and abandons the
        // remaining pairs.
        for (int i = 0; i < intpoints.Count - 1; i++)
        {
            Vector2 midPoint = new Vector2((intpoints[i].x + intpoints[i + 1].x) / 2, (intpoints[i].y + intpoints[i + 1].y) / 2);

            // A midpoint outside the shape means the chord between the two crossings runs outside
            // it, for example across a concave notch, so no cut is made.
            if (!SlashMath.PointInPolygon(midPoint, _main.shapeInfo.shapes))
                return;

            ShapePoint[] removePolygon, restPolygon;
            bool hasRemovedCurve = false;
            bool isSlashRemovePart = false;

            // CanPolySlice splits the current shape along the pair into removePolygon and
            // restPolygon and also sets hasRemovedCurve. If it fails, the whole check stops.
            if (!ShapeUtils.CanPolySlice(intpoints[i], intpoints[i + 1], _main.shapeInfo.shapes, out removePolygon, out restPolygon, out hasRemovedCurve))
                    return;

            Vector2 point1T = new Vector2(intpoints[i].x, intpoints[i].y);
            Vector2 point2T = new Vector2(intpoints[i + 1].x, intpoints[i + 1].y);

            Vector2 intersectionPoint;
            bool hasDarkDart = false;
            bool hasNoSliceDart = false;
            _tmpSliceDart.Clear();
            // Each dart falls into one case. It is sliceable and touched by the cut, or its centre
            // lies in removePolygon (hasDarkDart), or it is anywhere else (hasNoSliceDart).
            foreach (var dartEntity in _darts.GetEntities())
            {
                // The hit test uses 70% of the radius. A dart of radius 1 counts as hit only when
                // the cut passes within 0.7 of its centre.
                if (dartEntity.dartSlash.CanSlash && SlashMath.CircleCollidesSegment(dartEntity.position.Position, dartEntity.dartInfo.Radius * 0.7f, point1T, point2T, out intersectionPoint))
                {
                    _tmpSliceDart.Add(dartEntity);
                    continue;
                }
                if (SlashMath.PointInPolygon(dartEntity.position.Position, removePolygon))
                {
                    hasDarkDart = true;
                    isSlashRemovePart = true;
                    continue;
                }
                hasNoSliceDart = true;
            }

            // Without the power blade item, a cut that crosses any obstacle other than the main
            // shape or an electric one cancels the cut.
            if(!_contexts.game.isItemPowerBlade)
            {
                tmpIntersection.Clear();
                foreach (var obstacle in _obstacles.GetEntities())
                {
                    if(obstacle.isMainInfo || obstacle.hasElectric)
                        continue;
                    if(ShapeUtils.IsIntersected(obstacle.shapeInfo.shapes, point1T, point2T))
                    {
                        return;
                    }
                }
            }

            // Darts on both sides mean neither side can be taken. A warning-line tip along the cut
            // is shown instead.
            if (hasNoSliceDart && hasDarkDart)
            {
                _gameInfo.ReplaceGameTips(new TipsInfo(point1T, point2T, TipsType.Waringline));
                return;
            }

            //如果其中的一个图形部分多边形点集个数小于3 则不切割 或者图形切割非法
            if (!ShapeUtils.IsValidPolygon(removePolygon) || !ShapeUtils.IsValidPolygon(restPolygon))
                return;

            //如果三角形没切到任何图形移除的部分多边形小于留下的部分多边形
            if (!hasDarkDart && !hasNoSliceDart)
            {
                // With no dart on either side, the larger side is marked as holding darts. For
                // example, rest 30 and remove 10 set hasNoSliceDart, and the swap below then makes
                // the 30 side removePolygon.
                if (SlashMath.PolyArea(restPolygon) > SlashMath.PolyArea(removePolygon))
                {
                    hasNoSliceDart = true;
                }
                else
                {
                    hasDarkDart = true;
                    isSlashRemovePart = true;
                }
            }

            if (!ShapeUtils.DoesAllowCut(_main, point1T, point2T, isSlashRemovePart, hasRemovedCurve))
                return;

            // When darts lie only outside removePolygon, the sides are exchanged. removePolygon
            // then always holds the dart side (or the larger side), which is the polygon passed
            // first to ReplaceShapeInfo and measured for SliceInfo.
            if(hasNoSliceDart && !hasDarkDart)
            {
                ShapePoint[] temp = removePolygon;
                removePolygon = restPolygon;
                restPolygon = temp;
            }

            Rect newBounds = SlashMath.GetBound(restPolygon);

            //切割之后的大小大于原图形 或者所剩部分大小小于3%
            float removedPolyArea = SlashMath.PolyArea(removePolygon);
            // The check uses removePolygon after any swap. For example, with originArea 100, a
            // result above the current shape's area or below 3 is rejected.
            if (removedPolyArea > SlashMath.PolyArea(_main.shapeInfo.shapes) || removedPolyArea < _main.shapeInfo.originArea * 0.03)
                return;

            //判断新手切割是否正确
            if (null != _tutorialEntity.GetSingleEntity())
            {
                // While a tutorial entity exists, only a cut that IsCorrectSlice accepts goes
                // through, and it notifies the tutorial of a SLASH.
                if (IsCorrectSlice(point1T, point2T))
                {
                    _contexts.game.ReplaceTutorialNotify(TutorialOperation.SLASH, null);
                }
                else
                {
                    return;
                }
            }

            _main.ReplaceCutInfo(removePolygon, restPolygon, point1T, point2T, isSlashRemovePart, hasRemovedCurve);
            // originArea is carried over unchanged, so the 3% test on later cuts always refers to
            // the starting shape.
            _main.ReplaceShapeInfo(removePolygon, restPolygon, _main.shapeInfo.originArea, removedPolyArea);
            _gameInfo.ReplaceSliceInfo(SlashMath.PolyArea(removePolygon), 0);
            _gameInfo.ReplaceGameTips(_contexts.game.isItemPowerBlade ? new TipsInfo(point1T, point2T, TipsType.SlashRay_Power) : new TipsInfo(point1T, point2T, TipsType.SlashRay));

            // restPolygon is the side passed to HandleObstacles as removePoints, measured after
            // the main shape has already been replaced.
            HandleBonus(point1T, point2T, SlashMath.PolyArea(restPolygon));
            HandleObstacles(point1T, point2T, restPolygon);
            HandleSlashDart(point1T, point2T);

            // Only one cut is applied per Execute, even if more pairs remain.
            break;
        }
    }

    void HandleBonus(Vector2 point1T, Vector2 point2T, float removePolyArea)
    {
        // A result of -1 means no bonus. Otherwise a drop item spawns at the midpoint of the cut.
        int bonusType = _gameService.CheckCreateBonus(removePolyArea);
        if (bonusType == -1)
            return;
        GameEntity bonus = _contexts.game.CreateEntity();
        bonus.AddAsset("P_DropItem");
        bonus.AddItemBonus(bonusType, new Vector2((point1T.x + point2T.x) * 0.5f, (point1T.y + point2T.y) * 0.5f));
    }

    void HandleSlashDart(Vector2 point1T, Vector2 point2T)
    {
        foreach (var item in _tmpSliceDart)
        {
            // Each touched dart receives the cut endpoints with no polygons and is marked
            // destroyed.
            item.ReplaceCutInfo(null, null, point1T, point2T, false, false);
            item.AddDestroyed(DestroyType.NormalDestroy);
        }
    }

    public bool IsCorrectSlice(Vector2 slicePoint1, Vector2 slicePoint2)
    {
        var info = _contexts.game.tutorial.GetInfo();
        // Only the HAND tutorial type can be satisfied. Any other type rejects every cut while a
        // tutorial is active.
        if (info.type != TutorialType.HAND)
        {
            return false;
        }

        Vector2 from = new Vector2(info.GetFloatParam("fromX"), info.GetFloatParam("fromY"));
        Vector2 to = new Vector2(info.GetFloatParam("toX"), info.GetFloatParam("toY"));
        float tolerance = info.GetFloatParam("tolerance");

        // Accepts the cut drawn in either direction. For example, slicePoint1 near to and
        // slicePoint2 near from also passes.
        return (SlashMath.IsTwoPointNearest(slicePoint1, from, tolerance) && SlashMath.IsTwoPointNearest(slicePoint2, to, tolerance))
            || (SlashMath.IsTwoPointNearest(slicePoint1, to, tolerance) && SlashMath.IsTwoPointNearest(slicePoint2, from, tolerance));
    }


    /// <summary>
    /// Applies the main cut to one bound obstacle. If the extended line crosses it at least twice,
    /// it is split and the part whose centre lies inside the new main shape is kept. Otherwise it
    /// may be destroyed by its position or centre.
    /// </summary>
    void HandleBindObstacle(Vector2 from, Vector2 to, GameEntity obstacle, ShapePoint[] removePoints)
    {
        tmpIntersection.Clear();
        ShapeUtils.GetIntersections(obstacle.shapeInfo.shapes, from, to, ref tmpIntersection);
        bool isCut = false;
        // Only the first two crossings are used as the cut pair.
        if (tmpIntersection.Count > 1)
        {
            ShapePoint[] removePolygon = null, restPolygon = null;
            bool hasRemovedCurve = false;
            bool isSlashRemovePart = true;

            isCut = ShapeUtils.CanPolySlice(tmpIntersection[0], tmpIntersection[1], obstacle.shapeInfo.shapes, out removePolygon, out restPolygon, out hasRemovedCurve);
            if (isCut)
            {
                // The main shape was already replaced in CheckSlice, so "inside" means inside the
                // part that remains.
                if (!SlashMath.PointInPolygon(SlashMath.GetShapeCenter(removePolygon), _main.shapeInfo.shapes))
                {
                    ShapePoint[] temp = removePolygon;
                    removePolygon = restPolygon;
                    restPolygon = temp;
                    isSlashRemovePart = false;
                }

                // A kept part under 10% of the obstacle's originArea destroys it. For example,
                // with originArea 50, a part of 4 is below 5.
                if (SlashMath.PolyArea(removePolygon) < 0.1f * obstacle.shapeInfo.originArea)
                {
                    obstacle.AddDestroyed(DestroyType.NormalDestroy);
                    return;
                }

                //路径
                if (obstacle.hasPathInfo && obstacle.pathInfo.Type != PathType.Null)
                {
                    // A path obstacle whose position lies in removePoints is marked destroyed, but
                    // its shape is still updated below.
                    if (SlashMath.PointInPolygon(obstacle.position.Position, removePoints))
                    {
                        obstacle.AddDestroyed(DestroyType.NormalDestroy);
                    }
                }
                
                // A new vertex array is created only when the vertex count changes. Otherwise the
                // existing array is overwritten in place.
                int len = removePolygon.Length;
                if (len != obstacle.mainShape.OriginVetices.Length)
                {
                    obstacle.ReplaceMainShape(new ShapePoint[len]);
                }

                Vector2 pos = obstacle.position.Position;
                float rotate = obstacle.rotate.Value;
                for (int i = 0; i < removePolygon.Length; i++)
                {
                    // Subtracting the position and rotating by -rotate undoes the obstacle's
                    // placement, giving vertices in its local frame.
                    obstacle.mainShape.OriginVetices[i] = ShapePoint.Rotate(removePolygon[i] - pos, -rotate);
                }
                for (int i = 0; i < restPolygon.Length; i++)
                {
                    restPolygon[i] = ShapePoint.Rotate(restPolygon[i] - pos, -rotate);
                }

                // The cut endpoints are converted the same way, so CutInfo is entirely in local
                // coordinates.
                Vector2 from2 = SlashMath.RotateVector(from - pos, -rotate);
                Vector2 to2 = SlashMath.RotateVector(to - pos, -rotate);
                obstacle.ReplaceShapeInfo(removePolygon, null, obstacle.shapeInfo.originArea,
                 SlashMath.PolyArea(removePolygon));
                obstacle.ReplaceCutInfo(obstacle.mainShape.OriginVetices, restPolygon, from2, to2,
                 isSlashRemovePart, hasRemovedCurve);
            }
        }
        // For an uncut obstacle, a path obstacle is judged by its position and any other obstacle
        // by its shape centre, each tested against removePoints.
        if (!isCut)
        {
            //路径
            if (obstacle.hasPathInfo && obstacle.pathInfo.Type != PathType.Null)
            {
                if (SlashMath.PointInPolygon(obstacle.position.Position, removePoints))
                {
                    obstacle.AddDestroyed(DestroyType.NormalDestroy);
                }
            } else if (SlashMath.PointInPolygon(SlashMath.GetShapeCenter(obstacle.shapeInfo.shapes), removePoints))
            {
                obstacle.AddDestroyed(DestroyType.NormalDestroy);
            }
        }
        tmpIntersection.Clear();
    }


    void HandleObstacles(Vector2 from, Vector2 to, ShapePoint[] removePoints)
    {
        // Extends the cut by 0.1 at each end. For example, (0,0)→(1,0) becomes (-0.1,0)→(1.1,0),
        // so crossings right at the endpoints are still found.
        Vector2 offset = (to - from).normalized * 0.1f;
        from -= offset;
        to += offset;
        foreach (var obstacle in _obstacles.GetEntities())
        {
            // Only bound obstacles follow the main cut. CheckSlashInfoSystem.HandleUnbindObstacle
            // returns early for bound ones.
            if (!obstacle.obstacleInfo.Info.Bind)
                continue;
            HandleBindObstacle(from, to, obstacle, removePoints);
        }
        foreach (var electric in _electrics.GetEntities())
        {
            //处理电网
            GameEntity pod1 = _contexts.game.GetEntityWithID(electric.electric.PodComponentID1);
            GameEntity pod2 = _contexts.game.GetEntityWithID(electric.electric.PodComponentID2);
            // A net is removed together with both of its pods only when both pod positions lie in
            // removePoints.
            if (SlashMath.PointInPolygon(pod1.position.Position, removePoints) && SlashMath.PointInPolygon(
                 pod2.position.Position, removePoints))
            {
                electric.AddDestroyed(DestroyType.NormalDestroy);
                pod1.AddDestroyed(DestroyType.NormalDestroy);
                pod2.AddDestroyed(DestroyType.NormalDestroy);
            }
        }
    }
}
