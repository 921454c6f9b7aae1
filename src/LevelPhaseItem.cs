/*
 * Shows a chapter header row in the level list. InitPhase shows either the unlocked header, with
 * its title and star progress, or the locked panel. It then resizes its own RectTransform to the
 * height of the shown content and reports the new size to the owning LoopListView2. The reward box
 * reflects whether every star is earned and whether the chapter reward was claimed, and clicking
 * it either claims the reward or opens a preview. Awake must run first, because InitPhase and
 * SetUnlockPhaseHandler use the references it caches.
 */
using BralaVik;
using SuperScrollView;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelPhaseItem : MonoBehaviour {
    [SerializeField]
    private Text phaseText;
    [SerializeField]
    private Text starText;
    
    [SerializeField]
    private GameObject mLockContent;
    [SerializeField]
    private GameObject mHeadContent;
    [SerializeField]
    private Button RewardBtn;
    [SerializeField]
    private GameObject RewardOpenBtnObj;

    private Animation rewardBoxAnimation;
    private bool unlocked;
    private bool isFullStar = false;

    private RectTransform mRectTransform;
    private Slider mStarSlider;
    private PhaseLockUI lockUI;

    private int phase;

    private float headContentHeight;
    private float lockContentHeight;

    private void Awake() {
        mRectTransform = GetComponent<RectTransform>();
        // Passing true includes inactive children, so the slider and lock UI are found even while
        // their content is hidden.
        mStarSlider = GetComponentInChildren<Slider>(true);
        lockUI = gameObject.GetComponentInChildren<PhaseLockUI>(true);
        RewardBtn.onClick.AddListener(OnRewardBtnClick);
        rewardBoxAnimation = RewardBtn.GetComponent<Animation>();
    }

    /// <summary>
    /// 解锁章节处理
    /// </summary>
    /// <param name="unlockPhaseAction"></param>
    public void SetUnlockPhaseHandler(Action unlockPhaseAction) {
        lockUI.SetBuyClickHandler(unlockPhaseAction);
    }

    private void InitComponent() {
        headContentHeight = mHeadContent.GetComponent<RectTransform>().sizeDelta.y;
        lockContentHeight = mLockContent.GetComponent<RectTransform>().sizeDelta.y;
    }
    public void InitPhase(int id) {
        phase = id;

        InitComponent();

      unlocked = Logic.Level.IsUnlockPhase(id);


        mHeadContent.SetActive(unlocked);
        mLockContent.SetActive(!unlocked);

        var loopItem = gameObject.GetComponent<LoopListViewItem2>();
        if (unlocked) {
            int star = Logic.Level.GetPhaseStar(phase);
            int maxStar = Logic.Level.GetMaxPhaseStars(phase);

            // Full stars means star is at least maxStar, for example 15 of 15.
            isFullStar = (star >= maxStar);
            GameEntry.LocalizeComponent.SetParam(phaseText, "Title_Stage", id.ToString());
            SetPhaseStar(star, maxStar);
            ShowContent();
            mRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, headContentHeight);
        } else {
                            mRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lockContentHeight);
            lockUI.InitUI(id);
        }
        loopItem.ParentListView.OnItemSizeChanged(loopItem.ItemIndex);
        RefreshRewardState();
    }

    /// <summary>
    /// 检查奖励显示  刷新奖励按钮的统一处理  
    /// </summary>
    private void RefreshRewardState() {
        var anim = this.RewardBtn.GetComponent<Animation>();
        if (!this.isFullStar) {
            anim.playAutomatically = false;
            anim.Stop("A_zhendong");
            anim.transform.localRotation = Quaternion.identity;
            this.ShowRewardButton(false);
            return;
        }
        if (!Logic.Level.IsRewardPhase(this.phase) && this.isFullStar) {
            anim.playAutomatically = true;
            anim.wrapMode = WrapMode.Loop;
            anim.Play("A_zhendong");
            this.ShowRewardButton(false);
        } else {
            anim.playAutomatically = false;
            anim.Stop();
            anim.transform.localRotation = Quaternion.identity;
            this.ShowRewardButton(true);
        }
    }
    /// <summary>
    /// With isOpen true, the clickable box is hidden and the open-box object is shown.
    /// </summary>
    private void ShowRewardButton(bool isOpen) {
        this.RewardBtn.gameObject.SetActive(!isOpen);
        this.RewardOpenBtnObj.SetActive(isOpen);
    }
    private void ShowContent() {
        mHeadContent.SetActive(unlocked);
        mLockContent.SetActive(!unlocked);
    }
    

    private void SetPhaseStar(int star, int maxStar) {
        string format = "{0}/{1}";
        starText.text = string.Format(format, star, maxStar);
        // Slider fraction, for example 9 of 15 gives 0.6.
        mStarSlider.value = star * 1.0f / maxStar;
    }

    private void OnRewardBtnClick() {
        DRPhaseUnlock data = GameEntry.DataTable.GetDataTable<DRPhaseUnlock>().GetDataRow(this.phase);
        // The reward is claimed only with full stars and no earlier claim. RewardPhase runs before
        // the refresh, so the box switches to open. Any other click opens the review form.
        if (this.isFullStar && !Logic.Level.IsRewardPhase(this.phase)) {
            Logic.Level.RewardPhase(this.phase);
            GameUIManager.Instance.OpenUIForm("U_OpenRewardUI", "msg", data);
            this.RefreshRewardState();
        } else {
            GameUIManager.Instance.OpenUIForm("U_ReviewRewadUI", "msg", data);
        }
    }
}
