/*
 * Trail effect following a render entity. Link binds the object, registers position, destroyed and
 * teardown listeners and subscribes to game-to-view events; each position update moves the object
 * and emits trail and bubble particles. PowerOn and PowerOff messages swap between the normal and
 * power trail objects, and destroy or teardown both remove all listeners, unsubscribe and destroy
 * the object.
 */
using Entitas;
using Entitas.Unity;
using UnityEngine;
using GameFramework.Event;
using PigeonCoopToolkit.Effects.Trails;
using BralaVik;

public class TrailView : MonoBehaviour, IView, IRenderPositionListener,
    IRenderDestroyedListener, IRenderTeardownListener
{
    public GameObject NormalTrail;

    public GameObject PowerTrail;

    public int EmitNum = 3;

    /// <summary>
    /// Both refer to the active trail and are fetched again on each swap.
    /// </summary>
    private SmoothTrail _mSmooth;

    private ParticleSystem _bubble;

    private bool _isNormal = true;

    public virtual void Link(IEntity entity, IContext context)
    {
        gameObject.Link(entity, context);

        _mSmooth = NormalTrail.GetComponent<SmoothTrail>();
        _bubble = NormalTrail.GetComponentInChildren<ParticleSystem>();

        RenderEntity renderEntity = (RenderEntity)entity;
        renderEntity.AddRenderPositionListener(this);
        renderEntity.AddRenderDestroyedListener(this);
        renderEntity.AddRenderTeardownListener(this);
        transform.position = renderEntity.position.Position;
        _mSmooth.Emit = true;
        // Pairs with the Unsubscribe in Destroyed; the event system keeps calling this handler
        // until then.
        BralaVik.GameEntry.Event.Subscribe(GameToViewEvent.EventId, OnGameMessage);
    }

    private void OnGameMessage(object sender, GameEventArgs e)
    {
        GameToViewEvent mEvent = e as GameToViewEvent;
        // Messages that are not a GameToViewEvent are ignored.
        if (mEvent == null)
        {
            return;
        }
        if (mEvent.viewInfo == GameToViewInfo.PowerOn)
        {
            _isNormal = false;
            NormalTrail.SetActive(false);
            PowerTrail.SetActive(true);
            _mSmooth = PowerTrail.GetComponent<SmoothTrail>();
            _bubble = PowerTrail.GetComponentInChildren<ParticleSystem>();
        }
        else if (mEvent.viewInfo == GameToViewInfo.PowerOff)
        {
            _isNormal = true;
            NormalTrail.SetActive(true);
            PowerTrail.SetActive(false);
            _mSmooth = NormalTrail.GetComponent<SmoothTrail>();
            _bubble = NormalTrail.GetComponentInChildren<ParticleSystem>();
        }

    }

	public virtual void OnPosition(RenderEntity entity, Vector2 value)
	{
        transform.position = value;
        _mSmooth.Emit = true;
        // EmitNum bubbles per position update, so the bubble count follows the update rate, not
        // elapsed time.
        _bubble.Emit(this.EmitNum);
	}

	public virtual void OnDestroyed(RenderEntity entity, DestroyType type)
	{
		entity.RemoveRenderDestroyedListener(this);
        entity.RemoveRenderPositionListener(this);
        entity.RemoveRenderTeardownListener(this);
        Destroyed();
	}

    protected void Destroyed()
    {
        // Unsubscribing before the destroy keeps later events from reaching a destroyed object.
        BralaVik.GameEntry.Event.Unsubscribe(GameToViewEvent.EventId, OnGameMessage);
        this.gameObject.Unlink();
        Destroy(gameObject);
    }

    /// <summary>
    /// Same cleanup as OnDestroyed, for teardown.
    /// </summary>
    public void OnTeardown(RenderEntity entity)
    {
        entity.RemoveRenderDestroyedListener(this);
        entity.RemoveRenderPositionListener(this);
        entity.RemoveRenderTeardownListener(this);
        Destroyed();
    }
}
