/*
 * Relays game-info entity events to the UI and to on-screen hints. Link subscribes five listeners
 * and builds a LineCompView with its own copy of the dotted-line material. Slice and state changes
 * become UI events, and tip events draw lines or spawn a DeadDart marker. Teardown removes every
 * listener, unlinks the object and then destroys it.
 */
using Entitas;
using Entitas.Unity;
using UnityEngine;
using BralaVik;

public class GameInfoView : MonoBehaviour, IView,ISliceInfoListener,IGameInfoTeardownListener,IStateInfoListener,IGameTipsListener
,IItemShieldListener {

    private LineCompView lineView;
    public GameObject DeadDart;
    public virtual void Link(IEntity entity, IContext context)
    {
        gameObject.Link(entity, context);
        GameInfoEntity gameInfoEntity = ((GameInfoEntity)entity);
        gameInfoEntity.AddSliceInfoListener(this);
        gameInfoEntity.AddStateInfoListener(this);
        gameInfoEntity.AddGameInfoTeardownListener(this);
        gameInfoEntity.AddGameTipsListener(this);
        gameInfoEntity.AddItemShieldListener(this);
        Init();
    }

    void Init()
    {
		lineView = new LineCompView ();
        Material mat = (Material)GameBattleResource.BattleResource.GetAsset("M_DotLine");
        // Instantiated so the line view works on a separate copy of the shared M_DotLine asset.
        Material Dotmat = Instantiate(mat);
		lineView.Init (Dotmat,this,-3);
    }

    protected void Destroyed()
    {
        // Does not unlink; OnTeardown calls RemoveLink first to do that.
        Destroy(this.gameObject);
    }

    public void OnTeardown(GameInfoEntity entity)
    {
        RemoveLink(entity);
        Destroyed();        
    }

    public void RemoveLink(GameInfoEntity entity)
    {
        entity.RemoveSliceInfoListener(this,true);
        entity.RemoveStateInfoListener(this,true);
        entity.RemoveGameInfoTeardownListener(this,true);
        entity.RemoveGameTipsListener(this,true);
        entity.RemoveItemShieldListener (this, true);
        gameObject.Unlink();
    }

    public void OnSliceInfo(GameInfoEntity entity, float CurrentArea, float TotalArea)
    {
        GameEntry.Event.Fire(this, new GameInfoToUIEvent(CurrentArea,TotalArea));
    }

    public void OnStateInfo(GameInfoEntity entity, BattleState State)
    {
        // The state reaches the services singleton before the UI event is fired.
        Services.Singleton.OnStateInfo(State);
        GameEntry.Event.Fire(this, new GameStateToUIEvent(State));
    }

    public void OnGameTips(GameInfoEntity entity, TipsInfo TipInfo)
    {
        // ShowType values other than the four handled here display nothing.
        if (TipInfo.ShowType == TipsType.DotLine)
        {
			lineView.ShowDotLine(TipInfo.Start, TipInfo.End);
        }
        else if (TipInfo.ShowType == TipsType.SlashRay)
        {
            lineView.ShowSlashLine(TipInfo.Start, TipInfo.End);
        }
        else if (TipInfo.ShowType == TipsType.SlashRay_Power)
        {      
			lineView.ShowPowerLine(TipInfo.Start, TipInfo.End);
        }
        else if (TipInfo.ShowType == TipsType.DeadDart)
        {
            // The marker is parented to this object, so it is destroyed along with it, and it is
            // placed at the tip start at effect depth.
            GameObject Clone = Instantiate(DeadDart);
            Clone.transform.parent = this.gameObject.transform;
            Clone.transform.position = new Vector3(TipInfo.Start.x, TipInfo.Start.y, ZCollection.EffectZ);

        }
    }

    public void OnItemShield(GameInfoEntity entity, bool Add, int Count)
    {
        // Only removals raise an event; additions are ignored.
        if (Add == false)
        {
            GameEntry.Event.Fire(this, new BattleItemInvalidEvent(1, Count));
        }
    }
}
