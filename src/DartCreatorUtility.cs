/*
 * Builds dart entities in the game context from level dart table rows, with an optional level XML
 * entry supplying position, angle and path. CreateStandardDart sets position, a velocity from an
 * angle and the row's speed, dart info, asset and flags, then adds components for the dart's type;
 * a Dragon dart chains two children through CreateDartChild. CreateDartChild builds each child
 * with CreateStandardDart and then places it on its mother, so children get the same base setup
 * and an ID from their creation index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BralaVik;
using UnityEngine;

public static class DartCreatorUtility
{
    public static GameEntity CreateStandardDart(int tableID, GameBattleXmlData.DartXmlData dartXmlData = null)
    {
        levelDartData dardData = Logic.Sharpes.GetDardData(tableID);

        GameEntity entity = Contexts.sharedInstance.game.CreateEntity();

        if (dartXmlData != null)
        {
            entity.AddPosition(dartXmlData.Position); //设置位置
        }
        else
        {
            entity.AddPosition(dardData.DartPosition); //设置位置
        }

        float angle = 0; //设置速度和方向
        // Only a positive XML angle is used; with no entry, or an angle of zero or below, a random
        // angle in [0, 360) degrees is drawn.
        if (dartXmlData != null && dartXmlData.Angle > angle)
        {
            angle = dartXmlData.Angle;
        }
        else
        {
            angle = Services.Singleton.RandomService.GetFloat(0, 360);
        }
        // Degrees become a unit direction: 90 gives (cos, sin) ≈ (0, 1), so a speed of 3 gives a
        // velocity of about (0, 3).
        var fAngle = angle*Mathf.Deg2Rad;
        Vector2 vec = Vector2.zero;
        vec.x = Mathf.Cos(fAngle);
        vec.y = Mathf.Sin(fAngle);
        vec = vec.normalized;
        float speed = dardData.DartSpeed;
        entity.AddVelocity(vec*speed);

        // Hierarchy starts at 1 here; CreateDartChild overwrites it for children.
        entity.AddDartInfo(dardData.Id, speed, dardData.DartRadius,1); //设置暗器id
        entity.AddAsset(dardData.DartIcon); //设置图片
        entity.isDartMove = true;
        entity.AddDartSlash(dardData.CanSlash);
        entity.isDartIgnoreObstacle = dardData.IgnoreObstacle;
        // The creation index is the ID that child components store to find their mother.
        entity.AddID(entity.creationIndex);
        switch ((DartType)dardData.DartType)
        {
            case DartType.Doom:
                float curTime = Services.Singleton.TimeService.CurTime();
                // Stores an absolute explode time: a current time of 10 plus an ExplodeTime of 2
                // gives 12.
                entity.AddDartDoom(curTime + dardData.GetFloatParam("ExplodeTime"),
                    dardData.GetFloatParam("ElapsedExplodeTime"), DoomDartStatus.Normal);
                break;
            case DartType.Dragon:
                // Builds a chain: the first child follows this dart at hierarchy 2, and the second
                // follows the first child at hierarchy 3.
                GameEntity dragonChild = CreateDartChild(entity, dardData.GetIntParam("ChildTableID"), 2);
				CreateDartChild(dragonChild, dardData.GetIntParam("ChildTableID2"), 3);
				break;
            case DartType.Path:
                if (dartXmlData==null)
                {
                    throw new Exception("表没配置路径");
                }
                List<Vector2> vec2 = new List<Vector2>();
                // The XML Param lists points as "x,y" pairs joined by ';' and is parsed with the
                // invariant culture; a segment without a comma, or with a bad number, throws.
                string[] pathStrs = dartXmlData.Param.Split(new char[]{';'});
                for (int i = 0; i < pathStrs.Length ; i++)
                {
                    string[] content = pathStrs[i].Split(new char[]{ ','});
                    float x = float.Parse(content[0], CultureInfo.InvariantCulture);
                    float y = float.Parse(content[1], CultureInfo.InvariantCulture);
                    vec2.Add(new Vector2(x,y));
                }
                // Free movement is turned off so the path component drives position, starting
                // toward path point 1 in the From direction.
                entity.isDartMove = false;
                entity.AddPathMove(entity.dartInfo.Speed, vec2,1, MoveFromToStatus.From);
                break;
            case DartType.Fession:
                entity.AddDartFission(Services.Singleton.TimeService.CurTime()+dardData.GetFloatParam("FissionTime"),
                    dardData.GetFloatParam("FissionTime")
                    ,dardData.GetFloatParam("RecoveryTime"),0
                    ,0,dardData.GetFloatParam("FissionIntervalTime"),
                    dardData.GetFloatParam("RecoveryIntervalTime")
                    ,new int[dardData.GetIntParam("ChildCount")],FissionDartStatus.Normal);
                break;
        }

        return entity;
    }

    public static GameEntity CreateDartChild(GameEntity motherEntity, int tableID, int hierarchy)
    {
        levelDartData dardData = Logic.Sharpes.GetDardData(tableID);
        GameEntity childEntity = null;
        switch ((DartType) dardData.DartType)
        {
            case DartType.DoomChild:
                // The child is a full standard dart built from its own row; its hierarchy and
                // position are then taken from the mother.
                childEntity = CreateStandardDart(dardData.Id, null);
                childEntity.dartInfo.Hierarchy = hierarchy;
                childEntity.ReplacePosition(motherEntity.position.Position);
                break;
            case DartType.DragonChild:
                childEntity = CreateStandardDart(dardData.Id, null);
                childEntity.dartInfo.Hierarchy = hierarchy;
                childEntity.ReplaceVelocity(motherEntity.velocity.Value);
                childEntity.ReplacePosition(motherEntity.position.Position);

                // Spacing keeps the two circles touching: radii 0.3 and 0.2 give 0.5.
                float distanceToBrother = motherEntity.dartInfo.Radius + childEntity.dartInfo.Radius;
                childEntity.AddDartDragonChild(motherEntity.iD.ID, distanceToBrother);
                break;
            case DartType.FessionChild:
                childEntity = CreateStandardDart(dardData.Id, null);
                childEntity.dartInfo.Hierarchy = hierarchy;
                childEntity.ReplacePosition(motherEntity.position.Position);
                childEntity.AddDartFissionChild(dardData.GetFloatParam("Speed"), motherEntity.iD.ID);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return childEntity;
    }
}
