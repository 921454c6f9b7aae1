/*
 * Drives exploding darts through timed stages: Normal until ExplodeTime, Beeping until
 * ElapsedExplodeTime, then WillExplode. In the last stage a burst effect is spawned, child darts
 * are created from the dart's table row, and the dart is marked destroyed. Status changes on the
 * component in place, so each dart advances at most one stage per frame.
 */
using Entitas;
using UnityEngine;

public class DartDoomSystem : IInitializeSystem, IExecuteSystem
{
    private GameContext _context;
    private IGroup<GameEntity> _booms;
    private ITimeService _timeService;
    private ILevelDataService _levelDataService;
    private Contexts contexts;
    public DartDoomSystem(Contexts contexts, ITimeService timeService, ILevelDataService levelDataService)
    {
        this.contexts = contexts;
        this._context = contexts.game;
        _timeService = timeService;
        _levelDataService = levelDataService;

    }

    public void Initialize()
    {
        _booms = _context.GetGroup(GameMatcher.DartDoom);
    }

    private void CreatChild(GameEntity entity)
    {
        // Both values come from level data as strings, and int.Parse throws if either is not an
        // integer.
        int childCount = int.Parse(_levelDataService.GetDartParam(entity.dartInfo.TableID, "ChildCount"));
        int childTableID = int.Parse(_levelDataService.GetDartParam(entity.dartInfo.TableID, "ChildTableID"));
        for (int i = 0; i < childCount; i++)
        {
            // Each child is created from this dart with childTableID.
            DartCreatorUtility.CreateDartChild(entity, childTableID, 2);
        }
    }

    public void Execute()
    {
        foreach (var entity in _booms.GetEntities())
        {
            DartDoomComponent doom = entity.dartDoom;
            switch (doom.Status)
            {
                case DoomDartStatus.Normal:
                    //到时停止移动为爆炸倒计时
                    if (_timeService.CurTime() - doom.ExplodeTime >= 0)
                    {
                        doom.Status = DoomDartStatus.Beeping;
                        // Adds the current time to ElapsedExplodeTime. A stored 2 at time 10
                        // becomes 12, the time the Beeping stage compares against.
                        doom.ElapsedExplodeTime += _timeService.CurTime();
                        if (entity.isDartMove)
                            entity.isDartMove = false;
                    }
                    break;
                case DoomDartStatus.Beeping:
                    //到时准备爆炸 
                    if (_timeService.CurTime() - doom.ElapsedExplodeTime >= 0)
                    {
                        doom.Status = DoomDartStatus.WillExplode;
                    }
                    break;
                case DoomDartStatus.WillExplode:
                     
                    //爆炸产生分裂 
                    if(!entity.hasDestroyed)
                    {
                        // The hasDestroyed guard stops the effect and children from being spawned
                        // again while the dart waits for removal.
                        RenderEntity effect = contexts.render.CreateEntity();
                        effect.AddAsset("P_SplitDart_Brust");
                        effect.AddPosition(entity.position.Position);
                        effect.AddDestroyFrame(2);
                        CreatChild(entity);
                        entity.AddDestroyed(DestroyType.NormalDestroy);
                    }
                    break;
            }
        }
    }
}
