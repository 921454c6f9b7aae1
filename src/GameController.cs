/*
 * Runs a battle. It owns the Entitas systems and the shared services and advances them from Update
 * according to a BattleState kept on the game info entity. UI and item events, subscribed in Awake
 * and released in OnDestroy, change that state: start, pause, resume, relive, win, restart and
 * quit. Execute and Cleanup run once in Init, every frame in Running and PreEnd, and one last time
 * in None before the controller destroys itself. The overrides report dart and obstacle counts and
 * whether the battle runs, and they shake the shape container.
 */
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Entitas;
using Entitas.Unity;
using Entitas.VisualDebugging.Unity;
using GameFramework.Event;
using BralaVik;
using static BralaVik.Logic;
using iSlash;
using UnityEngine;

public class GameController : BaseController
{
    private Contexts contexts;
    private Systems _systems;
    public Camera camera;

    public Transform ShapeContainer;
    public Transform EdgeInShape;
    public Transform ObstacleInShape;
    public Transform DartInShape;

    public Services services = Services.Singleton;

    /// <summary>
    /// isDead decides whether PreEnd offers relive; isPreEnd starts the slow-down only once;
    /// firstUpdate limits Init to a single system tick.
    /// </summary>
    private bool isDead;
    private bool isPreEnd;
    private bool firstUpdate;

    public int CurrentLvId { get; set; }

    private Shake mMainShapeShake;

    private GameInfoEntity GameInfoEntity;

    public void Init()
    {
        isDead = false;
        isPreEnd = false;
        firstUpdate = true;
        contexts = Contexts.sharedInstance;
        services.Initialize(contexts, this);

        _systems = new GameSystems(contexts, this);
        _systems.Initialize();
        // Update and the UI handlers read this cached entity; isRunning treats a null cache as not
        // running.
        GameInfoEntity = contexts.gameInfo.stateInfoEntity;
        GameInfoEntity.ReplaceStateInfo(BattleState.Battle_Init);
    }

    private void OnDestroy()
    {
        GameEntry.Event.Unsubscribe(UItoGameEvent.EventId, OnUIMessage);
        GameEntry.Event.Unsubscribe(UseItemToGameEvent.EventId, OnUseItemMessage);
        // Reactive systems are cleared before TearDown; afterwards the systems reference is
        // dropped and the services are destroyed.
        _systems.ClearReactiveSystems();
        _systems.TearDown();
        if (GameEntry.Base.EditorResourceMode)
        {
            // In editor resource mode the systems are a DebugSystems, and its visual-debug
            // GameObject is destroyed as well.
            DebugSystems debugSystems = (DebugSystems)_systems;
            if (debugSystems != null)
            {
                Destroy(debugSystems.gameObject);
            }
        }
        _systems = null;
        services.Destroy();
    }

    private void Awake()
    {
        // Subscribed in Awake, before Start runs Init.
        GameEntry.Event.Subscribe(UItoGameEvent.EventId, OnUIMessage);
        GameEntry.Event.Subscribe(UseItemToGameEvent.EventId, OnUseItemMessage);
    }

    // Use this for initialization
    private void Start()
    {
        Init();
    }

