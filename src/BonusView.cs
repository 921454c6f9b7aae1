/*
 * Drives a tappable bonus item. Link reads the item's table row, places it at its start position,
 * loads its icon and plays the drop-in tween. When that tween ends, the item drifts toward the
 * world origin each frame until it leaves the camera view, which marks its entity destroyed. A
 * touch on it while it is active and unselected stops the drift, plays the press tween and fires a
 * use-item event. For item id 6 it also spawns a P_GoldNum effect entity. The touch handler stays
 * hooked only while the component is enabled.
 */
using HedgehogTeam.EasyTouch;
using iSlash;
using UnityEngine;
using Entitas;
using FlyMyCppForUnity;
using BralaVik;
using static BralaVik.Logic;
using Game.GameFramework.Extensions.Resource;
using BralaVik.Utility;
using GameFramework.Event;
using GameFramework.Resource;
using DG.Tweening;

public class BonusView : AbstractView
{
    /// <summary>
    /// isMove starts after the entry tween; isSelected blocks further taps and any later movement.
    /// </summary>
    private bool isMove = false;
    private bool isActive = false;
    private bool isSelected = false;
    private Vector2 vec;
    private DRItems item;
    private GameEntity e;
    private Camera _Camera;
    private ITimeService _timeService;
    public float MoveSpeed;
    public SpriteRenderer _ItemRenderer;
    public SpriteRenderer _CircleRenderer;


    public override void Link(IEntity entity, IContext context)
    {
        base.Link(entity, context);
        _timeService = Services.Singleton.TimeService;
        _Camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        e = (GameEntity)entity;
        item = Items.GetDrItems(e.itemBonus.TableID);
        transform.position = e.itemBonus.InitPosition;
        // Z is forced to -4 whatever z InitPosition had.
        transform.SetPositionZ(-4);
        Reset();
        SetIcon();
        PlayAnimation("DropItem_Start");
    }

    /// <summary>
    /// Visible means in front of the camera (positive dot with its forward) and inside 0..1
    /// viewport on both axes; the dot test rejects points behind the camera that can still project
    /// into range.
    /// </summary>
    public bool IsInView()
    {
        Transform cameraTransform = _Camera.transform;
        Vector2 viewPos = (Vector2)_Camera.WorldToViewportPoint(transform.position);
        Vector3 dir = (transform.position - cameraTransform.position).normalized;
        float dot = Vector3.Dot (cameraTransform.forward, dir);

        if (dot > 0 && viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void Update()
    {
        if (isMove)
        {
            // Drift uses the time service's delta, not Unity's, scaled by MoveSpeed.
            float dt = _timeService.DeltaTime() * MoveSpeed;
            transform.Translate(vec * dt);
            if (!IsInView())
            {
                // Replace rather than Add, so further off-screen frames do not add the component a
                // second time.
                e.ReplaceDestroyed(DestroyType.NormalDestroy);
            }
        }
    }
    void OnEnable()
    {
        SubscribeEvent();
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }
    /// <summary>
    /// Removing a delegate that is not subscribed does nothing, so unsubscribing here after
    /// OnDisable is harmless.
    /// </summary>
    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    private void On_TouchStart(Gesture gesture)
    {
        if (!isActive || isSelected)
        {
            return;
        }

        // EasyTouch reports every touch, so only touches that picked this object count.
        if (gesture.pickedObject != gameObject)
        {
            return;
        }
        if (item.Id == 6)
        {
            var itemCoin = Items.CreateCoinItemNumber(item);
            var entity = Contexts.sharedInstance.render.CreateEntity();
            entity.AddAsset("P_GoldNum");
            entity.AddPosition(transform.position);
            entity.AddItemCoin(itemCoin);
            entity.AddDestroyFrame(2);
        }        
        isMove = false;
        isSelected = true;
        PlayAnimation("DropItem_Press");
        // isSelected is already set, so a later OnInDone leaves the item still.
        GameEntry.Event.Fire(this, new UseItemEvenArgs(item));
    }
    protected virtual void SubscribeEvent()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
    }

    protected virtual void UnsubscribeEvent()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
    }

    void Reset()
    {
        isMove = false;
        isActive = true;
        isSelected = false;
    }

    /// <summary>
    /// Called when the entry animation ends. The direction points at the world origin; it would be
    /// zero if the item starts exactly there. An item already tapped stays still.
    /// </summary>
    public void OnInDone()
    {
        vec = (Vector2.zero - (Vector2) transform.position);
        vec.Normalize();
        isMove = !isSelected;
    }

    public void OnOutDone()
    {
        e.AddDestroyed(DestroyType.NormalDestroy);
    }

    public void PlayAnimation(string animID)
    {
        // Plays every child DOTweenAnimation whose id matches; with no match nothing happens.
        DOTweenAnimation[] doTweenAnimations = this.GetComponentsInChildren<DOTweenAnimation>();
        foreach (var doTweenAnimation in doTweenAnimations)
        {
            if (doTweenAnimation.id == animID)
            {
                doTweenAnimation.DOPlayById(animID);
            }
        }
    }

    private void SetIcon()
    {
        // The sprite is assigned in the callback once the Main atlas has loaded.
        GameEntry.Resource.LoadAsset(Asset.GetAtlasAsset("Main"), new LoadAssetCallbacks(loadAssetSuccess));
    }

    private void loadAssetSuccess(string assetName, object asset, float duration, object userData)
    {
        var sheetPacket = (SpriteSheetPack)asset;
        // item.IconInBottom names the sprite inside the atlas; the icon is shown at a fixed 0.6
        // scale.
        _ItemRenderer.sprite = sheetPacket.GetSpriteByName(item.IconInBottom);
        _ItemRenderer.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
    }
}
