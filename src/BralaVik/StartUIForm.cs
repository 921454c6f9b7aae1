/*
 * Drives the start screen. It starts the level-select music once at init, plays the "start" tween
 * on each open, and routes button clicks to the level list, the settings popup, a not-open tip, or
 * straight into the next level. Entering a level opens the loading form with a preload param whose
 * callback opens the battle form. Once the loading or level form has opened, OnClosePreviewUI
 * closes this form.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityEngine.UI;
using Game.GameFramework.Extensions.UI;
using Game.GameFramework.Extensions.Data;
using BralaVik;
using System;
using GameFramework.DataTable;
using DG.Tweening;

namespace BralaVik
{
    public class StartUIForm : UGuiFormLogic
    {

        public StartUIForm()
        {

        }

        protected internal override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            DoPlay("start");
        }

        protected internal override void OnInit(object data)
        {
            base.OnInit(data);

            GameSoundManager.Instance.PlayMusic("Music_ChooseLevel");
        }

        public void OnChooseButtonClick()
        {
            ChangeToLevelUI();
        }

        public void OnSettingButtonClick()
        {
            GameUIManager.Instance.OpenPopUIForm(BralaVik.UINameConst.SettingUI, null, null);
        }

        public void OnShoppingButtonClick()
        {
            GameUIManager.Instance.OpenTipUIForm("Tips_ShopNotOpen");
        }

        public void OnStarSound()
        {

        }

        /// <summary>
        /// 根据通关到的关卡，处理进入到下一关卡
        /// </summary>
        public void OnBattleButtonClick()
        {
            // The next level is one past the highest id returned by GetMaxId.
            int nextLevelId = Logic.Level.GetMaxId() + 1;

            // In editor resource mode the unlock check is skipped, so any next id is tried.
            if (GameEntry.Base.EditorResourceMode || Logic.Level.IsUnlockLevel(nextLevelId))
            {
                DRLevels dataRow = GameEntry.DataTable.GetDataTable<DRLevels>().GetDataRow(nextLevelId);
                // When no row exists for the next id, the highest cleared level is loaded again.
                // For example, max id 117 with no row 118 replays 117.
                if (dataRow == null)
                {
                    dataRow = GameEntry.DataTable.GetDataTable<DRLevels>().GetDataRow(nextLevelId - 1); 
                }

                GameEntry.Sdk.SendEvent("level_enter", "level", dataRow.Id.ToString(), "isPass", Logic.Level.GetLevelDataStar(dataRow.Id), "isEnter", "play");
                // OnBattle runs after preloading and opens the battle form with the loading data.
                // OnClosePreviewUI closes this form once the loading form is open.
                GameUIManager.Instance.OpenLoadingUIForm(UINameConst.LoadUI, new LoadingParam(LoadingType.LevelPreload, dataRow, OnBattle),
                    new OpenUISuccessCallback(OnClosePreviewUI));
            }
            else
            {
                ChangeToLevelUI();
            }
        }

        void OnBattle(object userData)
        {
            GameUIManager.Instance.OpenUIForm(UINameConst.BattleUI, userData, null);
        }

        void OnCloseLevel()
        {
            // Reopens the start form and, once it is open, closes the star bar and the level list.
            GameUIManager.Instance.OpenUIForm(UINameConst.StartUI, null, new OpenUISuccessCallback((obj) =>
            {
                GameUIManager.Instance.CloseResourceBar(UINameConst.StarResourceBarUI);
                GameUIManager.Instance.CloseUI(UINameConst.LevelUI);
            }));
        }

        /// <summary>
        /// 如果金币不足广告界面
        /// </summary>
        private void OnCloseShop()
        {
            // When the ad logic reports low coins, only the video coin popup opens and the shop
            // stays. Otherwise the gold bar closes, and the shop closes once the start form has
            // opened.
            bool isShow = Logic.Ad.instance.CheckCoinLessRewardVideoAD();
            if (isShow)
            {
                GameUIManager.Instance.OpenPopUIForm(UINameConst.VideoCoinUI, null, null);
            }
            else
            {
                GameUIManager.Instance.CloseResourceBar(UINameConst.GoldResourceBarUI);
                GameUIManager.Instance.OpenUIForm(UINameConst.StartUI, null, new OpenUISuccessCallback((obj) =>
                {
                    GameUIManager.Instance.CloseUI(UINameConst.ShopUI);
                }));
            }
        }

        void ChangeToLevelUI()
        {
            GameUIManager.Instance.OpenUIForm(UINameConst.LevelUI, null, new OpenUISuccessCallback(OnClosePreviewUI));
        }

        protected internal override void OnClosePreviewUI(object data)
        {
            base.OnClosePreviewUI(data);
            GameUIManager.Instance.CloseUI(this);
        }

        protected internal override void OnClose(object userData)
        {
            base.OnClose(userData);
            RewindAnimation();
        }

        void InitTestData()
        {
            // Writes 117 level records, ids 1 to 117, with random values. The int Random.Range
            // excludes its upper bound, so stars are 1 to 3, minimum slashes 1 to 5, percent 10 to
            // 89 and score 10000 to 29999. Current level data is saved after each record.
            for (int i = 0; i < 117; i++)
            {
                LevelData levelData = new LevelData();
                levelData.id = i + 1;
                levelData.maxScore = UnityEngine.Random.Range(10000, 30000);
                levelData.maxStars = UnityEngine.Random.Range(1, 4);
                levelData.minSlashNum = UnityEngine.Random.Range(1, 6);
                levelData.maxSlashPercent = UnityEngine.Random.Range(10, 90);
                Logic.Level.saveNewLevel(levelData);
                Logic.Common.SaveCurrentLevelData();
            }
        }
    }
}
