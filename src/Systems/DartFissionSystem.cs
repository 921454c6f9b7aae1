/*
 * Runs each fission dart through a Normal, Fission, Recovery cycle stored on its DartFission
 * component. Each frame it updates live mothers before children, and both use one shared delta
 * time. The mother's ChildIDs array links the two: Fission writes new children's ids into its zero
 * slots, and Recovery looks them up and flags them to return. UpdateChild then carries flagged
 * children to the mother and destroys them there. Only when no child remains alive in the child
 * role are the slots zeroed and the next split scheduled.
 */
using Entitas;
using UnityEngine;

/// <summary>
/// Fission darts: at StartTime a dart sends out its children one per FissionIntervalTime; RecoveryTime
/// after the split the children turn back one per RecoveryIntervalTime and merge into the mother, and
/// FissionTime later it splits again. Children of a mother that is gone fly on as plain darts.
/// </summary>
public class DartFissionSystem : IInitializeSystem, IExecuteSystem
{
    private GameContext _context;
    private ITimeService _timeService;
    private ILevelDataService _levelDataService;
    private IGroup<GameEntity> _mothers;
    private IGroup<GameEntity> _children;

    public DartFissionSystem(Contexts contexts, ITimeService timeService, ILevelDataService levelDataService)
    {
        _context = contexts.game;
        _timeService = timeService;
        _levelDataService = levelDataService;
    }

    public void Initialize()
    {
        // Groups are fetched here, not in the constructor, so Execute fails on a null group if
        // Initialize has not run first.
        _mothers = _context.GetGroup(GameMatcher.DartFission);
        _children = _context.GetGroup(GameMatcher.DartFissionChild);
    }

    public void Execute()
    {
        float dt = _timeService.DeltaTime();
        // GetEntities gives an array, so creating children or removing components inside the loops
        // does not disturb the iteration.
        foreach (var mother in _mothers.GetEntities())
        {
            // A destroyed mother is skipped; its children find it destroyed in UpdateChild and
            // become plain darts.
            if (!mother.hasDestroyed)
            {
                UpdateMother(mother, dt);
            }
        }
        foreach (var child in _children.GetEntities())
        {
            UpdateChild(child, dt);
        }
    }

    private void UpdateMother(GameEntity mother, float dt)
    {
        // The component's fields are changed in place rather than replaced, so no group or
        // reactive event fires for these state changes; ids is the component's own array, so
        // writing a slot updates the stored ChildIDs.
        DartFissionComponent fission = mother.dartFission;
        int[] ids = fission.ChildIDs;
        switch (fission.Status)
        {
            case FissionDartStatus.Normal:
                if (_timeService.CurTime() >= fission.StartTime)
                {
                    fission.Status = FissionDartStatus.Fission;
                    fission.FissionElapsedTime = 0;
                }
                break;
            case FissionDartStatus.Fission:
                // Slot i is filled once elapsed time reaches i × FissionIntervalTime. With an
                // interval of 0.5 and three slots, children appear at 0, 0.5 and 1.0 seconds, and
                // a long frame can fill several slots at once.
                fission.FissionElapsedTime += dt;
                for (int i = 0; i < ids.Length; i++)
                {
                    // 0 marks a child not sent out yet; the first entities of a level hold the low ids.
                    if (ids[i] == 0 && fission.FissionElapsedTime >= i * fission.FissionIntervalTime)
                    {
                        int childTableID = int.Parse(_levelDataService.GetDartParam(mother.dartInfo.TableID, "ChildTableID"));
                        // The child sits one hierarchy level below its mother, and its entity id
                        // is kept so Recovery can find it later.
                        ids[i] = DartCreatorUtility.CreateDartChild(mother, childTableID, mother.dartInfo.Hierarchy + 1).iD.ID;
                    }
                }
                // RecoveryTime counts from the start of the split, not from the last child. If it
                // ends before every slot is filled, Recovery waits for the last child.
                if (System.Array.IndexOf(ids, 0) < 0 && fission.FissionElapsedTime >= fission.RecoveryTime)
                {
                    fission.Status = FissionDartStatus.Recovery;
                    fission.RecoveryElapsedTime = 0;
                }
                break;
            case FissionDartStatus.Recovery:
                fission.RecoveryElapsedTime += dt;
                bool allBack = true;
                for (int i = 0; i < ids.Length; i++)
                {
                    // Missing, destroyed or released children are skipped and count as back,
                    // whatever removed them.
                    GameEntity child = _context.GetEntityWithID(ids[i]);
                    if (child == null || child.hasDestroyed || !child.hasDartFissionChild)
                    {
                        continue;
                    }
                    allBack = false;
                    // Child i is called back at i × RecoveryIntervalTime after Recovery begins,
                    // and clearing DartMove hands its motion to UpdateChild. With an interval of
                    // 0.3, children 0, 1 and 2 turn back at 0, 0.3 and 0.6 seconds.
                    if (!child.isDartFissionRecovery && fission.RecoveryElapsedTime >= i * fission.RecoveryIntervalTime)
                    {
                        child.isDartFissionRecovery = true;
                        child.isDartMove = false;
                    }
                }
                if (allBack)
                {
                    // Zeroing the slots makes the next Fission create every child anew. With
                    // CurTime 10 and FissionTime 5, the next split starts at 15.
                    System.Array.Clear(ids, 0, ids.Length);
                    fission.Status = FissionDartStatus.Normal;
                    fission.StartTime = _timeService.CurTime() + fission.FissionTime;
                }
                break;
        }
    }

    private void UpdateChild(GameEntity child, float dt)
    {
        GameEntity mother = _context.GetEntityWithID(child.dartFissionChild.MotherComponentID);
        // With no live mother, the child drops its child component and so leaves the children
        // group, which makes this run once. It then moves on its own; this happens even for a
        // destroyed child.
        if (mother == null || mother.hasDestroyed || !mother.hasDartFission)
        {
            child.RemoveDartFissionChild();
            child.isDartFissionRecovery = false;
            child.isDartMove = true;
            return;
        }
        // Only children that have been called back and are not destroyed are moved here.
        if (!child.isDartFissionRecovery || child.hasDestroyed)
        {
            return;
        }
        Vector2 target = mother.position.Position;
        // MoveTowards steps at most Speed × dt and never passes the target. With Speed 4 and dt
        // 0.02, the child moves 0.08 units toward the mother's current position.
        Vector2 pos = Vector2.MoveTowards(child.position.Position, target, child.dartFissionChild.Speed * dt);
        child.ReplacePosition(pos);
        // Once within the mother's radius the child is destroyed, which the mother's Recovery loop
        // counts as back on the next frame.
        if (Vector2.Distance(pos, target) <= mother.dartInfo.Radius)
        {
            child.AddDestroyed(DestroyType.NormalDestroy);
        }
    }
}
