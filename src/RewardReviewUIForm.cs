/*
 * Reward preview popup. OnOpen places the content beside the mouse position, then shows the gold
 * image for a phase reward id of 0 and the item image for any other id. The item sprite comes from
 * the "Main" atlas under the item's IconInBottom name. The amount goes to the number text and the
 * "in" animation plays; closing rewinds it.
 */
using UnityEngine;
using UnityEngine.UI;
using BralaVik;

public class RewardReviewUIForm : Game.GameFramework.Extensions.UI.UGuiFormLogic
{
	[SerializeField] private Button mCloseButton;
    [SerializeField] private Text mNumText;
    [SerializeField] private Transform mContentTrans;
    private Image mGoldImage;
    private Image mItemImage;
    private string iconName = string.Empty;

	protected internal override void OnInit(object userData)
	{
		base.OnInit(userData);
		mCloseButton.onClick.AddListener(OnCloseButtonClick);
		mGoldImage = GetChildComponent<Image>("Image_Gold");
		mItemImage = GetChildComponent<Image>("Image_Item");
	}

	protected internal override void OnOpen(object userData)
	{
		base.OnOpen(userData);
        SetRewardPosition();
		var phaseUnlock = (DRPhaseUnlock)userData;
		var id = phaseUnlock.Reward[0];
		var num = phaseUnlock.Reward[1];

		if (id == 0)
		{
			mGoldImage.gameObject.SetActive(true);
            mItemImage.gameObject.SetActive(false);
		}
		else
		{
            mGoldImage.gameObject.SetActive(false);
            mItemImage.gameObject.SetActive(true);
            var itemData = GameEntry.DataTable.GetDataTable<DRItems>().GetDataRow(id);
            iconName = itemData.IconInBottom;
            GameEntry.Resource.LoadAsset(
                BralaVik.Utility.Asset.GetAtlasAsset("Main"),
                new GameFramework.Resource.LoadAssetCallbacks(LoadAssetSuccess));
		}

        mNumText.text = num.ToString();
        DoPlay("in");
	}

    private void SetRewardPosition()
    {
        var canvas = transform.GetComponent<Canvas>();
        Vector3 position;
        // Projects the mouse's screen position through the canvas camera onto the canvas plane to
        // get a world point.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out position);
        // Subtracting (78, -35) moves the point 78 units left and 35 up.
        position -= new Vector3(78, -35, 0);
        mContentTrans.position = position;
        Vector3 loaclPos = mContentTrans.localPosition;
        // Only the vertical position follows the mouse; the local x is then fixed at 191.
        mContentTrans.localPosition = new Vector3(191, loaclPos.y, 0);
    }

    private void LoadAssetSuccess(string assetName, object asset, float duration, object userData)
    {
        // The atlas loads asynchronously; OnOpen sets iconName before starting the load.
        if (mItemImage != null)
        {
            var starSheet = (Game.GameFramework.Extensions.Resource.SpriteSheetPack)asset;
            mItemImage.sprite = starSheet.GetSpriteByName(iconName);
        }
    }

    private void OnCloseButtonClick()
	{
		GameUIManager.Instance.CloseUI(this);
	}

	protected internal override void OnClose(object userData)
	{
		base.OnClose(userData);
		RewindAnimation();
	}
}
