/*
 * Shows a reward-video offer. On open it asks the ad logic for a coin amount, displays it, and
 * listens for ad results until the form closes. The watch button asks the SDK to show a rewarded
 * ad. The result arrives later as an AdEventArgs event, which credits gold on success and then
 * closes the form. The Subscribe in OnOpen and the Unsubscribe in OnClose must stay paired, or a
 * closed form would still receive ad events and credit coins.
 */
using Game.GameFramework.Extensions.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BralaVik
{
    /// <summary>
    /// 实现广告商店信息界面
    /// </summary>
    public class ShopAdUIFrom : UGuiFormLogic
    {
        private Button mCloseBtn;
        private Button mWatchBtn;
        private Text mCoinText;
        private int coinNum;

        protected internal override void OnInit(object userData)
        {
            base.OnInit(userData);
            mCloseBtn = GetChildComponent<Button>("Button_close");
            mWatchBtn = GetChildComponent<Button>("Button_BuyVideo");
            mCoinText = GetChildComponent<Text>("Text_CoinNum");

            mCloseBtn.onClick.AddListener(OnCloseBtnClick);
            mWatchBtn.onClick.AddListener(OnWatchBtnClick);
        }

        protected internal override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // coinNum is kept so that the amount credited later in OnRewardVideoComplete matches
            // the amount shown here.
            coinNum = Logic.Ad.instance.PlayRewardVideoADGetCoin();
            mCoinText.text = coinNum.ToString();

            GameEntry.Event.Subscribe(AdEventArgs.EventId, OnRewardVideoComplete);
            DoPlay("in");
        }

        protected internal override void OnClose(object userData)
        {
            base.OnClose(userData);
            RewindAnimation();
            GameEntry.Event.Unsubscribe(AdEventArgs.EventId, OnRewardVideoComplete);
        }

        private void OnCloseBtnClick()
        {
            StartCoroutine(CloseSelf());
        }

        private void OnWatchBtnClick()
        {
            GameEntry.Sdk.ShowRewardAD();
        }

        /// <summary>
        /// Any AdEventArgs closes the form, whatever its type or result. Gold is added only when
        /// the type is Game_LeaveShop and isSuccess is set. The analytics level is the current
        /// level id while in battle, otherwise "-1".
        /// </summary>
        private void OnRewardVideoComplete(object sender, GameFramework.Event.GameEventArgs e)
        {
            AdEventArgs args = (AdEventArgs)e;

            if (args.type == Logic.Ad.AD_Type.Game_LeaveShop)
            {
                if (args.isSuccess)
                {
                    var tempGold = Logic.Common.Gold + coinNum;
                    Logic.Common.UpdateGold(tempGold);
                    GameEntry.Sdk.SendEvent("buyitem", "level", Logic.Common.IsInBattle ? Logic.Statistics.instance.LevelData.id.ToString() : "-1",
                        "from", "shop_getcoin");
                }
            }

            StartCoroutine(CloseSelf());
        }

        /// <summary>
        /// Plays the "out" tween, waits 0.3 seconds, then closes this form and the gold bar and
        /// opens the start form. ShopUI is closed only in the open callback, so the start form is
        /// up before the shop disappears.
        /// </summary>
        IEnumerator CloseSelf()
        {
            DoPlay("out");
            yield return new WaitForSeconds(0.3f);
            BralaVik.GameUIManager.Instance.CloseUI(this);
            BralaVik.GameUIManager.Instance.CloseResourceBar(UINameConst.GoldResourceBarUI);
            BralaVik.GameUIManager.Instance.OpenUIForm(UINameConst.StartUI, null, new OpenUISuccessCallback((obj) =>
            {
                BralaVik.GameUIManager.Instance.CloseUI(UINameConst.ShopUI);
            }));
        }

    }
}
