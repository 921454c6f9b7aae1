/*
 * Unity component behind one fixed item button in battle, filled in by BattleFixedItemGroup.
 * InitItem stores the item, use callback and controller, finds child objects by name and calls
 * RefreshItem. RefreshItem reads the saved stock and unlock status to pick a Locked, Normal or Buy
 * state, then redraws the count, lock overlay, icon, tint and add marker. A click in Normal hands
 * the item to the use callback; a click in Buy opens the purchase form, at most once per second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Game.GameFramework.Extensions.Resource;
using Game.GameFramework.Extensions.UI;
using GameFramework;

namespace BralaVik
{
    public class FixedItem : MonoBehaviour
    {
        private BaseController controller;
        private Image IconImage;
        private Button mButton;
        private Text numText;
        private DRItems items;
        private GameObject lockObject;
        private GameObject addImgObject;
        private BattleFixedItemGroup.OnUseFixedItem onUse;
        private ItemStateEnum state = ItemStateEnum.Normal;
        private bool isClick = false;
        void InitComponent()
        {
            mButton = transform.GetComponent<Button>();
            mButton.onClick.AddListener(OnItemClick);
            // The result includes this object's own transform, and when a child name appears more
            // than once the last match wins.
            Transform[] t_array = transform.GetComponentsInChildren<Transform>();
            foreach (Transform t in t_array)
            {
                if (t.name == "Num_Text")
                {
                    numText = t.GetComponent<Text>();
                }
                else if (t.name == "Image_Icon")
                {
                    IconImage = t.GetComponent<Image>();
                }
                else if (t.name == "Image_lock")
                {
                    lockObject = t.gameObject;
                }
                else if (t.name == "Image_Add")
                {
                    addImgObject = t.gameObject;
                }
            }
        }

        public void InitItem(BaseController controller, DRItems item, BattleFixedItemGroup.OnUseFixedItem useItem)
        {
            this.items = item;
            this.onUse = useItem;
            this.controller = controller;
            InitComponent();

            RefreshItem();
        }

        public void RefreshItem()
        {
            int itemCount = 0;
            if (items != null)
            {
                itemCount = Logic.Items.GetItemNum(items.Id);
            }
            // The state is computed before drawing so that the click handler acts on the state
            // being shown.
            state = GetState();

            switch (state)
            {
                case ItemStateEnum.Locked:
                // Locked and Buy show no number, while Normal shows the stock as text, for example
                // "3".
                case ItemStateEnum.Buy:
                    numText.text = string.Empty;
                    break;
                default:
                    numText.text = itemCount + string.Empty;
                    break;
            }

            bool unlock = IsUnlock();
            lockObject.SetActive(!unlock);
            IconImage.gameObject.SetActive(unlock);
            mButton.interactable = unlock;
            Image bg = GetComponent<Image>();
            // The tint is read while interactable still equals the unlock result, before
            // UpdateButtonEnable may turn it off.
            bg.color = mButton.interactable ? Color.white : new Color(0, 0.7f, 1, 0.5f);

            if (unlock)
            {
                SetIcon();
                // May disable the button again when the statistics say the item can't be used now;
                // this is only reached with a non-null, unlocked item.
                UpdateButtonEnable();
            }

            // The add marker shows only for an unlocked, currently usable item with no stock,
            // which is the Buy state on an enabled button.
            bool addInBg = itemCount < 1 && unlock && mButton.interactable;

            addImgObject.SetActive(addInBg);

        }

        private void UpdateButtonEnable()
        {
            mButton.interactable = Logic.Statistics.instance.CanUseItem(items.Id);
        }
        private void SetIcon()
        {
            if (IconImage != null)
            {
                GameEntry.Resource.LoadAsset(Utility.Asset.GetAtlasAsset("Main"), new GameFramework.Resource.LoadAssetCallbacks(loadAssetSuccess));
            }
        }
        private void loadAssetSuccess(string assetName, object asset, float duration, object userData)
        {
            SpriteSheetPack sp = (SpriteSheetPack)asset;
            IconImage.sprite = sp.GetSpriteByName(items.IconInBottom);
            // Uses the same blue as the disabled background, but fully opaque.
            IconImage.color = new Color(0, 0.7f, 1, 1);
        }

        private ItemStateEnum GetState()
        {
            bool unLock = IsUnlock();
            if (unLock)
            {
                // Unlocked with stock is Normal and unlocked with none is Buy; a null item counts
                // as locked.
                return Logic.Items.GetItemNum(items.Id) > 0 ? ItemStateEnum.Normal : ItemStateEnum.Buy;
            }
            else
            {
                return ItemStateEnum.Locked;
            }
        }

        private bool IsUnlock()
        {
            if (items == null)
            {
                return false;
            }
            return Logic.Items.IsUnlockItem(items.Id);
        }
        #region 响应事件
        private void OnItemClick()
        {
            switch (state)
            {
                case ItemStateEnum.Normal:
                    if (onUse != null)
                    {
                        onUse(items);
                    }
                    break;
                case ItemStateEnum.Buy:
                    // isClick drops further Buy clicks until EnableClick clears it one second
                    // later.
                    if (isClick == true)
                    {
                        return;
                    }
                    Log.Info("111111");
                    isClick = true;
                    StartCoroutine(EnableClick());
                    // The item record is passed as user data to the purchase form.
                    GameUIManager.Instance.OpenUIForm("U_BuyItemsUI", items, null);
                    break;
            }
        }

        IEnumerator EnableClick()
        {
            yield return new WaitForSeconds(1);
            isClick = false;
        }
        #endregion
        private enum ItemStateEnum
        {
            Locked = 0,
            Normal,
            Buy,
        }
    }
}
