/*
 * Runs the end-of-level result screen, which expects a LevelData as userData and treats maxStars
 * above zero as a win. OnOpen resets per-open state, shows the win or loss panel, the stars, a
 * counting score, a score breakdown, gold for newly earned stars and a new-record mark, and saves
 * the level on a win. The restart, next and level buttons stay disabled until a timed coroutine or
 * an animation callback enables them. Restart, next and close share three flags so only one
 * transition starts. Each transition fires UIQuit, waits 0.3 seconds and opens the loading form,
 * whose callbacks open the battle or level-select form and then close the battle UI and this form.
 */
using Game.GameFramework.Extensions.UI;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace BralaVik
{
    public class BattleOverUIForm : UGuiFormLogic
    {

        Button restartBtn;
        Button restartBtn2;
        Button nextBtn;
        Button closeBtn1;
        Button closeBtn2;
        Button levelBtn;
        Button detailBtn;

        /// <summary>
        /// Holds three star images, filled by name in OnInit and indexed 0 to 2 by SetStars and
        /// LoadAssetSuccess.
        /// </summary>
        private GameObject[] starsObjects = new GameObject[3];
        /// <summary>
        /// Particles spawned on stars are kept here so OnClose can destroy them.
        /// </summary>
        List<GameObject> particleObjects = new List<GameObject>();
        [SerializeField]
        private GameObject failGameObject;

        /// <summary>
        /// Transition guards: each button handler checks all three, and Reset clears them on every
        /// open.
        /// </summary>
        bool isGoback = false;
        bool isNext = false;
        bool isRepeat = false;
        bool isSuccess = false;


        Text mLeftNum1;
        Text mLeftNum2;
        Text mTimeNum1;
        Text mTimeNum2;
        Text mSlashNum1;
        Text mSlashNum2;
        Text mSlashMaxNum1;
        Text mMaxSlashPercent;
        Text mMaxScoreText;
        Text mGoldText;
        Text mGoldNumText;

        LevelData level;

        /// <summary>
        /// Reset sets this to 0 before any count-up, so the initial 1 is never used.
        /// </summary>
        int currentScore = 1;
        Text scoreText;
        Text goldText;
        Transform GoldContenTrans;
        [SerializeField]
        private GameObject newScoreObj;

        [SerializeField]
        private float scoreLerpSpeed = 1f;

        [SerializeField]
        private GameObject successGameObject;
        [SerializeField]
        private GameObject mDetailContent;

        bool isShowDetail = false;
        bool isCleanUp = false;

        /// <summary>
        /// -1 means no looping count-up sound is playing.
        /// </summary>
        int currScoreSoundID = -1;

        /// <summary>
        /// Starts at -1 so the first CreateStarParticle call targets star 0.
        /// </summary>
        int starIndex = -1;
        protected internal override void OnInit(object userData)
        {
            base.OnInit(userData);
            successGameObject.SetActive(false);
            failGameObject.SetActive(false);

            starsObjects[0] = GetChildComponent<Transform>("Image_1Star1").gameObject;
            starsObjects[1] = GetChildComponent<Transform>("Image_1Star2").gameObject;
            starsObjects[2] = GetChildComponent<Transform>("Image_1Star3").gameObject;
            restartBtn = GetChildComponent<Button>("Button_Restart1");
            restartBtn2 = GetChildComponent<Button>("Button_Restart2");
            nextBtn = GetChildComponent<Button>("Button_Next");
            closeBtn1 = GetChildComponent<Button>("Button_Close1");
            closeBtn2 = GetChildComponent<Button>("Button_Close2");
            levelBtn = GetChildComponent<Button>("Button_Level");
            detailBtn = GetChildComponent<Button>("Button_Detail");

            scoreText = GetChildComponent<Text>("Text_Score");
            GoldContenTrans = GetChildComponent<Transform>("GoldContent");
            goldText = GetChildComponent<Text>("Text_GoldNum");

            mLeftNum1 = GetChildComponent<Text>("Text_LeftNum1");
            mLeftNum2 = GetChildComponent<Text>("Text_LeftNum2");
            mTimeNum1 = GetChildComponent<Text>("Text_TimeNum1");
            mTimeNum2 = GetChildComponent<Text>("Text_TimeNum2");
            mSlashNum1 = GetChildComponent<Text>("Text_SlashesNum1");
            mSlashNum2 = GetChildComponent<Text>("Text_SlashesNum2");
            mSlashMaxNum1 = GetChildComponent<Text>("Text_SlashesMaxNum1");
            mMaxScoreText = GetChildComponent<Text>("Text_MaxScore");
            mMaxSlashPercent = GetChildComponent<Text>("Text_MaxSlashPercent");
            mGoldText = GetChildComponent<Text>("Text_gold");
            // This and goldText both look up Text_GoldNum.
            mGoldNumText = GetChildComponent<Text>("Text_GoldNum");

            // Listeners are added in OnInit, which runs once per form instance, so reopening does
            // not add duplicates.
            restartBtn.onClick.AddListener(OnBattleRestart);
            restartBtn2.onClick.AddListener(OnBattleRestart);
            nextBtn.onClick.AddListener(OnBattleNext);
            closeBtn1.onClick.AddListener(OnBattleClose);
            closeBtn2.onClick.AddListener(OnBattleClose);
            levelBtn.onClick.AddListener(OnBattleClose);
            detailBtn.onClick.AddListener(OnDetailButtonClick);
        }
        /// <summary>
        /// Called at the start of every open because the instance is reused. The buttons start
        /// disabled until the panel animation or its timer enables them.
        /// </summary>
        private void Reset()
        {
            isRepeat = isNext = isGoback = false;
            isSuccess = false;
            isShowDetail = false;
            isCleanUp = false;
            currentScore = 0;
            currScoreSoundID = -1;
            starIndex = -1;
            SetButtonEnable(false);
        }

        protected internal override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            Reset();
            level = userData as LevelData;
            // With no LevelData the form stays open with buttons disabled and no ad subscription.
            if (level == null)
                return;
            if (level.maxStars > 0)
            {
                isSuccess = true;
                isShowDetail = false;
                successGameObject.SetActive(true);
                failGameObject.SetActive(false);
                this.scoreText.text = "0";
                GameSoundManager.Instance.PlayUISound("Effect_UI_Success", false);
                // Buttons unlock after 3.8 seconds on a win and after 1.8 seconds on a loss.
                StartCoroutine(WaitButtonAnimComplete(3.8f));
            }
            else
            {
                successGameObject.SetActive(false);
                failGameObject.SetActive(true);
                GameSoundManager.Instance.PlayUISound("Effect_UI_Failure", false);
                StartCoroutine(WaitButtonAnimComplete(1.8f));
            }
            SetStars();
            Log.Info($"begin:{Time.time}");
            DoRestartById("uiform_over_in");
            StartCoroutine(RefreshScore());
            SetDetailScore();
            SetGoldText();
            ShowEndInfo();
            IsNewRecord();
            // Only a win is saved. Gold for new stars is still applied in SetGoldText on either
            // outcome when stars rose.
            if (isSuccess)
                Logic.Level.SaveLevel();
            Logic.Statistics.instance.LogEvent();
            GameEntry.Event.Subscribe(AdEventArgs.EventId, OnADEvent);
        }

        void ShowEndInfo()
        {
            mDetailContent.SetActive(isShowDetail);
            GoldContenTrans.gameObject.SetActive(!isShowDetail);
        }
        void SetDetailScore()
        {
            mLeftNum1.text = string.Format("{0}%", Logic.Statistics.instance.GetRemainPrecent());
            mLeftNum2.text = Logic.Statistics.instance.SlashAreaScore.ToString();
            mTimeNum1.text = Mathf.CeilToInt(Logic.Statistics.instance.SlashBattleTime) + "s";
            mTimeNum2.text = Logic.Statistics.instance.TimeScore.ToString();
            mSlashNum1.text = Logic.Statistics.instance.SlashCount.ToString();
            mSlashNum2.text = Logic.Statistics.instance.SlashNumScore.ToString();
            // SlashMaxPercent is a fraction, so 0.456 shows as "45%", because the cast truncates.
            mSlashMaxNum1.text = (int)(Logic.Statistics.instance.SlashMaxPercent * 100) + "%";
            mMaxScoreText.text = Logic.Statistics.instance.LevelData.maxScore.ToString();
        }
        void SetGoldText()
        {
            // Pays only for stars beyond the previous best. With lastStars 1 and newStars 3 it
            // adds Reward[1] + Reward[2]. With no gain the total stays 0. Reward needs at least
            // newStars entries.
            int newStars = level.maxStars;
            int lastStars = Logic.Statistics.instance.OldLevelData.maxStars;
            int totalReword = 0;
            if (newStars > lastStars)
            {
                DRLevels config = GameEntry.DataTable.GetDataTable<DRLevels>().GetDataRow(level.id);
                for (int i = lastStars; i < newStars; i++)
                    totalReword += config.Reward[i];
                if (totalReword > 0)
                    GameSoundManager.Instance.PlayUISound("Effect_UI_GetCoin", false);
                int newGold = Logic.Common.Gold + totalReword;
                // The return value of UpdateGold is ignored, and the shown reward stays
                // totalReword either way.
                Logic.Common.UpdateGold(newGold);
            }
            goldText.text = totalReword.ToString();
        }
        void IsNewRecord()
        {
            int lastScore = Logic.Statistics.instance.OldLevelData.maxScore;
            int newScore = Logic.Statistics.instance.NewLevelData.maxScore;
            // The mark needs a strictly higher score, so equalling the old best shows no mark.
            newScoreObj.SetActive(newScore > lastScore);
        }
        /// <summary>
        /// Waits a second, then counts the shown score up from 0 to level.maxScore once per frame.
        /// </summary>
        IEnumerator RefreshScore()
        {
            yield return new WaitForSeconds(1f);
            // A screen already being left does not count up.
            if (isCleanUp)
                yield break;
            // When nothing is left to count, this yields one frame and then continues to the final
            // display below.
            if (level == null || currentScore == level.maxScore)
            {
                if (currScoreSoundID != -1)
                    GameSoundManager.Instance.CloseSound(currScoreSoundID);
                yield return null;
            }
            Text scoreTitle = GetChildComponent<Text>("Text_ScoreTitle");
            Text scoreInfo = GetChildComponent<Text>("Text_ScoreInfo");
            float sp = 0.02f;
            string scoreStr = string.Empty;
            // Each frame adds ceil(maxScore × 0.02 × scoreLerpSpeed). For 1234 at speed 1 that is
            // 25, about 50 frames. The loop stops with 5 or fewer points left, and the exact value
            // is written after it.
            while (level.maxScore - currentScore > 5)
            {
                if (currScoreSoundID == -1)
                {
                    currScoreSoundID = GameSoundManager.Instance.PlayUISound("Effect_UI_Number", true);
                }
                int areaScore = Logic.Statistics.instance.SlashAreaScore;
                int timeScore = Logic.Statistics.instance.TimeScore;
                int slashNumScore = Logic.Statistics.instance.SlashNumScore;

                // The title follows the band the running score is in: area points first, then time
                // points, then slash points.
                if (currentScore < areaScore)
                {
                    GameEntry.LocalizeComponent.InitLocalizeTxt(scoreTitle, "LevelEnd_LeftPercent");
                    scoreInfo.text = areaScore.ToString();
                }
                else if (currentScore < areaScore + timeScore)
                {
                    GameEntry.LocalizeComponent.InitLocalizeTxt(scoreTitle, "LevelEnd_Time");
                    scoreInfo.text = timeScore.ToString();
                }
                else
                {
                    GameEntry.LocalizeComponent.InitLocalizeTxt(scoreTitle, "LevelEnd_Slashes");
                    scoreInfo.text = slashNumScore.ToString();
                }

                currentScore += Mathf.CeilToInt(level.maxScore * sp * this.scoreLerpSpeed);
                if (currentScore >= level.maxScore)
                {
                    currentScore = level.maxScore;
                }
                scoreStr = currentScore.ToString();
                // One comma is inserted, before the last three digits, so 1234 becomes "1,234".
                if (scoreStr.Length > 3)
                {
                    scoreStr = scoreStr.Insert(scoreStr.Length - 3, ",");
                }
                scoreText.text = scoreStr;
                yield return new WaitForEndOfFrame();
            }
            scoreStr = level.maxScore.ToString();
            if (scoreStr.Length > 3)
            {
                scoreText.text = scoreStr.Insert(scoreStr.Length - 3, ",");
            }
            else
            {
                scoreText.text = scoreStr;
            }
            GameSoundManager.Instance.CloseSound(currScoreSoundID);
        }
        void SetStars()
        {
            for (int i = 0; i < this.starsObjects.Length; i++)
            {
                // Star i is shown when maxStars exceeds i, so two stars show indexes 0 and 1.
                if (level.maxStars > i)
                {
                    this.starsObjects[i].SetActive(true);
                }
                else
                {
                    this.starsObjects[i].SetActive(false);
                }
            }
        }
        /// <summary>
        /// Each call moves to the next star and loads a particle only while NewLevelData.maxStars
        /// reaches it. The index travels as userData because the load finishes asynchronously.
        /// </summary>
        public void CreateStarParticle()
        {
            starIndex++;
            if (Logic.Statistics.instance.NewLevelData.maxStars >= (starIndex + 1))
            {
                GameEntry.Resource.LoadAsset(Utility.Asset.GetUIItemsAsset("StarsParticle"), null,
                new LoadAssetCallbacks(LoadAssetSuccess), starIndex);
            }
        }

        /// <summary>
        /// Parents the particle to the star that asked for it, whose index comes as userData; it
        /// relies on that index staying in 0..2.
        /// </summary>
        void LoadAssetSuccess(string assetName, object asset, float duration, object userData)
        {
            GameObject go = GameObject.Instantiate(asset as GameObject, this.starsObjects[(int)userData].transform);
            go.transform.localPosition = new Vector3(0,-71,0);
            go.GetComponent<ParticleSystem>().Play();
            particleObjects.Add(go);
        }

        public void PlayStarAnimation()
        {
            // Star animation plays only when Statistics reports a win.
            if(Logic.Statistics.instance.isWin)
                DoRestartById("playStar");
        }

        protected internal override void OnClose(object userData)
        {
            base.OnClose(userData);
            RewindAnimation();
            // The spawned particles are destroyed and the list cleared so the next open starts
            // with none.
            for (int i = 0; i < particleObjects.Count; i++)
            {
                GameObject.Destroy(particleObjects[i]);
            }
            // The detail button image is reset to fully transparent for the next open.
            Color c = detailBtn.GetComponent<Image>().color;
            c.a = 0;
            detailBtn.GetComponent<Image>().color = c;
            particleObjects.Clear();

            GameEntry.Event.Unsubscribe(AdEventArgs.EventId, OnADEvent);
            // Stops the looping count-up sound if the form closes mid-count.
            if (currScoreSoundID != -1)
                GameSoundManager.Instance.CloseSound(currScoreSoundID);
        }

        protected internal override void OnClosePreviewUI(object userData)
        {
            base.OnClosePreviewUI(userData);
            // Closing from the preview path closes both this form and the battle UI.
            CloseSelf();
            CloseBattle();
        }
        #region Button事件
        /// <summary>
        /// isGoback makes repeated taps a no-op, and a restart or next already under way blocks it.
        /// The level is unloaded behind a loading screen, and the battle UI is closed once the
        /// level-select form opens.
        /// </summary>
        void OnBattleClose()
        {
            if (isGoback || isRepeat || isNext)
                return;
            isGoback = true;
            DoRestartById("uiform_over_out");
            GameEntry.Sdk.SendEvent("level_end", "level", level.id.ToString(), "to", "close");
            // The loading form unloads this level and then calls OpenLevelUI. Once the loading
            // form is open, the battle UI is closed.
            StartCoroutine(ChangeUIForm(new LoadingParam(LoadingType.LevelUnPreload, level.id, OpenLevelUI), new OpenUISuccessCallback(CloseBattle)));
        }

        private void OnDetailButtonClick()
        {
            // Toggles between the breakdown panel and the gold panel.
            isShowDetail = !isShowDetail;
            ShowEndInfo();
        }

        void OpenLevelUI(object userData)
        {
            // userData comes from the loading form, and this form closes only once level select
            // has opened.
            GameUIManager.Instance.OpenUIForm("U_CheckpointUI", userData, new OpenUISuccessCallback(CloseSelf));
        }

        public void OnStarSound(int star)
        {
            // Plays for star numbers up to the earned count, so with 2 stars, calls for 1 and 2
            // sound and 3 stays silent.
            if (this.level.maxStars >= star)
                GameSoundManager.Instance.PlayUISound("Effect_UI_Star", false);
        }
        /// <summary>
        /// Restart, next and close share a guard so only one transition can start. An interstitial
        /// may be shown only after a failure; the restart continues regardless.
        /// </summary>
        void OnBattleRestart()
        {
            if (isRepeat || isNext || isGoback)
                return;
            isRepeat = true;
            if (!isSuccess && Logic.Ad.instance.CheckRestartInterstitialAD())
            {
                GameEntry.Sdk.ShowInterstitialAD();
                GameEntry.Sdk.SendEvent("Interstitial", "level", level.id.ToString(), "from", "restart");
            }
            _RestartGame();
        }
        void _RestartGame()
        {
            DoRestartById("uiform_over_out");
            // The entry event records whether the restart follows a win or a loss.
            GameEntry.Sdk.SendEvent("level_enter", "level", level.id.ToString(), "isPass", Logic.Level.GetLevelDataStar(level.id),
                "isEnter", Logic.Statistics.instance.isWin ? "success-re" : "fail-re");
            GameEntry.Sdk.SendEvent("level_end", "level", level.id.ToString(), "to", "restart");
            // The current level's row is loaded again so the loading form preloads the same level.
            DRLevels data = GameEntry.DataTable.GetDataTable<DRLevels>().GetDataRow(level.id);
            StartCoroutine(ChangeUIForm(new LoadingParam(LoadingType.LevelPreload, data, OpenBattleUI), new OpenUISuccessCallback(CloseBattle)));
        }

        /// <summary>
        /// Falls back to the menu path when there is no next row or its phase is still locked;
        /// isNext is cleared for OnBattleClose's guard, which sets isGoback instead.
        /// </summary>
        void _NextLevel()
        {
            DRLevels CurLevel = GameEntry.DataTable.
              GetDataTable<DRLevels>().GetDataRow(level.id);
            DRLevels NextLevel = GameEntry.DataTable.
                GetDataTable<DRLevels>().GetDataRow(level.id + 1);
            if (NextLevel == null || !Logic.Level.IsUnlockPhase(NextLevel.Phase))
            {
                isNext = false;
                OnBattleClose();
                return;
            }
            // Reached only when the next row exists and its phase is unlocked.
            GameEntry.Sdk.SendEvent("level_end", "level", level.id.ToString(), "to", "next");
            DoRestartById("uiform_over_out");
            StartCoroutine(ChangeUIForm(new LoadingParam(LoadingType.LevelPreload, NextLevel, OpenBattleUI), new OpenUISuccessCallback(CloseBattle)));
        }

        void OnADEvent(object sender, GameEventArgs e)
        {
            AdEventArgs aev = (AdEventArgs)e;
            if (!aev.isSuccess)
                return;
        }

        /// <summary>
        /// Unlike restart, the interstitial check here does not depend on whether the level was
        /// won.
        /// </summary>
        public void OnBattleNext()
        {
            if (isRepeat || isNext || isGoback)
                return;
            isNext = true;

            if (Logic.Ad.instance.CheckNextLevelInterstitialAD())
            {
                GameEntry.Sdk.ShowInterstitialAD();
                GameEntry.Sdk.SendEvent("Interstitial", "level", level.id.ToString(), "from", "next");
            }
            _NextLevel();
        }
        void OpenBattleUI(object userData)
        {
            // This form closes once the battle UI has opened over it.
            GameUIManager.Instance.OpenUIForm("U_BattleUI", userData, new OpenUISuccessCallback(CloseSelf));
        }
        /// <summary>
        /// The optional parameter lets this serve as an OpenUISuccessCallback.
        /// </summary>
        void CloseBattle(object obj = null)
        {
            GameUIManager.Instance.CloseUI("U_BattleUI");
        }
        void CloseSelf(object obj = null)
        {
            GameUIManager.Instance.CloseUI(this);
        }
        /// <summary>
        /// The close buttons and the detail button are left out, so they work even before the
        /// unlock.
        /// </summary>
        public void SetButtonEnable(bool enable)
        {
            restartBtn.enabled = enable;
            restartBtn2.enabled = enable;
            nextBtn.enabled = enable;
            levelBtn.enabled = enable;
        }

        public void OnSuccessAnimaComplete()
        {
            // These callbacks enable the buttons only when the outcome matches the panel that
            // finished animating.
            if (Logic.Statistics.instance.isWin)
                SetButtonEnable(true);
        }
        public void OnFailAnimaComplete()
        {
            if (!Logic.Statistics.instance.isWin)
                SetButtonEnable(true);
        }
        #endregion
        IEnumerator WaitButtonAnimComplete(float time)
        {
            // Enables the buttons after a fixed delay, whether or not an animation callback has
            // already done so.
            yield return new WaitForSeconds(time);
            SetButtonEnable(true);
        }
        IEnumerator ChangeUIForm(LoadingParam param, OpenUISuccessCallback openUISuccess)
        {
            // UIQuit goes out first, and the loading form opens 0.3 seconds later.
            CleanUp();
            yield return new WaitForSeconds(0.3f);
            GameUIManager.Instance.OpenLoadingUIForm("U_LoadUI", param, openUISuccess);
        }
        void CleanUp()
        {
            // Makes RefreshScore end without counting up if it has not started yet.
            isCleanUp = true;
            GameEntry.Event.Fire(this, new UItoGameEvent(BridgeState.UIQuit));
        }
    }
}
