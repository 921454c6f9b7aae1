/// <summary>
/// Gives typed access to the components of the GameInfo context, addressed by slot indices from
/// GameInfoComponentsLookup. The data components follow one pattern. Add gets an instance through
/// CreateComponent, which reuses a pooled one when available, fills its fields before attaching it,
/// and throws if the slot is taken. Replace fills an instance the same way and swaps it in, or
/// attaches it if the slot is empty. Listener components hold a list of observers. Their
/// single-observer Add and Remove overloads edit that list and then route the change through the
/// Replace path. Teardown is a flag set through a boolean property.
/// </summary>
public sealed class GameInfoEntity : Entitas.Entity, IAssetEntity, ITeardownEntity, IViewEntity {

    public GameInfoEntity() {
    }

    /// <summary>
    /// Entitas GetComponent yields null for an empty slot, so this returns null unless hasAsset is
    /// true.
    /// </summary>
    public AssetComponent asset { get { return (AssetComponent)GetComponent(GameInfoComponentsLookup.Asset); } }
    public bool hasAsset { get { return HasComponent(GameInfoComponentsLookup.Asset); } }

    /// <summary>
    /// The name is set before AddComponent, so the component is attached already filled; calling
    /// this when Asset is present throws.
    /// </summary>
    public void AddAsset(string newAssetName) {
        var index = GameInfoComponentsLookup.Asset;
        var component = CreateComponent<AssetComponent>(index);
        component.AssetName = newAssetName;
        AddComponent(index, component);
    }

    /// <summary>
    /// ReplaceComponent attaches the component when the slot is empty, so this acts as
    /// add-or-update.
    /// </summary>
    public void ReplaceAsset(string newAssetName) {
        var index = GameInfoComponentsLookup.Asset;
        var component = CreateComponent<AssetComponent>(index);
        component.AssetName = newAssetName;
        ReplaceComponent(index, component);
    }

    public void RemoveAsset() {
        // Entitas throws when removing a component the entity does not have.
        RemoveComponent(GameInfoComponentsLookup.Asset);
    }

    public GameInfoTeardownListenerComponent gameInfoTeardownListener { get { return (GameInfoTeardownListenerComponent)GetComponent(GameInfoComponentsLookup.GameInfoTeardownListener); } }
    public bool hasGameInfoTeardownListener { get { return HasComponent(GameInfoComponentsLookup.GameInfoTeardownListener); } }

    /// <summary>
    /// The component keeps the given list reference rather than a copy, so later edits to that list
    /// are seen through the component.
    /// </summary>
    public void AddGameInfoTeardownListener(System.Collections.Generic.List<IGameInfoTeardownListener> newValue) {
        var index = GameInfoComponentsLookup.GameInfoTeardownListener;
        var component = CreateComponent<GameInfoTeardownListenerComponent>(index);
        component.value = newValue;
        AddComponent(index, component);
    }

    public void ReplaceGameInfoTeardownListener(System.Collections.Generic.List<IGameInfoTeardownListener> newValue) {
        var index = GameInfoComponentsLookup.GameInfoTeardownListener;
        var component = CreateComponent<GameInfoTeardownListenerComponent>(index);
        component.value = newValue;
        ReplaceComponent(index, component);
    }

    public void RemoveGameInfoTeardownListener() {
        RemoveComponent(GameInfoComponentsLookup.GameInfoTeardownListener);
    }

    /// <summary>
    /// Reuses the attached list when present, appends, then replaces the component holding that
    /// same list. For example, with [a] attached, adding b gives [a, b]. Adding the same observer
    /// twice lists it twice.
    /// </summary>
    public void AddGameInfoTeardownListener(IGameInfoTeardownListener value) {
        var listeners = hasGameInfoTeardownListener
            ? gameInfoTeardownListener.value
            : new System.Collections.Generic.List<IGameInfoTeardownListener>();
        listeners.Add(value);
        ReplaceGameInfoTeardownListener(listeners);
    }

