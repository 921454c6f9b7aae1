/*
 * Runs the in-battle HUD. When it opens with a level row, it instantiates the battle scene, binds
 * the shared statistics object, and lays out the health bar, threshold strip and star markers.
 * Area messages from the game feed the statistics. The front bar shrinks at once, and after a
 * half-second coroutine, Update eases the background bar down and counts the score up, which
 * reveals stars. Item use, expiry animations, pause, resume and quitting all travel as event-bus
 * messages. OnClose unsubscribes the same six handlers, destroys the scene and resets the flags.
 */
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using GameFramework;
using GameFramework.Event;
using BralaVik;
using UnityEngine;
using UnityEngine.UI;
using Logic = BralaVik.Logic;

public class BattleUIForm : Game.GameFramework.Extensions.UI.UGuiFormLogic
{
    [SerializeField] private Image hpBar;
    [SerializeField] private Image hpBarBackground;
    [SerializeField] private Text levelText;
    [SerializeField] private GameObject popDialogObj;
    [SerializeField] private Text scoreText;
    [SerializeField] private Image star01_FK;
    [SerializeField] private Image star02_FK;
    [SerializeField] private Image star03_FK;
    [SerializeField] private Image stripImage;
    [SerializeField] private GameObject itemEffectNode;

    /// <summary>
    /// Scaled by Time.deltaTime in RefreshHp: at 1.0 and 60 fps each frame closes about 1/60 of the
    /// remaining gap, so the background bar slows as it nears its target.
    /// </summary>
    [SerializeField] private float hpLerpSpeed = 1.0f;
    /// <summary>
    /// A per-frame Lerp factor, not time-scaled: at 0.5, a score going from 0 to 100 shows 50, 75,
    /// 87, 93, 96, 98, 99 and then snaps to 100.
    /// </summary>
    [SerializeField] private float scoreSpeed = 0.5f;
    private readonly float starImageMaxWidth = 210.0f;

    private GameObject battleGame;

    private float starImageCurrentWidth;

    /// <summary>
    /// Measured from hpBar in InitUI, so it holds the full width of the most recently opened form;
    /// static so it can be read without an instance.
    /// </summary>
    public static float hpMaxWidth;
    /// <summary>
    /// Found by child name in InitUI and exposed through HpBar; it stays null until the first
    /// InitUI runs.
    /// </summary>
    private static Image hpBarImage;

    /// <summary>
    /// Target width for the background bar; UpdateBattleUI sets it and RefreshHp eases toward it.
    /// </summary>
    private float hpCurrentWidth;

    private float[] starPercents;

    public static Image HpBar => hpBarImage;

    /// <summary>
    /// Non-null only between InitUI and OnClose; Update uses it as the gate for ticking battle time
    /// and refreshing the UI.
    /// </summary>
    public Logic.Statistics statistics { get; private set; }

    protected internal override void OnInit(object userData)
    {
        base.OnInit(userData);
    }

    /// <summary>
    /// Runs on every activation of the form object, so each opening starts with the pause dialog
    /// hidden.
    /// </summary>
    private void OnEnable()
    {
        popDialogObj.SetActive(false);
    }

    /// <summary>
    /// Needs level already set, and must run before Statistics.init, which takes the controller
    /// found here.
    /// </summary>
    private void BeginBattle()
    {
        var battleGameObject = GameBattleResource.BattleResource.GetAsset("Node_Game");
        battleGame = (GameObject) Instantiate(battleGameObject);
        controller = battleGame.GetComponentInChildren<GameController>();
        controller.CurrentLvId = level.Id;
    }

    /// <summary>
    /// Does nothing before a battle is set up, after close, or when the form was opened with null
    /// data.
    /// </summary>
    private void Update()
    {
        if (statistics != null)
        {
            statistics.UpdateBattleTime(Time.deltaTime);
            RefreshUI();
        }
    }

