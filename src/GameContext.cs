/// <summary>
/// Holds the entities of the Game context and exposes the components meant to exist at most once as
/// context-level accessors. Each unique component lives on its own entity, found through the group
/// for that component's matcher, whose GetSingleEntity returns null when the group is empty. For
/// components that carry data, Set creates the entity and throws if one exists, Replace creates or
/// updates, and Remove destroys the whole entity. ItemPowerBlade is a flag switched on and off
/// through a boolean property instead. The component accessors dereference the entity without a
/// null test, so callers test the has-property first.
/// </summary>
public sealed class GameContext : Entitas.Context<GameEntity> {

    /// <summary>
    /// Sizes the context for GameComponentsLookup.TotalComponents component slots, with no
    /// starting creation index. SafeAERC makes retain and release on an entity throw on
    /// mismatched owners.
    /// </summary>
    public GameContext() : base(GameComponentsLookup.TotalComponents, 0, new Entitas.ContextInfo("Game",GameComponentsLookup.componentNames, GameComponentsLookup.componentTypes), (Entitas.IEntity entity) => new Entitas.SafeAERC(entity)) {
    }

    /// <summary>
    /// Null when no entity carries ItemPowerBlade; Entitas throws if the group ever holds more than
    /// one.
    /// </summary>
    public GameEntity itemPowerBladeEntity { get { return GetGroup(GameMatcher.ItemPowerBlade).GetSingleEntity(); } }

    public bool isItemPowerBlade {
        get { return itemPowerBladeEntity != null; }
        set {
            var entity = itemPowerBladeEntity;
            // Acts only when the requested state differs from the current one, so setting true
            // twice leaves one entity, and setting false when none exists does nothing.
            if (value != (entity != null)) {
                if (value) {
                    // Turning the flag on creates a fresh entity that carries only the flag; it is
                    // never added to an existing entity.
                    CreateEntity().isItemPowerBlade = true;
                } else {
                    // Turning the flag off destroys the entity, so any other components placed on
                    // it are lost too.
                    entity.Destroy();
                }
            }
        }
    }

    public GameEntity mainContrllerEntity { get { return GetGroup(GameMatcher.MainContrller).GetSingleEntity(); } }
    /// <summary>
    /// Throws NullReferenceException when no entity exists, because mainContrllerEntity is then
    /// null; test hasMainContrller first.
    /// </summary>
    public MainContrllerComponent mainContrller { get { return mainContrllerEntity.mainContrller; } }
    public bool hasMainContrller { get { return mainContrllerEntity != null; } }

    /// <summary>
    /// Throwing when an entity already exists is what keeps this group to one entity, which
    /// GetSingleEntity relies on.
    /// </summary>
    public GameEntity SetMainContrller(BaseController newController) {
        if (hasMainContrller) {
            throw new Entitas.EntitasException("Could not set MainContrller!\n" + this + " already has an entity with MainContrllerComponent!",
                "You should check if the context already has a mainContrllerEntity before setting it or use context.ReplaceMainContrller().");
        }
        var entity = CreateEntity();
        entity.AddMainContrller(newController);
        return entity;
    }

    public void ReplaceMainContrller(BaseController newController) {
        var entity = mainContrllerEntity;
        if (entity == null) {
            // Delegates to SetMainContrller when the component is absent, so Replace works whether
            // or not it exists yet; the returned entity is not used.
            entity = SetMainContrller(newController);
        } else {
            entity.ReplaceMainContrller(newController);
        }
    }

    public void RemoveMainContrller() {
        // Destroys the entity rather than removing the component, and throws
        // NullReferenceException when none exists.
        mainContrllerEntity.Destroy();
    }

    public GameEntity slashInfoEntity { get { return GetGroup(GameMatcher.SlashInfo).GetSingleEntity(); } }
    public SlashInfoComponent slashInfo { get { return slashInfoEntity.slashInfo; } }
    public bool hasSlashInfo { get { return slashInfoEntity != null; } }