    /// <summary>
    /// Needs the component to be attached, or reading value throws. List.Remove drops only the
    /// first match. For example, [b] minus b empties the list and removes the component; passing
    /// false instead keeps an empty list attached.
    /// </summary>
    public void RemoveGameInfoTeardownListener(IGameInfoTeardownListener value, bool removeComponentWhenEmpty = true) {
        var listeners = gameInfoTeardownListener.value;
        listeners.Remove(value);
        if (removeComponentWhenEmpty && listeners.Count == 0) {
            RemoveGameInfoTeardownListener();
        } else {
            ReplaceGameInfoTeardownListener(listeners);
        }
    }

    public GameTipsComponent gameTips { get { return (GameTipsComponent)GetComponent(GameInfoComponentsLookup.GameTips); } }
    public bool hasGameTips { get { return HasComponent(GameInfoComponentsLookup.GameTips); } }

    /// <summary>
    /// Stores a single TipsInfo, following the same add pattern as Asset.
    /// </summary>
    public void AddGameTips(TipsInfo newTipInfo) {
        var index = GameInfoComponentsLookup.GameTips;
        var component = CreateComponent<GameTipsComponent>(index);
        component.TipInfo = newTipInfo;
        AddComponent(index, component);
    }

    public void ReplaceGameTips(TipsInfo newTipInfo) {
        var index = GameInfoComponentsLookup.GameTips;
        var component = CreateComponent<GameTipsComponent>(index);
        component.TipInfo = newTipInfo;
        ReplaceComponent(index, component);
    }

    public void RemoveGameTips() {
        RemoveComponent(GameInfoComponentsLookup.GameTips);
    }

    public GameTipsListenerComponent gameTipsListener { get { return (GameTipsListenerComponent)GetComponent(GameInfoComponentsLookup.GameTipsListener); } }
    public bool hasGameTipsListener { get { return HasComponent(GameInfoComponentsLookup.GameTipsListener); } }

    /// <summary>
    /// Follows the same list-reference rule as the teardown listener list.
    /// </summary>
    public void AddGameTipsListener(System.Collections.Generic.List<IGameTipsListener> newValue) {
        var index = GameInfoComponentsLookup.GameTipsListener;
        var component = CreateComponent<GameTipsListenerComponent>(index);
        component.value = newValue;
        AddComponent(index, component);
    }

    public void ReplaceGameTipsListener(System.Collections.Generic.List<IGameTipsListener> newValue) {
        var index = GameInfoComponentsLookup.GameTipsListener;
        var component = CreateComponent<GameTipsListenerComponent>(index);
        component.value = newValue;
        ReplaceComponent(index, component);
    }

    public void RemoveGameTipsListener() {
        RemoveComponent(GameInfoComponentsLookup.GameTipsListener);
    }

    /// <summary>
    /// Follows the same append-then-replace steps as the teardown listener overload, so duplicates
    /// are kept.
    /// </summary>
    public void AddGameTipsListener(IGameTipsListener value) {
        var listeners = hasGameTipsListener
            ? gameTipsListener.value
            : new System.Collections.Generic.List<IGameTipsListener>();
        listeners.Add(value);
        ReplaceGameTipsListener(listeners);
    }

    /// <summary>
    /// Also needs the component to be attached; it removes the component only when the list empties
    /// and removeComponentWhenEmpty is true.
    /// </summary>
    public void RemoveGameTipsListener(IGameTipsListener value, bool removeComponentWhenEmpty = true) {
        var listeners = gameTipsListener.value;
        listeners.Remove(value);
        if (removeComponentWhenEmpty && listeners.Count == 0) {
            RemoveGameTipsListener();
        } else {
            ReplaceGameTipsListener(listeners);
        }
    }

