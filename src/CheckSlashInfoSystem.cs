/*
 * Decides on each TouchDown frame whether the stroke may keep slashing, and applies the penalties
 * for touching hazards. A pointer outside the main shape sets Slashing and restarts the timer. The
 * stroke is then checked in order for timeout, unsliceable darts, obstacle edges and electric
 * nets, and Clear resets the status and the shared intersection list on the first failure. A
 * hazard uses up a shield if one is held, and otherwise ends a running battle as lost. With the
 * power blade, touching an unbound obstacle cuts it instead.
 */
using iSlash;
using System;
using System.Collections.Generic;
using Entitas;
using UnityEngine;

public class CheckSlashInfoSystem : IInitializeSystem, IExecuteSystem
{
	Contexts contexts;

	InputEntity inputEntity;
	GameEntity mainShapeEntity;
	GameInfoEntity gameInfoEntity;
	SlashInfoComponent slashInfoComponent;

	IGroup<GameEntity> darts;
	IGroup<GameEntity> obstacles;
    IGroup<GameEntity> electrics;

    ILogService logService;
    IGameService gameService;
    ITimeService timeService;
    IInputService inputService;
    ISoundService soundService;

    public CheckSlashInfoSystem(Contexts contexts)
	{
		this.contexts = contexts;
	}

	public void Initialize()
	{
        this.inputEntity = contexts.input.intersectionEntity;
        this.mainShapeEntity = contexts.game.GetGroup(GameMatcher.MainInfo).GetSingleEntity();
        this.gameInfoEntity = contexts.gameInfo.GetGroup(GameInfoMatcher.SliceInfo).GetSingleEntity();
        this.slashInfoComponent = contexts.game.slashInfo;
        darts = contexts.game.GetGroup(GameMatcher.DartInfo);
        this.electrics = contexts.game.GetGroup(GameMatcher.Electric);
        obstacles = contexts.game.GetGroup(GameMatcher.ObstacleInfo);
        // Starts in Normal with the timer at zero.
        slashInfoComponent.Status = SlashStatus.Normal;
        slashInfoComponent.FirstIntersectionTime = 0;

        logService = Services.Singleton.LogService;
        gameService = Services.Singleton.GameService;
        timeService = Services.Singleton.TimeService;
        inputService = Services.Singleton.InputService;
        soundService = Services.Singleton.SoundService;
    }

