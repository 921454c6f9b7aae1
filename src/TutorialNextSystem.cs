/*
 * Reacts when TutorialNext is added and destroys the trigger entity. If steps remain, the tutorial
 * advances and an entity is spawned for the new current step. When it is done, every step entity
 * is destroyed, the level's completion flag is saved and the tutorial entity is destroyed.
 */
using System.Collections.Generic;
using Entitas;

public class TutorialNextSystem : ReactiveSystem<GameEntity>
{
    public TutorialNextSystem(IContext<GameEntity> context) : base(context)
    {
    }

    public TutorialNextSystem(ICollector<GameEntity> collector) : base(collector)
    {
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
    {
        return context.CreateCollector(GameMatcher.TutorialNext.Added());
    }

    protected override bool Filter(GameEntity entity)
    {
        return true;
    }

    protected override void Execute(List<GameEntity> entities)
    {
        Contexts contexts = Contexts.sharedInstance;
        foreach (GameEntity entity in entities)
        {
            entity.AddDestroyed(DestroyType.NormalDestroy);

            //BeginFrameSystem 在这一步之前创建的消耗卡的时机 只能下一帧删除
            //所以不能消耗卡下一帧创建下一个步骤 先这里这样处理把
            TutorialComponent tutorialInfo = contexts.game.tutorial;
            if (!tutorialInfo.IsDone())
            {
                tutorialInfo.Next();
                TutorialCreatorUtility.CreateTutorial(tutorialInfo.TutorialLists[tutorialInfo.TutorialIndex]);
            }
            else
            {
                ClearStep();
                // This flag makes TutorialCreatorUtility skip the tutorial for this level next
                // time.
                Services.Singleton.GameService.Save<bool>(string.Format("tutorial_{0}",tutorialInfo.LevelID), true);
				contexts.game.tutorialEntity.AddDestroyed(DestroyType.NormalDestroy);
            }
        }
    }

    protected void ClearStep()
    {
        Contexts contexts = Contexts.sharedInstance;
        GameEntity[] steps = contexts.game.GetEntities(GameMatcher.TutorialStep);
        foreach (GameEntity step in steps)
        {
            // Steps that are already marked are skipped, since Entitas throws when the same
            // component is added twice.
            if (step.hasDestroyed)
                continue;
            step.AddDestroyed(DestroyType.NormalDestroy);
        }
    }
}