    public ItemShieldComponent itemShield { get { return (ItemShieldComponent)GetComponent(GameInfoComponentsLookup.ItemShield); } }
    public bool hasItemShield { get { return HasComponent(GameInfoComponentsLookup.ItemShield); } }

    /// <summary>
    /// Add and Count are both written on every call, so a change to one must still pass the other's
    /// current value.
    /// </summary>
    public void AddItemShield(bool newAdd, int newCount) {
        var index = GameInfoComponentsLookup.ItemShield;
        var component = CreateComponent<ItemShieldComponent>(index);
        component.Add = newAdd;
        component.Count = newCount;
        AddComponent(index, component);
    }

    /// <summary>
    /// The component is rebuilt from both arguments, so omitting nothing here is the only way to
    /// keep the existing count.
    /// </summary>
    public void ReplaceItemShield(bool newAdd, int newCount) {
        var index = GameInfoComponentsLookup.ItemShield;
        var component = CreateComponent<ItemShieldComponent>(index);
        component.Add = newAdd;
        component.Count = newCount;
        ReplaceComponent(index, component);
    }

    public void RemoveItemShield() {
        RemoveComponent(GameInfoComponentsLookup.ItemShield);
    }

    public ItemShieldListenerComponent itemShieldListener { get { return (ItemShieldListenerComponent)GetComponent(GameInfoComponentsLookup.ItemShieldListener); } }
    public bool hasItemShieldListener { get { return HasComponent(GameInfoComponentsLookup.ItemShieldListener); } }

    public void AddItemShieldListener(System.Collections.Generic.List<IItemShieldListener> newValue) {
        var index = GameInfoComponentsLookup.ItemShieldListener;
        var component = CreateComponent<ItemShieldListenerComponent>(index);
        component.value = newValue;
        AddComponent(index, component);
    }

    public void ReplaceItemShieldListener(System.Collections.Generic.List<IItemShieldListener> newValue) {
        var index = GameInfoComponentsLookup.ItemShieldListener;
        var component = CreateComponent<ItemShieldListenerComponent>(index);
        component.value = newValue;
        ReplaceComponent(index, component);
    }

    public void RemoveItemShieldListener() {
        RemoveComponent(GameInfoComponentsLookup.ItemShieldListener);
    }

    /// <summary>
    /// A listener added here goes into the existing list when one is attached; otherwise a new list
    /// is started.
    /// </summary>
    public void AddItemShieldListener(IItemShieldListener value) {
        var listeners = hasItemShieldListener
            ? itemShieldListener.value
            : new System.Collections.Generic.List<IItemShieldListener>();
        listeners.Add(value);
        ReplaceItemShieldListener(listeners);
    }

    /// <summary>
    /// When the last observer goes and removeComponentWhenEmpty is true, the component is removed;
    /// otherwise the shortened list is replaced in.
    /// </summary>
    public void RemoveItemShieldListener(IItemShieldListener value, bool removeComponentWhenEmpty = true) {
        var listeners = itemShieldListener.value;
        listeners.Remove(value);
        if (removeComponentWhenEmpty && listeners.Count == 0) {
            RemoveItemShieldListener();
        } else {
            ReplaceItemShieldListener(listeners);
        }
    }

    public PauseComponent pause { get { return (PauseComponent)GetComponent(GameInfoComponentsLookup.Pause); } }
    public bool hasPause { get { return HasComponent(GameInfoComponentsLookup.Pause); } }

    /// <summary>
    /// Holds the single float the caller passes as OldTimeScale; this entity neither reads nor
    /// applies it.
    /// </summary>
    public void AddPause(float newOldTimeScale) {
        var index = GameInfoComponentsLookup.Pause;
        var component = CreateComponent<PauseComponent>(index);
        component.OldTimeScale = newOldTimeScale;
        AddComponent(index, component);
    }

    public void ReplacePause(float newOldTimeScale) {
        var index = GameInfoComponentsLookup.Pause;
        var component = CreateComponent<PauseComponent>(index);
        component.OldTimeScale = newOldTimeScale;
        ReplaceComponent(index, component);
    }

