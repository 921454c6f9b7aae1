/*
 * Phase lock dialog. OnInit finds the title, the cost text and the description container by child
 * name. OnOpen shows the star count and the localized price, using RmbPrice when the current
 * language is Chinese and Price otherwise. It then lays out the description row by hand from the
 * texts' preferred widths and centers it. Closing rewinds the "open" animation.
 */
using Game.GameFramework.Extensions.UI;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using BralaVik;

public class LockUIForm : UGuiFormLogic
{
    [SerializeField] private Text mNumText;
    [SerializeField] private Text mFirstDesText;
    [SerializeField] private Text mEndDesText;
    [SerializeField] private Image mImageIcon;
    private Text mTitleText;
    private Text mCostGoldText;
    private Transform mDesTrans;

    [SerializeField] private float space = 5f;

    protected internal override void OnInit(object userData)
    {
        base.OnInit(userData);
        mTitleText = GetChildComponent<Text>("Title");
        mCostGoldText = GetChildComponent<Text>("Text_CostGold");
        mDesTrans = GetChildComponent<Transform>("DesContent");
    }

    public void OnCloseButtonClick()
    {
        GameUIManager.Instance.CloseUI(this);
    }

    protected internal override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        DoPlay("open");
        var param = (LevelUnlockParam)userData;
        mNumText.text = param.Stars.ToString();
        var priceText = param.PhaseUnlock.Price.ToString();
        if (LocalizationManager.CurrentLanguage == "Chinese")
        {
            priceText = param.PhaseUnlock.RmbPrice.ToString();
        }

        GameEntry.LocalizeComponent.SetParam(mCostGoldText, "Text_Money", priceText);
        // Row order is first text, 43-wide icon, number, end text, with space between each. For
        // example, with a first text 100 wide, a number 20 wide, an end text 80 wide and space 5,
        // the icon sits at 105, the number at 153 and the end text at 178, for a total width of
        // 258.
        var desWidth1 = mFirstDesText.preferredWidth;
        var imageWidth = 43f;
        var numWidth = mNumText.preferredWidth;
        var desWidth2 = mEndDesText.preferredWidth;
        var theWidth = desWidth1;
        var theHeight = mFirstDesText.GetComponent<RectTransform>().sizeDelta.y;
        mFirstDesText.GetComponent<RectTransform>().sizeDelta = new Vector2(theWidth, theHeight);
        theWidth += space;
        mImageIcon.transform.localPosition = new Vector3(theWidth, 0, 0);
        mImageIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(imageWidth, theHeight);
        theWidth += imageWidth + space;
        mNumText.transform.localPosition = new Vector3(theWidth, mNumText.transform.localPosition.y, 0);
        mNumText.GetComponent<RectTransform>().sizeDelta = new Vector2(numWidth, theHeight);
        theWidth += numWidth + space;
        mEndDesText.transform.localPosition = new Vector3(theWidth, 0, 0);
        mEndDesText.GetComponent<RectTransform>().sizeDelta = new Vector2(desWidth2, theHeight);
        theWidth += desWidth2;

        var actualLenght = theWidth / 2;
        // Moving the container left by half the total width, -129 in that example, puts the row's
        // midpoint at x 0 of its parent.
        mDesTrans.localPosition = new Vector3(-actualLenght, mDesTrans.localPosition.y, 0);
    }

    protected internal override void OnClose(object userData)
    {
        base.OnClose(userData);
        RewindAnimation();
    }
}
