/*
 * Process-wide holder of the battle services. Initialize must run before use and replaces each
 * service with a new instance; OnStateInfo and Destroy reach the input and time services through
 * casts to AbsService.
 */
using Entitas;

public class Services
{
    public IInputService InputService;

    public IResourceService ResourceService;

    public ILevelDataService LevelDataService;

    public IRandomService RandomService;

    public ITimeService TimeService;

    public IGameService GameService;

    public ILogService LogService;

    public ISoundService SoundService;

    public static Services Singleton = new Services();

    private Services()
    {

    }

    public void Initialize(Contexts contexts, GameController gameController)
    {
        // Input and time services are built from AbsService subclasses, which the casts in
        // OnStateInfo and Destroy rely on.
        InputService = new InputServerice();
        ResourceService = new ResourceService(gameController);
        LevelDataService = new LevelDataService(gameController);
        RandomService = new RandomService();
        TimeService = new UnityTimeService();
        GameService = new GameService();
        LogService = new LogService();
        SoundService = new SoundService();
    }

    public void OnStateInfo(BattleState State)
    {
        ((AbsService)InputService).OnStateInfo(State);
    }

    /// <summary>
    /// Resets the time scale to 1 and detaches the touch handlers.
    /// </summary>
    public void Destroy()
    {
        ((AbsService)TimeService).Destroy();
        ((AbsService)InputService).Destroy();
    }
}