    public void RemovePause() {
        RemoveComponent(GameInfoComponentsLookup.Pause);
    }

    public SliceInfoComponent sliceInfo { get { return (SliceInfoComponent)GetComponent(GameInfoComponentsLookup.SliceInfo); } }
    public bool hasSliceInfo { get { return HasComponent(GameInfoComponentsLookup.SliceInfo); } }

    /// <summary>
    /// Both areas are stored together on one component.
    /// </summary>
    public void AddSliceInfo(float newCurrentArea, float newTotalArea) {
        var index = GameInfoComponentsLookup.SliceInfo;
        var component = CreateComponent<SliceInfoComponent>(index);
        component.CurrentArea = newCurrentArea;
        component.TotalArea = newTotalArea;
        AddComponent(index, component);
    }

    /// <summary>
    /// Both areas are passed every time. Updating CurrentArea alone, for example from 40 to 55 with
    /// TotalArea 100, still needs 100 passed again.
    /// </summary>
    public void ReplaceSliceInfo(float newCurrentArea, float newTotalArea) {
        var index = GameInfoComponentsLookup.SliceInfo;
        var component = CreateComponent<SliceInfoComponent>(index);
        component.CurrentArea = newCurrentArea;
        component.TotalArea = newTotalArea;
        ReplaceComponent(index, component);
    }

    public void RemoveSliceInfo() {
        RemoveComponent(GameInfoComponentsLookup.SliceInfo);
    }

    public SliceInfoListenerComponent sliceInfoListener { get { return (SliceInfoListenerComponent)GetComponent(GameInfoComponentsLookup.SliceInfoListener); } }
    public bool hasSliceInfoListener { get { return HasComponent(GameInfoComponentsLookup.SliceInfoListener); } }

    /// <summary>
    /// Same list-holding component as the other listeners, keyed by the SliceInfoListener slot.
    /// </summary>
    public void AddSliceInfoListener(System.Collections.Generic.List<ISliceInfoListener> newValue) {
        var index = GameInfoComponentsLookup.SliceInfoListener;
        var component = CreateComponent<SliceInfoListenerComponent>(index);
        component.value = newValue;
        AddComponent(index, component);
    }

    public void ReplaceSliceInfoListener(System.Collections.Generic.List<ISliceInfoListener> newValue) {
        var index = GameInfoComponentsLookup.SliceInfoListener;
        var component = CreateComponent<SliceInfoListenerComponent>(index);
        component.value = newValue;
        ReplaceComponent(index, component);
    }

    public void RemoveSliceInfoListener() {
        RemoveComponent(GameInfoComponentsLookup.SliceInfoListener);
    }

    /// <summary>
    /// Appends to the attached list or starts a new one, then replaces the component.
    /// </summary>
    public void AddSliceInfoListener(ISliceInfoListener value) {
        var listeners = hasSliceInfoListener
            ? sliceInfoListener.value
            : new System.Collections.Generic.List<ISliceInfoListener>();
        listeners.Add(value);
        ReplaceSliceInfoListener(listeners);
    }

    /// <summary>
    /// Removal follows the same first-match and empty-list rules as the other listener overloads.
    /// </summary>
    public void RemoveSliceInfoListener(ISliceInfoListener value, bool removeComponentWhenEmpty = true) {
        var listeners = sliceInfoListener.value;
        listeners.Remove(value);
        if (removeComponentWhenEmpty && listeners.Count == 0) {
            RemoveSliceInfoListener();
        } else {
            ReplaceSliceInfoListener(listeners);
        }
    }

    public StateInfoComponent stateInfo { get { return (StateInfoComponent)GetComponent(GameInfoComponentsLookup.StateInfo); } }
    public bool hasStateInfo { get { return HasComponent(GameInfoComponentsLookup.StateInfo); } }

