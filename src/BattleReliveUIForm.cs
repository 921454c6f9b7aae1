/*
 * Runs the revive offer shown when a level run fails; it expects a DRLevels row as userData and
 * keeps it in level. OnOpen shows the gold resource bar, wires the buttons and shows either the
 * coin button or the video button, chosen by the ad check. It then starts a six-second countdown
 * that freezes while isPause is set and, once it finishes, opens the end screen. A coin revive
 * spends gold at once, while a video revive waits for an AdEventArgs of type Game_BuyItem. Both
 * paths end in OnRelive, which closes this form and fires UIRelive to the game.
 */
using Game.GameFramework.Extensions.UI;
using GameFramework.Event;
using BralaVik;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Logic = BralaVik.Logic;


public class BattleReliveUIForm : UGuiFormLogic
{
    Text mTimeText;
    Text mGoldText;
    Text mDesText;
    DRLevels level;
    Button mCoinButton;
    Button mVideoButton;
    bool isPause = false;
    bool isTimeOut = false;
    bool isPlayAd = false;
    protected internal override void OnInit(object userData)
    {
        base.OnInit(userData);
    }

    protected internal override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        DoRestartById("uiform_relive_in");
        level = userData as DRLevels;
        GameUIManager.Instance.OpenResourceBar("U_TitleGoldBartUI",
            new ResourceBarParam("22222", Logic.Common.Gold, null, true), new OpenUISuccessCallback(null));
        mTimeText = GetChildComponent<Text>("Text_Time");
        mGoldText = GetChildComponent<Text>("Text_CostGold");
        mDesText = GetChildComponent<Text>("Text_PropDescribe");
        var btn = GetChildComponent<Button>("Button_close");
        mCoinButton = GetChildComponent<Button>("Button_BuyGold");
        mVideoButton = GetChildComponent<Button>("Button_BuyVideo");

        // Replacing onClick with a new event drops listeners added by earlier opens, so reopening
        // this form never stacks handlers.
        btn.onClick = new Button.ButtonClickedEvent();
        btn.onClick.AddListener(CloseBattle);
        mCoinButton.onClick = new Button.ButtonClickedEvent();
        mCoinButton.onClick.AddListener(OnBuyButtonClick);
        mVideoButton.onClick = new Button.ButtonClickedEvent();
        mVideoButton.onClick.AddListener(OnVideoButtonClick);

        mGoldText.text = DRParam.GetIntParam("Revive_Coin").ToString();
        int curPercent = Logic.Statistics.instance.GetRemainPrecent();
        int needPercent = Logic.Statistics.instance.LevelStaticData.Percent;
        // The description receives the percentage still missing, for example a needed 80 and a
        // current 65 give "15".
        GameEntry.LocalizeComponent.SetParam(mDesText, "Life_describe", (needPercent - curPercent).ToString());
        // Exactly one revive button is visible, so only one of OnBuyButtonClick and
        // OnVideoButtonClick can be reached in a session.
        if (Logic.Ad.instance.CheckReliveRewardVideoAD())
        {
            mCoinButton.gameObject.SetActive(false);
            mVideoButton.gameObject.SetActive(true);
        }
        else
        {
            mCoinButton.gameObject.SetActive(true);
            mVideoButton.gameObject.SetActive(false);
        }