    /// <summary>
    /// Uses the same create-once rule as SetMainContrller, storing the status and the first
    /// intersection time together on one new entity.
    /// </summary>
    public GameEntity SetSlashInfo(SlashStatus newStatus, float newFirstIntersectionTime) {
        if (hasSlashInfo) {
            throw new Entitas.EntitasException("Could not set SlashInfo!\n" + this + " already has an entity with SlashInfoComponent!",
                "You should check if the context already has a slashInfoEntity before setting it or use context.ReplaceSlashInfo().");
        }
        var entity = CreateEntity();
        entity.AddSlashInfo(newStatus, newFirstIntersectionTime);
        return entity;
    }

    /// <summary>
    /// Both values are always passed, whether the existing entity is updated or a new one is
    /// created.
    /// </summary>
    public void ReplaceSlashInfo(SlashStatus newStatus, float newFirstIntersectionTime) {
        var entity = slashInfoEntity;
        if (entity == null) {
            entity = SetSlashInfo(newStatus, newFirstIntersectionTime);
        } else {
            entity.ReplaceSlashInfo(newStatus, newFirstIntersectionTime);
        }
    }

    public void RemoveSlashInfo() {
        slashInfoEntity.Destroy();
    }

    public GameEntity tutorialEntity { get { return GetGroup(GameMatcher.Tutorial).GetSingleEntity(); } }
    public TutorialComponent tutorial { get { return tutorialEntity.tutorial; } }
    public bool hasTutorial { get { return tutorialEntity != null; } }

    /// <summary>
    /// Stores the level ID, the tutorial index and the list on one new entity; it throws if a
    /// Tutorial entity already exists.
    /// </summary>
    public GameEntity SetTutorial(int newLevelID, int newTutorialIndex, System.Collections.Generic.List<TutorialInfo> newTutorialLists) {
        if (hasTutorial) {
            throw new Entitas.EntitasException("Could not set Tutorial!\n" + this + " already has an entity with TutorialComponent!",
                "You should check if the context already has a tutorialEntity before setting it or use context.ReplaceTutorial().");
        }
        var entity = CreateEntity();
        entity.AddTutorial(newLevelID, newTutorialIndex, newTutorialLists);
        return entity;
    }

    /// <summary>
    /// Add-or-update counterpart of SetTutorial, taking the same three arguments.
    /// </summary>
    public void ReplaceTutorial(int newLevelID, int newTutorialIndex, System.Collections.Generic.List<TutorialInfo> newTutorialLists) {
        var entity = tutorialEntity;
        if (entity == null) {
            entity = SetTutorial(newLevelID, newTutorialIndex, newTutorialLists);
        } else {
            entity.ReplaceTutorial(newLevelID, newTutorialIndex, newTutorialLists);
        }
    }

    public void RemoveTutorial() {
        tutorialEntity.Destroy();
    }

    public GameEntity tutorialNotifyEntity { get { return GetGroup(GameMatcher.TutorialNotify).GetSingleEntity(); } }
    public TutorialNotifyComponent tutorialNotify { get { return tutorialNotifyEntity.tutorialNotify; } }
    public bool hasTutorialNotify { get { return tutorialNotifyEntity != null; } }

    /// <summary>
    /// Stores the operation and its object parameter together on one new entity; a second call
    /// before removal throws.
    /// </summary>
    public GameEntity SetTutorialNotify(TutorialOperation newOperation, object newParam) {
        if (hasTutorialNotify) {
            throw new Entitas.EntitasException("Could not set TutorialNotify!\n" + this + " already has an entity with TutorialNotifyComponent!",
                "You should check if the context already has a tutorialNotifyEntity before setting it or use context.ReplaceTutorialNotify().");
        }
        var entity = CreateEntity();
        entity.AddTutorialNotify(newOperation, newParam);
        return entity;
    }

    /// <summary>
    /// When the entity exists, it is updated in place rather than a second entity being created.
    /// </summary>
    public void ReplaceTutorialNotify(TutorialOperation newOperation, object newParam) {
        var entity = tutorialNotifyEntity;
        if (entity == null) {
            entity = SetTutorialNotify(newOperation, newParam);
        } else {
            entity.ReplaceTutorialNotify(newOperation, newParam);
        }
    }

    public void RemoveTutorialNotify() {
        // Destroys the whole entity, and throws NullReferenceException when no TutorialNotify
        // entity exists.
        tutorialNotifyEntity.Destroy();
    }
}
