/*
 * Runs an item purchase popup. OnInit finds the child widgets and wires the buttons once, and each
 * OnOpen takes a DRItems row, opens the gold bar, chooses coin or rewarded-video buying, fills the
 * texts and loads the icon. A coin purchase pays through UpdateGold, while a video purchase
 * completes only when a successful Game_BuyItem ad event arrives. Either path adds items, fires
 * BuyItemSuccessEvent, then closes the form and the gold bar.
 */
using System;
using GameFramework.Event;
using Game.GameFramework.Extensions.UI;
using BralaVik;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Logic = BralaVik.Logic;
using Utility = BralaVik.Utility;

public class ItemBuyUIForm : UGuiFormLogic
{
    private Text mCostGoldText;
    private Text mItemDesText;
    private Image mItemIconImage;
    private Text mItemNameText;
    private Text mItemNumText;

    private Button mCoinButton;
    private Button mVideoButton;

    /// <summary>
    /// Replaced on every OnOpen; the ad handler and the icon callback both read it.
    /// </summary>
    private DRItems item;

    private int costGoldNum;

    protected internal override void OnInit(object userData)
    {
        base.OnInit(userData);
        mItemIconImage = this.GetChildComponent<Image>("Image_Prop");
        mItemNameText = this.GetChildComponent<Text>("Text_PropName");
        mItemNumText = this.GetChildComponent<Text>("Text_PropNum");
        mItemDesText = this.GetChildComponent<Text>("Text_PropDescribe");
        mCostGoldText = this.GetChildComponent<Text>("Text_CostGold");

        mCoinButton = this.GetChildComponent<Button>("Button_BuyGold");
        mVideoButton = this.GetChildComponent<Button>("Button_BuyVideo");

        if (mCoinButton != null)
        {
            mCoinButton.onClick.AddListener(OnBuyButtonClick);
        }

        // Replacing onClick drops any listeners already on the button, so only OnVideoButtonClick
        // runs; the coin button keeps its existing listeners and gains one.
        mVideoButton.onClick = new Button.ButtonClickedEvent();
        mVideoButton.onClick.AddListener(OnVideoButtonClick);

        var bt = this.GetChildComponent<Button>("Button_close");
        // This listener only closes the gold bar.
        bt.onClick.AddListener(() => { GameUIManager.Instance.CloseResourceBar("U_TitleGoldBartUI"); });
    }

    /// <summary>
    /// Only shows the ad; the reward is granted in OnADEvent when the result event arrives.
    /// </summary>
    private void OnVideoButtonClick()
    {
        GameEntry.Sdk.ShowRewardAD();
    }

    protected internal override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        item = (DRItems) userData;

        GameUIManager.Instance.OpenResourceBar("U_TitleGoldBartUI",
            new ResourceBarParam(string.Empty, Logic.Common.Gold, null, true), new OpenUISuccessCallback(null));

        // When the check passes, only the video button shows and the count text is hidden;
        // otherwise only coin buying is offered.
        if (Logic.Ad.instance.CheckBuyItemCoinRewardVideoAD(item.Price))
        {
            mCoinButton.gameObject.SetActive(false);
            mItemNumText.gameObject.SetActive(false);
            mVideoButton.gameObject.SetActive(true);
        }
        else
        {
            mCoinButton.gameObject.SetActive(true);
            mItemNumText.gameObject.SetActive(true);
            mVideoButton.gameObject.SetActive(false);
        }


        // Subscribed on each opening and removed in OnClose, so ad results count only while the
        // popup is open.
        GameEntry.Event.Subscribe(AdEventArgs.EventId, OnADEvent);

        if (item != null)
        {
            GameEntry.LocalizeComponent.InitLocalizeTxt(mItemNameText, item.Name);
            mItemNumText.text = string.Format("X{0}", item.BuyNum.ToString());
            GameEntry.LocalizeComponent.InitLocalizeTxt(mItemDesText, item.Explain);
            costGoldNum = item.Price;
            mCostGoldText.text = costGoldNum.ToString();

            // The icon loads asynchronously; the callback looks up item.IconInBuy in the "Main"
            // atlas.
            GameEntry.Resource.LoadAsset(Utility.Asset.GetAtlasAsset("Main"),
                new GameFramework.Resource.LoadAssetCallbacks(loadAssetSuccess));
        }

        DoPlay("in");
    }

    protected internal override void OnClose(object userData)
    {
        base.OnClose(userData);

        GameEntry.Event.Unsubscribe(AdEventArgs.EventId, OnADEvent);

        GameUIManager.Instance.CloseResourceBar(UINameConst.GoldResourceBarUI);
        RewindAnimation();
    }

    private void OnADEvent(object sender, GameEventArgs e)
    {
        var ae = (AdEventArgs) e;
        // The ad event is shared by several ad types, so only item-purchase ads grant anything
        // here.
        if (ae.type != Logic.Ad.AD_Type.Game_BuyItem)
        {
            return;
        }


        if (ae.isSuccess)
        {
            Logic.Ad.instance.AddRewardPlayCount();
            Logic.Statistics.instance.VideoBuyItemCount++;
            GameEntry.Sdk.SendEvent("buyitem", "level",
                Logic.Statistics.instance.LevelData.id, "type", "ad", "buyitem",
                item.Id);
            GameEntry.Sdk.SendEvent("video", "level",
                Logic.Statistics.instance.LevelData.id,
                "from", "getitem");
            // Video purchases grant VideoNum, while coin purchases grant BuyNum.
            Logic.Items.SaveItemNum(item.Id, item.VideoNum);
            GameEntry.Event.Fire(this, new BuyItemSuccessEvent());
            GameUIManager.Instance.CloseUI(this);
            GameUIManager.Instance.CloseResourceBar("U_TitleGoldBartUI");
        }
    }

    private void loadAssetSuccess(string assetName, object asset, float duration, object userData)
    {
        var spriteSheetPack = (Game.GameFramework.Extensions.Resource.SpriteSheetPack) asset;
        mItemIconImage.sprite = spriteSheetPack.GetSpriteByName(item.IconInBuy);
    }

    private void OnBuyButtonClick()
    {
        // UpdateGold receives the new balance and decides whether it is accepted; on false, a
        // not-enough-gold tip shows and nothing is granted.
        var gold = Logic.Common.Gold - costGoldNum;

        if (Logic.Common.UpdateGold(gold))
        {
            GameEntry.Sdk.SendEvent("buyitem", "level",
                Logic.Statistics.instance.LevelData.id, "type", "coin", "buyitem",
                item.Id);
            Logic.Items.SaveItemNum(item.Id, item.BuyNum);
            GameEntry.Event.Fire(this, new BuyItemSuccessEvent());
            GameUIManager.Instance.CloseUI(this);
            GameUIManager.Instance.CloseResourceBar("U_TitleGoldBartUI");
        }
        else
        {
            GameUIManager.Instance.OpenTipUIForm("Tips_NotGoldNoshop");
        }
    }

    public void OnCloseButtonClick()
    {
        GameUIManager.Instance.CloseUI(this);
    }
}