    private void Update()
    {
        switch (GameInfoEntity.stateInfo.State)
        {
            case BattleState.Battle_Init:
                // Init ticks the systems once; later frames wait until UIStart switches the state
                // to Running.
                if (firstUpdate)
                {
                    firstUpdate = false;
                    UpdateSystem();
                }

                break;
            case BattleState.Battle_Running:
                UpdateSystem();
                break;
            case BattleState.Battle_Lose:
                // Lose lasts one frame: it records the death and moves to PreEnd.
                this.isDead = true;
                contexts.gameInfo.ReplaceStateInfo(BattleState.Battle_PreEnd);
                break;
            case BattleState.Battle_Pause:
                break;
            case BattleState.Battle_PreEnd:
                if (!this.isPreEnd)
                {
                    isPreEnd = true;
                    float scaleTime = 1;
                    // Time speed is tweened from 1 to 0 over one second with InSine;
                    // SetUpdate(true) makes the tween ignore Unity's time scale.
                    DOTween.To(() => scaleTime, x => scaleTime = x, 0, 1).SetEase(Ease.InSine).SetAutoKill().SetUpdate(true).OnUpdate(() =>
                    {
                        services.TimeService.SetTimeSpeed(scaleTime);
                    });

                }
                else if (services.TimeService.GetTimeSpeed() == 0.0f)
                {
                    services.TimeService.SetTimeSpeed(1);
                    if (this.isDead)
                    {
                        if (!Services.Singleton.GameService.CanReLive())
                        {
                            GameInfoEntity.ReplaceStateInfo(BattleState.Battle_End);
                        }
                        else
                        {
                            GameInfoEntity.ReplaceStateInfo(BattleState.Battle_WaitRelive);
                        }
                    }
                    else
                    {
                        GameInfoEntity.ReplaceStateInfo(BattleState.Battle_End);
                    }
                }
                // Systems keep ticking throughout PreEnd, at the shrinking time speed.
                UpdateSystem();
                break;
            case BattleState.Battle_WaitRelive:
                break;
            case BattleState.Battle_End:
                break;
            case BattleState.Battle_None:
                // An input entity flagged Clean is created, the systems run one last time, and
                // then the controller's GameObject is destroyed.
                contexts.input.CreateEntity().isClean = true;
                UpdateSystem();
                Destroy(this.gameObject);
                break;
            default:
                // Any state not listed throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnUseItemMessage(object sender, GameEventArgs args)
    {
        var e = (UseItemToGameEvent)args;
        if (e == null)
        {
            return;
        }

        ItemInfo itemInfo = new ItemInfo();
        itemInfo.ID = e.itemID;
        var context = Contexts.sharedInstance.game;
        // Entities keyed item_<id> from earlier uses get Destroyed once each, and a fresh entity
        // with that key is created, so after the call only the new one lacks Destroyed.
        var entities = context.GetEntitiesWithItemInfo(string.Format("item_{0}", itemInfo.ID));
        foreach (var entity in entities)
        {
            if (!entity.hasDestroyed)
                entity.AddDestroyed(DestroyType.NormalDestroy);
        }

        var itemEntity = context.CreateEntity();
        itemEntity.AddItemInfo(string.Format("item_{0}", itemInfo.ID), itemInfo);
    }

    void UpdateSystem()
    {
        _systems.Execute();
        _systems.Cleanup();
    }

    private void OnUIMessage(object sender, GameEventArgs e)
    {
        var ne = (UItoGameEvent)e;
        if (ne == null)
        {
            return;
        }

        switch (ne.State)
        {
            case BridgeState.UIStart:
                // The tutorial is built from the level's shape data before the battle switches to
                // Running.
                TutorialCreatorUtility.CreateTutorial(contexts, Services.Singleton.GameService, Services.Singleton.LevelDataService.GetLevelSharpesData());
                GameInfoEntity.ReplaceStateInfo(BattleState.Battle_Running);
                break;
            case BridgeState.UIPause:
                // Pause is honored only from Running: the current time speed is saved on the Pause
                // component, then time stops.
                if (GameInfoEntity.stateInfo.State != BattleState.Battle_Running)
                {
                    return;
                }
                GameInfoEntity.ReplacePause(services.TimeService.GetTimeSpeed());
                services.TimeService.SetTimeSpeed(0);
                GameInfoEntity.ReplaceStateInfo(BattleState.Battle_Pause);
                break;
            case BridgeState.UIResume:
                // Resume is honored only from Pause and restores the saved time speed.
                if (GameInfoEntity.stateInfo.State != BattleState.Battle_Pause)
                {
                    return;
                }
                float oldTimeScale = GameInfoEntity.pause.OldTimeScale;
                services.TimeService.SetTimeSpeed(oldTimeScale);
                GameInfoEntity.ReplaceStateInfo(BattleState.Battle_Running);
                break;
            case BridgeState.UIRestart:
                // Restart and Quit both go to None, which Update handles with a final tick and
                // self-destruction.
                PreFinish();
                break;
            case BridgeState.UIQuit:
                PreFinish();
                break;
            case BridgeState.UIRelive:
                // Relive returns to Running and clears isPreEnd, so a later PreEnd starts a new
                // slow-down.
                Relive();
                break;
            case BridgeState.UIWinner:
                // A win clears isDead, so PreEnd ends the battle instead of offering relive.
                this.isDead = false;
                GameInfoEntity.ReplaceStateInfo(BattleState.Battle_PreEnd);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // Services learn the resulting state after each handled message; the early returns in
        // pause and resume skip this.
        services.OnStateInfo(GameInfoEntity.stateInfo.State);
    }

    void PreFinish()
    {
        GameInfoEntity.ReplaceStateInfo(BattleState.Battle_None);
    }

    void Relive()
    {
        GameInfoEntity.ReplaceStateInfo(BattleState.Battle_Running);
        this.isPreEnd = false;
    }

    public override bool isRunning()
    {
        if (GameInfoEntity == null || !GameInfoEntity.hasStateInfo)
        {
            return false;
        }
        return GameInfoEntity.stateInfo.State == BattleState.Battle_Running;
    }

    public override int GetGameInfo(GameInfoType type)
    {
        // Before Init this returns 0. Obstacles are shape entities without MainInfo, hit obstacles
        // also carry ShapeHurt, and unlisted types give 0.
        if (contexts == null)
        {
            return 0;
        }

        switch (type)
        {
            case GameInfoType.DartCount:
                return contexts.game.GetEntities(GameMatcher.DartInfo).Length;
            case GameInfoType.ObstacleCount:
                return contexts.game.GetEntities(GameMatcher
                .AllOf(GameMatcher.ShapeInfo)
                .NoneOf(GameMatcher.MainInfo)).Length;
            case GameInfoType.HitObstacleCount:
                return contexts.game.GetEntities(GameMatcher
                   .AllOf(GameMatcher.ShapeInfo, GameMatcher.ShapeHurt)
                   .NoneOf(GameMatcher.MainInfo)).Length;
        }
        return 0;
    }

    public override void Shake(float magnitude, float time, bool shakeBackground,
                               float maxMagnitudeTime, bool useUnscaledTime)
    {
        // The Shake component is looked up on first use and cached; without one on ShapeContainer
        // the call does nothing.
        if (this.mMainShapeShake == null)
        {
            this.mMainShapeShake = ShapeContainer.gameObject.GetComponent<Shake>();
        }
        if (this.mMainShapeShake == null)
        {
            return;
        }

        this.mMainShapeShake.StartShake(magnitude, time, maxMagnitudeTime, useUnscaledTime);
    }
}
