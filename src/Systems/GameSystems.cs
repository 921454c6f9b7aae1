using Entitas;

/// <summary>
/// All battle systems in run order: the level build, destroying the entities marked last frame, input
/// and cutting, items, darts, obstacles, view loading, teardown and last the generated event systems.
/// </summary>
public class GameSystems : Feature
{
    public GameSystems(Contexts contexts, GameController controller)
    {
        Services s = Services.Singleton;
        Add(new LevelBuildSystem(contexts, controller, s.LevelDataService));
        Add(new DestroyedSystem(contexts));
        Add(new DestroyFrameSystem(contexts));
        Add(new CheckSlashInfoSystem(contexts));
        Add(new CheckIntersectionSystem(contexts, s.InputService, s.SoundService, s.LogService));
        Add(new ItemHandleSystem(contexts, s.LevelDataService, s.RandomService, s.TimeService, s.LogService, s.SoundService, s.GameService));
        Add(new DartDoomSystem(contexts, s.TimeService, s.LevelDataService));
        Add(new DardToBambooSystem(contexts));
        Add(new DartFissionSystem(contexts, s.TimeService, s.LevelDataService));
        Add(new DartDragonChildMoveSystem(contexts.game, s.TimeService));
        Add(new DartMoveSystem(contexts.game, s.TimeService));
        Add(new PathMoveSystem(contexts.game));
        Add(new ShapeRotateSystem(contexts, s.TimeService));
        Add(new ObstacleSystems(contexts));
        Add(new TutorialNextSystem(contexts.game));
        Add(new CollectDestroySystem(contexts.game));
        Add(new LoadAssetSystem(contexts, s.ResourceService));
        Add(new CleanSystem(contexts));
        Add(new GameEventSystems(contexts));
    }
}