    /// <summary>
    /// Stores one BattleState value; Replace swaps in a component holding the new state.
    /// </summary>
    public void AddStateInfo(BattleState newState) {
        var index = GameInfoComponentsLookup.StateInfo;
        var component = CreateComponent<StateInfoComponent>(index);
        component.State = newState;
        AddComponent(index, component);
    }

    public void ReplaceStateInfo(BattleState newState) {
        var index = GameInfoComponentsLookup.StateInfo;
        var component = CreateComponent<StateInfoComponent>(index);
        component.State = newState;
        ReplaceComponent(index, component);
    }

    public void RemoveStateInfo() {
        RemoveComponent(GameInfoComponentsLookup.StateInfo);
    }

    public StateInfoListenerComponent stateInfoListener { get { return (StateInfoListenerComponent)GetComponent(GameInfoComponentsLookup.StateInfoListener); } }
    public bool hasStateInfoListener { get { return HasComponent(GameInfoComponentsLookup.StateInfoListener); } }

    /// <summary>
    /// Same list-holding pattern, for StateInfo observers.
    /// </summary>
    public void AddStateInfoListener(System.Collections.Generic.List<IStateInfoListener> newValue) {
        var index = GameInfoComponentsLookup.StateInfoListener;
        var component = CreateComponent<StateInfoListenerComponent>(index);
        component.value = newValue;
        AddComponent(index, component);
    }

    public void ReplaceStateInfoListener(System.Collections.Generic.List<IStateInfoListener> newValue) {
        var index = GameInfoComponentsLookup.StateInfoListener;
        var component = CreateComponent<StateInfoListenerComponent>(index);
        component.value = newValue;
        ReplaceComponent(index, component);
    }

    public void RemoveStateInfoListener() {
        RemoveComponent(GameInfoComponentsLookup.StateInfoListener);
    }

    /// <summary>
    /// Appends to the attached list or starts a new one, then replaces the component.
    /// </summary>
    public void AddStateInfoListener(IStateInfoListener value) {
        var listeners = hasStateInfoListener
            ? stateInfoListener.value
            : new System.Collections.Generic.List<IStateInfoListener>();
        listeners.Add(value);
        ReplaceStateInfoListener(listeners);
    }

    /// <summary>
    /// Needs the listener component attached; an emptied list removes it unless
    /// removeComponentWhenEmpty is false.
    /// </summary>
    public void RemoveStateInfoListener(IStateInfoListener value, bool removeComponentWhenEmpty = true) {
        var listeners = stateInfoListener.value;
        listeners.Remove(value);
        if (removeComponentWhenEmpty && listeners.Count == 0) {
            RemoveStateInfoListener();
        } else {
            ReplaceStateInfoListener(listeners);
        }
    }

    /// <summary>
    /// A single shared instance, created once, used whenever the Teardown pool is empty; every
    /// entity that takes it holds the same object.
    /// </summary>
    static readonly TeardownComponent teardownComponent = new TeardownComponent();

    public bool isTeardown {
        // True when the Teardown slot is occupied.
        get { return HasComponent(GameInfoComponentsLookup.Teardown); }
        set {
            // Acts only on a real change, so setting true twice never hits AddComponent's
            // already-present error, and setting false when absent never hits RemoveComponent's
            // error.
            if (value != isTeardown) {
                var index = GameInfoComponentsLookup.Teardown;
                if (value) {
                    var componentPool = GetComponentPool(index);
                    // Reuses an instance returned to this slot's pool by an earlier removal;
                    // otherwise falls back to the shared static one.
                    var component = componentPool.Count > 0
                            ? componentPool.Pop()
                            : teardownComponent;

                    AddComponent(index, component);
                } else {
                    // Removal returns the component to the slot's pool, where the next set to true
                    // can pop it.
                    RemoveComponent(index);
                }
            }
        }
    }
}