	public void Execute()
	{
        // Any touch state other than the three handled throws.
        switch (inputService.CurTouchState)
        {
            case TouchState.TouchDown:
                bool isStartPointInMainShape = CheckStartPointInMainShape();
                if (!isStartPointInMainShape)
                {
                    // Every frame spent outside the shape re-arms Slashing and resets the timer,
                    // so the limit below measures continuous time inside the shape.
                    slashInfoComponent.Status = SlashStatus.Slashing;
                    slashInfoComponent.FirstIntersectionTime = timeService.RealtimeSinceStartup();
                }
                else if (SlashStatus.Normal == slashInfoComponent.Status && isStartPointInMainShape)
                {
                    // Pressing inside the shape while not already slashing does nothing, because a
                    // slash has to enter from outside.
                    return;
                }

                bool isSlashValid = true;
                // For example, if the pointer left the shape at t=5.0 and is inside at t=6.0, the
                // difference of 1.0 ends the stroke. The later checks are then skipped.
                if (timeService.RealtimeSinceStartup() - slashInfoComponent.FirstIntersectionTime >= 1.0f)
                    isSlashValid = false;
                else if (isStartPointInMainShape && CheckStarsCollides())
                    isSlashValid = false;
                else if (CheckObstacleCollides())
                    isSlashValid = false;
                else if (CheckElectricCollides())
                    isSlashValid = false;
                

                if (!isSlashValid)
                    Clear();
                break;
            // Lifting the finger, or having no touch, ends any slash.
            case TouchState.TouchNone:
            case TouchState.TouchUp:
                Clear();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
	}

    bool CheckElectricCollides()
    {
        foreach (var electric in electrics.GetEntities())
        {
            PositionComponent pod1 = contexts.game.GetEntityWithID(electric.electric.PodComponentID1).position;
            PositionComponent pod2 = contexts.game.GetEntityWithID(electric.electric.PodComponentID2).position;
            IntersectionPoint intersectPoint;
            // Tests the stroke segment against the line between the two pods, passing 0.1 as the
            // tolerance argument.
            if (SlashMath.SegmentsIntersection(inputService.LastPos, inputService.CurPos, new ShapePoint(pod1.Position.x, pod1.Position.y), new ShapePoint(pod2.Position.x, pod2.Position.y), out intersectPoint, 0.1f))
            {
                // A held shield is used up instead of losing, but returning true still invalidates
                // the stroke.
                if (contexts.gameInfo.hasItemShield && contexts.gameInfo.itemShield.Count > 0)
                {
                    logService.Debug("-------------------> 切到电网 ，{0}<-------------------", Time.frameCount);

                    SubItemShield();

                    return true;
                }

                // Outside Battle_Running the hit is ignored and the loop moves on to the next net.
                if (gameInfoEntity.stateInfo.State == BattleState.Battle_Running)
                {
                    BattleOver();
                    logService.Debug("electric lose. last : {0} curr : {1}", inputService.LastPos, inputService.CurPos);
                    return true;
                }   
            }
            
        }
        return false;
    }

    bool CheckObstacleCollides()
    {
        foreach (var obstacle in obstacles.GetEntities())
        {
            {
                int count = obstacle.shapeInfo.shapes.Length;
                IntersectionPoint crossPoint;
                // Edge i joins vertex i to vertex (i+1) % count, which closes the polygon. With 4
                // vertices, the last edge joins vertex 3 to vertex 0.
                for (int i = 0; i < count; i++)
                {
                    ShapePoint p1 = obstacle.shapeInfo.shapes[i];
                    ShapePoint p2 = obstacle.shapeInfo.shapes[(i + 1) % count];
                    if (SlashMath.SegmentsIntersection(inputService.LastPos, inputService.CurPos, p1, p2, out crossPoint, 0.1f))
                    {
                        // A Hurt obstacle is lethal: it uses a shield or, while the battle is
                        // running, causes a loss. Otherwise it falls through to the handling
                        // below.
                        if (obstacle.hasShapeHurt && obstacle.shapeHurt.Status == ObstacleStatus.Hurt)
                        {
                            if (contexts.gameInfo.hasItemShield && contexts.gameInfo.itemShield.Count > 0)
                            {
                                logService.Debug("-------------------> 切到火边 ，{0}<-------------------", Time.frameCount);

                                SubItemShield();

                                contexts.game.mainContrller.Controller.Shake(0.075f, 0.2f);
                                return true;
                            }

                            soundService.PlaySound("Effect_Battle_SliceOver");
                            
                            if (gameInfoEntity.stateInfo.State == BattleState.Battle_Running)
                            {
                                gameInfoEntity.ReplaceGameTips(new TipsInfo(new Vector2(crossPoint.x, crossPoint.y), Vector2.zero, TipsType.DeadDart));
                                //battleover 玩家失败
                                BattleOver();
                                logService.Debug(string.Format("obstacle lose. last : {0} curr : {1}", inputService.LastPos, inputService.CurPos));
                                
                                return true;
                            }
                        }
                        //处理穿透切割物品使用
                        if (contexts.game.isItemPowerBlade)
                        {
                            // With the power blade, the touched obstacle is cut and the stroke
                            // stays valid.
                            HandleUnbindObstacle(inputService.LastPos, inputService.CurPos, obstacle);
                            return false;
                        }

                        // Otherwise the stroke is stopped at the edge, with a short-lived effect
                        // at the crossing and a screen shake.
                        gameService.SliceObstacle();

                        soundService.PlaySound("Effect_Battle_SliceFail");
                        RenderEntity line = contexts.render.CreateEntity();
                        // Atan2 gives the angle in radians from LastPos to the crossing. A stroke
                        // straight up gives π/2, which becomes 90 degrees.
                        float rotation = Mathf.Atan2(crossPoint.y - inputService.LastPos.y, crossPoint.x - inputService.LastPos.x);
                        float degree = rotation * 180 / Mathf.PI;
                        line.AddHeading(degree);
                        line.AddPosition(new Vector2(crossPoint.x, crossPoint.y));
                        line.AddAsset("P_ClickEdgeEffect");
                        line.AddDestroyFrame(2);
                        contexts.game.mainContrller.Controller.Shake(0.15f, 0.3f);
                        return true;
                    }
                }
            }

        }
        return false;
    }
    List<IntersectionPoint> tmpIntersection = new List<IntersectionPoint>();
    /// <summary>
    /// Cuts an unbound obstacle with the stroke extended by 0.2 at each end, using the first two
    /// crossings. The side containing the obstacle's position is kept as removePolygon, and
    /// DoesObstacleAllowCut can still veto the cut.
    /// </summary>
    void HandleUnbindObstacle(Vector2 from, Vector2 to, GameEntity obstacle)
    {
        if (obstacle.obstacleInfo.Info.Bind)
            return;
        Vector2 offset = (to - from).normalized * 0.2f;
        Vector2 from2 = from - offset;
        Vector2 to2 = to + offset;
        tmpIntersection.Clear();
        ShapeUtils.GetIntersections(obstacle.shapeInfo.shapes, from2, to2, ref tmpIntersection);

        if (tmpIntersection.Count <= 1)
            return;

        ShapePoint[] removePolygon = null, restPolygon = null;
        bool hasRemovedCurve = false;
        bool isSlashRemovePart = true;

        bool isCut = ShapeUtils.CanPolySlice(tmpIntersection[0], tmpIntersection[1], obstacle.shapeInfo.shapes, out removePolygon, out restPolygon, out hasRemovedCurve);
        if (!isCut)
            return;

        if (SlashMath.PointInPolygon(obstacle.position.Position, restPolygon))
        {
            ShapePoint[] temp = removePolygon;
            removePolygon = restPolygon;
            restPolygon = temp;
            isSlashRemovePart = false;
        }

        // A kept part below 10% of originArea destroys the obstacle instead.
        if (SlashMath.PolyArea(removePolygon) < 0.1f * obstacle.shapeInfo.originArea)
        {
            obstacle.AddDestroyed(DestroyType.NormalDestroy);
            return;
        }

        Vector2 pos = obstacle.position.Position;
        float rotate = obstacle.rotate.Value;
        // The cut endpoints are moved into the obstacle's local frame before the veto check and
        // before CutInfo is written.
        Vector2 from3 = SlashMath.RotateVector(from - pos, -rotate);
        Vector2 to3 = SlashMath.RotateVector(to - pos, -rotate);

        int len = removePolygon.Length;
        if (!ShapeUtils.DoesObstacleAllowCut(obstacle, from3, to3, isSlashRemovePart, hasRemovedCurve))
            return;

        if (len != obstacle.mainShape.OriginVetices.Length)
        {
            obstacle.ReplaceMainShape(new ShapePoint[len]);
        }

        for (int i = 0; i < removePolygon.Length; i++)
        {
            obstacle.mainShape.OriginVetices[i] = ShapePoint.Rotate(removePolygon[i] - pos, -rotate);
        }
        for (int i = 0; i < restPolygon.Length; i++)
        {
            restPolygon[i] = ShapePoint.Rotate(restPolygon[i] - pos, -rotate);
        }

        obstacle.ReplaceShapeInfo(removePolygon, null, obstacle.shapeInfo.originArea, SlashMath.PolyArea(removePolygon));
        obstacle.ReplaceCutInfo(obstacle.mainShape.OriginVetices, restPolygon, from3, to3, isSlashRemovePart, hasRemovedCurve);
    }

    bool CheckStartPointInMainShape()
	{
		// Tests the current pointer position, not where the touch began.
		return SlashMath.PointInPolygon(inputService.CurPos, this.mainShapeEntity.shapeInfo.shapes);
	}

	/// <summary>
	/// Only darts that cannot be sliced are hazards here, and they are hit with their full radius
	/// rather than the 70% used when slicing.
	/// </summary>
	bool CheckStarsCollides()
	{
		 
        Vector2 intersectionPoint;
        foreach (var entity in darts.GetEntities())
        {
            if (entity.dartSlash.CanSlash)
                continue;
            if (SlashMath.CircleCollidesSegment(entity.position.Position,
                entity.dartInfo.Radius, inputService.LastPos, inputService.CurPos, out intersectionPoint))
            {
                if (contexts.gameInfo.hasItemShield && contexts.gameInfo.itemShield.Count > 0)
                {
                    logService.Debug("-------------------> 切到不可切割手里剑 ，{0}<-------------------", Time.frameCount);

                    SubItemShield();
                    return true;
                }

                //不可切割的镖 切到后
                if (contexts.gameInfo.stateInfo.State == BattleState.Battle_Running)
                {
                    // Outside Battle_Running the dart still invalidates the stroke, but no loss is
                    // applied.
                    entity.ReplaceColor(Color.red);
                    BattleOver();
                    gameInfoEntity.ReplaceGameTips(new TipsInfo(entity.position.Position, Vector2.zero, TipsType.DeadDart));
                    soundService.PlaySound("Effect_Battle_SliceStar");

                    logService.Debug("intersection lose. last : {0} curr : {1}", inputService.LastPos, inputService.CurPos);
                }

                return true;
            }
        }
        return false;
	}

    private void SubItemShield()
    {
        Clear();
        GameInfoContext gameInfoContext = contexts.gameInfo;
        // The pre-decrement writes the reduced count into the component before it is passed on, so
        // 2 shields become 1.
        gameInfoContext.ReplaceItemShield(false, --gameInfoContext.itemShield.Count);

        logService.Debug("-------------------> 使用盾 ，{0}<-------------------", Time.frameCount);
    }

    private void BattleOver()
    {
        Clear();
        gameInfoEntity.ReplaceStateInfo(BattleState.Battle_Lose);
        logService.Debug("-------------------> 游戏失败 ，{0}<-------------------", Time.frameCount);
    }

    private void Clear()
    {
        this.slashInfoComponent.Status = SlashStatus.Normal;
        slashInfoComponent.FirstIntersectionTime = 0;
        // Also clears the intersection list that CheckIntersectionSystem builds, so the next slash
        // starts empty.
        inputEntity.intersection.IntList.Clear();
        inputEntity.intersection.LastPoint = IntersectionPoint.zero;
    }
}