    protected internal override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        // Runs before the null check, so the ready form opens even on the early-return path.
        GameUIManager.Instance.OpenReadyUIForm();
        GameEntry.Event.Subscribe(GameInfoToUIEvent.EventId, OnGameInfoMessage);
        GameEntry.Event.Subscribe(GameStateToUIEvent.EventId, OnGameStateMessage);
        GameEntry.Event.Subscribe(BuyItemSuccessEvent.EventId, OnBuyItemSuccess);
        GameEntry.Event.Subscribe(BattleItemInvalidEvent.EventId, OnBattleItemInvalid);
        GameEntry.Event.Subscribe(BattleUIRefreshEventArgs.EventId, OnUpdateUIEvent);
        GameEntry.Event.Subscribe(UseItemEvenArgs.EventId, UseItem);

        //新手引导过程中点击游戏中将会打开这个界面，但是data==null,导致事件报错，所以这里返回
        if (userData == null)
        {
            return;
        }

        // InitUI reads level, and EnterBattle is signalled only after the UI and battle scene
        // exist.
        level = (DRLevels) userData;
        InitUI();
        Logic.Common.EnterBattle();
    }

    private void InitUI()
    {
        hpBarImage = this.GetChildComponent<Image>("Image_HPBar");
        // The bar starts full, so the current width starts at the maximum.
        hpMaxWidth = hpBar.rectTransform.rect.width;
        hpCurrentWidth = hpMaxWidth;
        BeginBattle();

        // Takes the controller created by BeginBattle just above.
        statistics = Logic.Statistics.instance.init(controller, level.Id);

        levelText.text = level.Id.ToString();
        scoreText.text = "0";

        //Refresh strip positon
        var stripPositionX = hpMaxWidth * (1 - level.Percent / 100.0f) - ((Component) stripImage).rectTransform().rect.width -
                             20;
        // Places the strip at the point where the remaining bar equals (100 - Percent)%, shifted
        // left by its own width plus 20. For example, a width of 600, Percent 30 and a strip width
        // of 40 give 600 × 0.7 - 40 - 20 = 360.
        stripImage.GetComponent<RectTransform>().SetLocalPositionX(stripPositionX);

        // The cast avoids integer division: with StarPoint {100, 200, 400} this gives 0.25 instead
        // of 0.
        var star01Percent = (float) level.StarPoint[0] / level.StarPoint[2];
        // All three stars start hidden; ShowStar reactivates each one once it is earned.
        star01_FK.gameObject.SetActive(false);
        var star02Percent = (float) level.StarPoint[1] / level.StarPoint[2];
        star02_FK.gameObject.SetActive(false);
        star03_FK.gameObject.SetActive(false);
        starPercents = new[] {star01Percent, star02Percent};

        hpBarImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
            hpMaxWidth);

        // Both are built only on the first opening and are kept across later openings, since
        // ClearBattle does not reset them; Refresh brings the buttons up to date each time.
        if (mFixedItemGroup == null)
        {
            mFixedItemGroup = new BattleFixedItemGroup(this, controller, Logic.Items.GetFixedDrItems(),
                NormalUseItem);
        }

        if (mItemUiEffects == null)
        {
            mItemUiEffects = transform.GetComponentInChildren<BattleItemUIEffects>();
        }

        mFixedItemGroup.Refresh();
        GameSoundManager.Instance.PlayMusic("Music_GamePlay");
    }

    /// <summary>
    /// Remaining area over total sets the front bar width. For example, a total of 1000 with 250
    /// remaining gives hp 0.75 and a width of 0.25 × 600 = 150. Calls inside the half-second wait
    /// each start a coroutine, but all of them only set the same flag.
    /// </summary>
    public void UpdateBattleUI()
    {
        var hp = (statistics.LevelTotalPolyArea - statistics.LevelRemainPolyArea) /
                 statistics.LevelTotalPolyArea;
        var hpValue = (1 - hp) * hpMaxWidth;

        hpBarImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
            hpValue);
        hpCurrentWidth = hpValue;

        // Until the coroutine sets isRefreshHp, the background bar keeps its old width, so the
        // lost health stays visible for half a second.
        if (!isRefreshHp)
        {
            StartCoroutine(DelayRrefreshUI());
        }
    }

    private IEnumerator DelayRrefreshUI()
    {
        yield return new WaitForSeconds(0.5f);
        isRefreshHp = true;
    }

    private void RefreshUI()
    {
        RefreshHp();
        RefreshScore();
    }

    /// <summary>
    /// While the background bar is easing, it keeps isRefreshScore on each frame, so the score
    /// counts in step with the bar.
    /// </summary>
    private void RefreshHp()
    {
        if (!isRefreshHp)
        {
            return;
        }

        isRefreshScore = true;

        var rectTransform = hpBarBackground.GetComponent<RectTransform>();
        var curWidth = rectTransform.sizeDelta.x;
        // For example, going from 600 toward 150 with a speed of 1 and a deltaTime of 0.016 gives
        // 600 - 450 × 0.016 = 592.8.
        var targetWidth = Mathf.Lerp(curWidth, hpCurrentWidth, hpLerpSpeed * Time.deltaTime);
        // Lerp only approaches its target, so within 2 units the bar snaps to it and stops
        // animating.
        if (Mathf.Abs(targetWidth - hpCurrentWidth) < 2)
        {
            isRefreshHp = false;
            targetWidth = hpCurrentWidth;
        }

        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetWidth);
    }

    private void RefreshScore()
    {
        if (!isRefreshScore)
        {
            return;
        }

        // The int cast truncates, so Lerp(99, 100, 0.5) stays at 99; the snap below is what
        // finally reaches the exact score.
        scoreNum = (int) Mathf.Lerp(scoreNum, statistics.SlashScore, scoreSpeed);
        if (Mathf.Abs(statistics.SlashScore - scoreNum) < 2)
        {
            scoreNum = statistics.SlashScore;
            isRefreshScore = false;
        }

        scoreText.text = scoreNum.ToString();

        // Stars are checked only while the score is still counting. Each star needs both its score
        // threshold and a high enough LevelStar from the statistics.
        if (statistics.SlashScore >= level.StarPoint[0] && statistics.LevelStar >= 1)
        {
            ShowStar(star01_FK.gameObject);
        }

        if (statistics.SlashScore >= level.StarPoint[1] && statistics.LevelStar >= 2)
        {
            ShowStar(star02_FK.gameObject);
        }

        if (statistics.SlashScore >= level.StarPoint[2] && statistics.LevelStar >= 3)
        {
            ShowStar(star03_FK.gameObject);
        }
    }

    private void ShowStar(GameObject starObject)
    {
        // The activeInHierarchy check means the tween plays once, even though this runs every
        // frame while the score counts.
        if (!starObject.activeInHierarchy)
        {
            starObject.SetActive(true);
            starObject.GetComponent<DOTweenAnimation>().DOPlay();
        }
    }

    /// <summary>
    /// Items used through this event go through DropUseItem, which also records them in statistics;
    /// items from the fixed group go through NormalUseItem, which does not.
    /// </summary>
    private void UseItem(object sender, GameEventArgs e)
    {
        var ue = (UseItemEvenArgs) e;
        if (ue != null)
        {
            DropUseItem(ue.Item);
        }
    }


    private void NormalUseItem(DRItems items)
    {
        UseBattleItem(items);
    }

    private void DropUseItem(DRItems items)
    {
        UseBattleItem(items);
        statistics.UseDropItems(items.Id);
    }

    private void UseBattleItem(DRItems items)
    {
        // The game is told first, so the item's effect happens whether or not any animation plays.
        GameEntry.Event.Fire(this, new UseItemToGameEvent(items.Id));


        // 播放道具特效
        if (items.Animation != "0")
        {
            var aniName = string.Format("Item_{0}", items.Animation);
            if (!GameBattleResource.BattleResource.HasAsset(aniName))
            {
                return;
            }

            ShowItemEffect(items, aniName, () => { mItemUiEffects.TakeEffectItem(items); });
        }
    }

    /// <summary>
    /// The effect is given the item id, a completion callback and a target position from
    /// mItemUiEffects, then reparented under itemEffectNode at its local origin so it starts there.
    /// </summary>
    private void ShowItemEffect(DRItems item, string animationName, LevelItemEffect.Callback callback)
    {
        var itemEffectObj = Instantiate((GameObject) GameBattleResource.BattleResource.GetAsset(animationName));

        var levelItemEffect = itemEffectObj.GetComponentInChildren<LevelItemEffect>();
        levelItemEffect.SetItemInfo(item.Id, callback);

        levelItemEffect.SetTargetPosition(mItemUiEffects.GetItemEffectPosition(item.Id));

        itemEffectObj.transform.parent = itemEffectNode.transform;
        itemEffectObj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Handlers are removed before statistics and level are nulled, so no event reaches them
    /// afterwards. Update stops once statistics is null, and ExitBattle is signalled last.
    /// </summary>
    protected internal override void OnClose(object userData)
    {
        base.OnClose(userData);

        //Unsubscribe event Id
        GameEntry.Event.Unsubscribe(GameInfoToUIEvent.EventId, OnGameInfoMessage);
        GameEntry.Event.Unsubscribe(GameStateToUIEvent.EventId, OnGameStateMessage);
        GameEntry.Event.Unsubscribe(BuyItemSuccessEvent.EventId, OnBuyItemSuccess);
        GameEntry.Event.Unsubscribe(BattleItemInvalidEvent.EventId, OnBattleItemInvalid);
        GameEntry.Event.Unsubscribe(BattleUIRefreshEventArgs.EventId, OnUpdateUIEvent);
        GameEntry.Event.Unsubscribe(UseItemEvenArgs.EventId, UseItem);

        statistics = null;
        level = null;
        ClearBattle();
        RewindAnimation();
        Logic.Common.ExitBattle();
    }

    /// <summary>
    /// Clearing isClose re-enables OnChooseLevelClick for the next battle, and zeroing scoreNum
    /// makes the next count start from 0.
    /// </summary>
    private void ClearBattle()
    {
        isClose = isRefreshHp = isRefreshScore = isBattleOver = false;
        scoreNum = 0;
        Logic.Items.CleanPermanentItem();
        GameSoundManager.Instance.PlayMusic("Music_ChooseLevel");
        Destroy(battleGame);
    }

    /// <summary>
    /// Handed to the loading form as its success callback in OnChooseLevelClick; it closes this
    /// form.
    /// </summary>
    protected internal override void OnClosePreviewUI(object userData)
    {
        base.OnClosePreviewUI(userData);
        Log.Info("Close BattleUI ......");
        GameUIManager.Instance.CloseUI(this);
    }


    #region 按钮点击

    /// <summary>
    /// Latches on the first level-select click so repeated clicks start only one transition.
    /// </summary>
    private bool isClose;

    /// <summary>
    /// Set by DelayRrefreshUI and cleared when the background bar reaches its target.
    /// </summary>
    private bool isRefreshHp;
    private bool isRefreshScore;


    /// <summary>
    /// The score currently displayed, which trails statistics.SlashScore.
    /// </summary>
    private int scoreNum;
    private DRLevels level;
    private GameController controller;
    private BattleItemUIEffects mItemUiEffects;
    private BattleFixedItemGroup mFixedItemGroup;

    //标志战斗是否结束
    private bool isBattleOver;


    public void OnChooseLevelClick()
    {
        if (isClose)
        {
            return;
        }

        isClose = true;
        // The level id travels through the loading form into OpenLevelUI, so the checkpoint UI
        // knows which level was left.
        StartCoroutine(ChangeToUIForm(level.Id, new OpenUISuccessCallback(OnClosePreviewUI)));
    }

    /// <summary>
    /// Shows the dialog and then tells the game to pause; OnContinueClick hides it and fires the
    /// matching resume.
    /// </summary>
    public void OnPauseButtonClick()
    {
        popDialogObj.SetActive(true);
        UnloadPreviewUIForm();

        GameEntry.Event.Fire(this, new UItoGameEvent(BridgeState.UIPause));
    }

    public void OnContinueClick()
    {
        popDialogObj.SetActive(false);
        GameEntry.Event.Fire(this, new UItoGameEvent(BridgeState.UIResume));
    }


    /// <summary>
    /// Quit is fired first, and after 0.3 s the loading form opens with a LevelUnPreload parameter;
    /// OpenLevelUI then opens the checkpoint form with the same user data.
    /// </summary>
    private IEnumerator ChangeToUIForm(object userData, OpenUISuccessCallback openUISuccess)
    {
        CleanUp();
        yield return new WaitForSeconds(0.3f);
        GameUIManager.Instance.OpenLoadingUIForm("U_LoadUI",
            new LoadingParam(LoadingType.LevelUnPreload, userData, OpenLevelUI), openUISuccess);
    }

    private void OpenLevelUI(object userData)
    {
        GameUIManager.Instance.OpenUIForm("U_CheckpointUI", userData, null);
    }

    private void CleanUp()
    {
        GameEntry.Event.Fire(this, new UItoGameEvent(BridgeState.UIQuit));
    }

    #endregion

    #region 游戏状态变化通知

    private void OnGameInfoMessage(object sender, GameEventArgs e)
    {
        var ar = (GameInfoToUIEvent) e;
        if (ar is null)
        {
            return;
        }

        //初始化：area是总面积
        if (ar.TotalArea > 0)
        {
            Logic.Statistics.instance.LevelTotalPolyArea = ar.TotalArea;
            Logic.Statistics.instance.LevelRemainPolyArea = ar.CurArea;
        }
        else if (ar.CurArea > 0)
        {
            Logic.Statistics.instance.Slash(ar.CurArea);
        }

        UpdateBattleUI();
    }

    private void OnGameStateMessage(object sender, GameEventArgs e)
    {
        var ge = (GameStateToUIEvent) e;
        switch (ge.State)
        {
            // PreEnd opens the win UI only on a win; End opens the end UI in every case, and
            // WaitRelive opens the life-items form with the current level.
            case BattleState.Battle_PreEnd:
                if (Logic.Statistics.instance.isWin)
                {
                    GameUIManager.Instance.OpenPopUIForm("U_WinUI", Logic.Statistics.instance.NewLevelData, null);
                }

                break;

            case BattleState.Battle_End:
                GameUIManager.Instance.OpenPopUIForm("U_EndUI", Logic.Statistics.instance.NewLevelData, null);
                break;

            case BattleState.Battle_WaitRelive:
                GameUIManager.Instance.OpenUIForm("U_LifeItemsUI", level, null);
                break;

            default:
                break;
        }
    }

    private void OnBattleItemInvalid(object sender, GameEventArgs e)
    {
        var invalidItem = (BattleItemInvalidEvent) e;
        var count = invalidItem.Count;
        var itemId = invalidItem.ItemID;

        var item = GameEntry.DataTable.GetDataTable<DRItems>().GetDataRow(itemId);
        // Recorded whether or not an expiry animation plays; with one, the permanent item count is
        // updated after the animation calls back, without one at once.
        statistics.AddInvalidItem(item.Id);
        // Without a usable expiry asset, this falls through to the immediate UsePermanentItem
        // below.
        if (item.EffectAnimation != "0")
        {
            //播放道具失效特效
            var aniName = string.Format("Item_{0}", item.EffectAnimation);
            if (GameBattleResource.BattleResource.HasAsset(aniName))
            {
                ShowItemEffectInvalid(item, aniName, () => { Logic.Items.UsePermanentItem(item.Id, count); });
                return;
            }
        }
        Logic.Items.UsePermanentItem(item.Id, count);
    }

    /// <summary>
    /// Unlike ShowItemEffect, this looks up LevelItemEffect on the root only and sets no target
    /// position, so the effect plays at the node origin.
    /// </summary>
    private void ShowItemEffectInvalid(DRItems item, string animationName, LevelItemEffect.Callback callback)
    {
        var itemEffectObj = Instantiate((GameObject) GameBattleResource.BattleResource.GetAsset(animationName));

        var levelItemEffect = itemEffectObj.GetComponent<LevelItemEffect>();
        levelItemEffect.SetItemInfo(item.Id, callback);

        itemEffectObj.transform.parent = itemEffectNode.transform;
        itemEffectObj.transform.localPosition = Vector3.zero;
    }


    private void OnBuyItemSuccess(object sender, GameEventArgs e)
    {
        // The group is null when the form was opened with null data, because InitUI was skipped.
        if (mFixedItemGroup != null)
        {
            mFixedItemGroup.Refresh();
        }
    }

    private void OnUpdateUIEvent(object sender, GameEventArgs e)
    {
        if (mFixedItemGroup != null)
        {
            mFixedItemGroup.Refresh();
        }
    }

    #endregion
}
