/*
 * Panel for a locked phase. InitUI shows the stars still needed, the stage title and the localized
 * price, then lays out the description row by hand and centers it. The buy button, wired in Awake,
 * calls MoneyUnlockPhase for the phase last passed to InitUI, then runs the action given to
 * SetBuyClickHandler, if one was set.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using BralaVik;

public class PhaseLockUI : MonoBehaviour
{
    [SerializeField] private Text mNumText;
    [SerializeField] private Text mFirstDesText;
    [SerializeField] private Text mEndDesText;
    [SerializeField] private Image mImageIcon;

    [SerializeField] private Text mTitleText;
    [SerializeField] private Text mCostMoneyText;
    [SerializeField] private Transform mDesTrans;
    [SerializeField] private Button mBuyButton;
    private int phase;
    private System.Action showLevelAction;
    private float space = 5f;

    private void Awake()
    {
        mBuyButton.onClick.AddListener(OnUnlockPhaseClick);
    }

    public void SetBuyClickHandler(System.Action showPhaseLevelAction)
    {
        showLevelAction = showPhaseLevelAction;
    }

    public void InitUI(int phaseId)
    {
        phase = phaseId;
        var phaseUnlockData = GameEntry.DataTable.GetDataTable<DRPhaseUnlock>().GetDataRow(phaseId);
        // Stars still needed are the phase requirement minus all stars earned so far; for example,
        // 30 required and 22 earned shows 8.
        var stars = phaseUnlockData.Stars - Logic.Level.GetAllLevelStars();
        mNumText.text = stars.ToString();
        // Chinese shows RmbPrice; every other language shows Price.
        var priceText = LocalizationManager.CurrentLanguage == "Chinese" ? phaseUnlockData.RmbPrice.ToString() : phaseUnlockData.Price.ToString();
        GameEntry.LocalizeComponent.SetParam(mTitleText, "Title_Stage", phaseId.ToString());
        GameEntry.LocalizeComponent.SetParam(mCostMoneyText, "Text_Money", priceText);
        

        var desWidth1 = mFirstDesText.preferredWidth;
        var numWidth = mNumText.preferredWidth;
        var imageWidth = 43f;
        var desWidth2 = mEndDesText.preferredWidth;
        // Unlike LockUIForm, the number comes before the 43-wide icon. For example, with a first
        // text 100 wide, a number 20 wide, an end text 80 wide and space 5, the number sits at
        // 105, the icon at 130 and the end text at 178. The total width is 258, and the container
        // moves to -129 to center the row.
        var theWidth = desWidth1;
        var theHeight = mFirstDesText.GetComponent<RectTransform>().sizeDelta.y;
        mFirstDesText.GetComponent<RectTransform>().sizeDelta = new Vector2(theWidth, theHeight);
        theWidth += space;
        mNumText.transform.localPosition = new Vector3(theWidth, mNumText.transform.localPosition.y, 0);
        mNumText.GetComponent<RectTransform>().sizeDelta = new Vector2(numWidth, theHeight);
        theWidth += numWidth + space;
        mImageIcon.transform.localPosition = new Vector3(theWidth, 0, 0);
        mImageIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(imageWidth, theHeight);
        theWidth += imageWidth + space;
        mEndDesText.transform.localPosition = new Vector3(theWidth, 0, 0);
        mEndDesText.GetComponent<RectTransform>().sizeDelta = new Vector2(desWidth2, theHeight);
        theWidth += desWidth2;

        var actualLenght = theWidth / 2;
        mDesTrans.localPosition = new Vector3(-actualLenght, mDesTrans.localPosition.y, 0);
    }

    private void OnUnlockPhaseClick()
    {
        Logic.Level.MoneyUnlockPhase(phase);
        if (showLevelAction != null)
        {
            showLevelAction.Invoke();
        }
    }
}