        StartCoroutine(TimeCountDown());
        GameEntry.Event.Subscribe(AdEventArgs.EventId, OnADEvent);
    }

    /// <summary>
    /// Starts at 6 and shows 5 after the first tick. While paused it only waits a frame, so the
    /// shown number holds. isPause is read once per pass, so a pause set during the one-second wait
    /// still lets that second count.
    /// </summary>
    IEnumerator TimeCountDown()
    {
        int time = 6;
        while (time > 0)
        {
            if (!isPause)
            {
                time--;
                mTimeText.text = time.ToString();
                if (time <= 0)
                {
                    isTimeOut = true;
                }
                yield return new WaitForSeconds(1f);
            }
            yield return new WaitForEndOfFrame();
        }
        CloseBattle();
    }
    void OnBuyButtonClick()
    {
        // After timeout the close to the end screen is already pending, so a late purchase is
        // ignored.
        if (isTimeOut)
            return;
        if (IsEnoughCoin())
        {
            isPause = true;
            OnRelive();
        }
        else
        {
            GameUIManager.Instance.OpenTipUIForm("Tips_NotGoldNoshop");
            return;
        }
    }

    /// <summary>
    /// This does more than check. It writes the reduced gold through UpdateGold and counts the
    /// revive, and only UpdateGold's return value decides whether the purchase went through.
    /// </summary>
    bool IsEnoughCoin()
    {
        int cost = DRParam.GetIntParam("Revive_Coin");
        int newGold = Logic.Common.Gold - cost;
        bool ret = Logic.Common.UpdateGold(newGold);
        if (ret)
        {
            Logic.Statistics.instance.ReliveCount++;
        }
        return ret;
    }
    void OnVideoButtonClick()
    {
        // isPlayAd is cleared only by CloseSelf, so at most one video request is made per open.
        if (isPlayAd)
            return;
        isPlayAd = true;
        isPause = true;
        GameEntry.Sdk.ShowRewardAD();
    }
    void OnADEvent(object sender, GameEventArgs e)
    {
        AdEventArgs aev = (AdEventArgs)e;
        // Ad events of other types are left to other listeners.
        if (aev.type != Logic.Ad.AD_Type.Game_BuyItem)
            return;

        if (!aev.isSuccess)
        {
            // A failed video resumes the countdown so the player can still time out.
            isPause = false;
            GameUIManager.Instance.OpenTipUIForm("Tips_VideoUnready");
            return;
        }
        Logic.Ad.instance.AddRewardPlayCount();
        Logic.Statistics.instance.ReliveCount++;
        Logic.Statistics.instance.VideoReliveCount++;
        OnRelive();
    }

    /// <summary>
    /// The end screen gets NewLevelData, and this form closes only once that screen has opened.
    /// </summary>
    void CloseBattle()
    {
        GameUIManager.Instance.OpenPopUIForm("U_EndUI", Logic.Statistics.instance.NewLevelData, new OpenUISuccessCallback(ReliveFail));
    }

    void ReliveFail(object obj = null)
    {
        CloseSelf();
    }

    IEnumerator ChangeToLevel()
    {
        DoRestartById("uiform_relive_out");
        GameEntry.Event.Fire(this, new UItoGameEvent(BridgeState.UIQuit));
        yield return new WaitForSeconds(0.3f);
        GameUIManager.Instance.OpenUIForm("U_CheckpointUI", level.Phase, new OpenUISuccessCallback(obj =>
        {
            GameUIManager.Instance.CloseUI("U_BattleUI");
            CloseSelf();
        }));
    }

    /// <summary>
    /// The flags are cleared here because OnOpen does not reset them and the form instance is
    /// reused.
    /// </summary>
    void CloseSelf()
    {
        CloseResourceBar();
        GameUIManager.Instance.CloseUI(this);
        isPause = false;
        isTimeOut = false;
        isPlayAd = false;
    }

    void CloseResourceBar()
    {
        GameUIManager.Instance.CloseResourceBar("U_TitleGoldBartUI");
    }
    protected internal override void OnClose(object userData)
    {
        base.OnClose(userData);
        // Pairs with the Subscribe in OnOpen so a closed form receives no ad results.
        GameEntry.Event.Unsubscribe(AdEventArgs.EventId, OnADEvent);
        RewindAnimation();
    }


    public void OnRelive()
    {
        GameEntry.Sdk.SendEvent("video", "level", Logic.Statistics.instance.LevelData.id, "from", "relive");
        // The form closes before UIRelive is fired, so the game resumes with this form already
        // gone.
        CloseSelf();
        GameEntry.Event.Fire(this, new UItoGameEvent(BridgeState.UIRelive));
    }
}
