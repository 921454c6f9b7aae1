/*
 * Fills one row of shop slots. ShopItemGroup walks its child objects in order, pairs each with a
 * ShopData entry, and hides slots that have no data. Each pair becomes a ShopItem, which finds its
 * Text and Image children by name, writes the gold amount and the localized price, and loads the
 * icon sprite asynchronously. On click, a ShopItem adds the entry's gold to the player's total and
 * fires a resource bar refresh event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameFramework.Resource;
using Game.GameFramework.Extensions.Resource;

namespace BralaVik
{
    /// <summary>
    /// 一组商店
    /// </summary>
    public class ShopItemGroup : MonoBehaviour
    {
        private List<ShopItem> mShopItems = new List<ShopItem>();

        public ShopItemGroup()
        {
            
        }

        /// <summary>
        /// Child i gets shops[i]. With three children and one entry, child 0 is shown and children
        /// 1 and 2 are hidden. mShopItems is cleared first so it holds only the current row.
        /// </summary>
        public void InitShopping(List<ShopData> shops)
        {
            mShopItems.Clear();
            int childCount = this.transform.childCount;

            for (int i = 0; i < childCount; i++)
            {
                GameObject itemObj = this.transform.GetChild(i).gameObject;
                if (i < shops.Count)
                {
                    itemObj.SetActive(true);
                    mShopItems.Add(new ShopItem(itemObj, shops[i]));
                }
                else
                {
                    itemObj.SetActive(false);
                }
            }
        }

    }

    public class ShopItem {

        private GameObject mItemObject;
        private ShopData mShopData;

        private Text mGoldText;
        private Text mPriceText;
        private Image mIconImage;

        public ShopItem(GameObject itemObj, ShopData shop)
        {
            mItemObject = itemObj;
            mShopData = shop;
            // A null entry keeps the object and data but skips the child lookup, text, icon
            // loading and button wiring.
            if (shop == null)
            {
                return;
            }

            InitComponent();
            RefreshItem();

        }

        private void InitComponent()
        {
            if (mItemObject != null)
            {

                // Searches all descendants by exact name. A missing child leaves its field null,
                // and RefreshItem skips that part.
                var trans = mItemObject.GetComponentsInChildren<Transform>();
                foreach (var item in trans)
                {
                    if (item.name == "Text_Gold")
                    {
                        mGoldText = item.GetComponent<Text>();
                    }
                    else if (item.name == "Text_Money")
                    {
                        mPriceText = item.GetComponent<Text>();
                    }
                    else if (item.name == "Image_Icon")
                    {
                        mIconImage = item.GetComponent<Image>();
                    }
                }

                var btn = mItemObject.GetComponentInChildren<Button>();
                // The same slot object can receive a new ShopItem each time its row is filled, so
                // old handlers are cleared to leave exactly one click handler, the one for this
                // item.
                btn.onClick.RemoveAllListeners();    //移除所有点击事件
                btn.onClick.AddListener(OnShopItemClick);


            }
        }

        private void OnShopItemClick()
        {
            // Example: 500 gold and a table Gold of 100 gives 600. The event carries the updated
            // total, read back from Logic.Common.Gold.
            int tempGold = BralaVik.Logic.Common.Gold + mShopData.shopTable.Gold;
            BralaVik.Logic.Common.UpdateGold( tempGold );
            GameEntry.Event.Fire(this, new ResourceBarRefreshEventArgs(new
               ResourceBarParam(BralaVik.Logic.Common.Gold, false)));
        }

        void RefreshItem()
        {
            if (mGoldText != null)
            {
                mGoldText.text = mShopData.shopTable.Gold.ToString();
            }

            if (mPriceText != null)
            {
                GameEntry.LocalizeComponent.SetParam(mPriceText, "Text_Money", mShopData.price);
            }
            if (mIconImage != null)
            {
                // The icon sprite is set later in loadAssetSuccess, once the "Main" atlas asset
                // finishes loading, not here.
                GameEntry.Resource.LoadAsset(Utility.Asset.GetAtlasAsset("Main"), new LoadAssetCallbacks(loadAssetSuccess));
            }
        }

        void loadAssetSuccess(string assetName, object asset, float duration, object userData)
        {
            SpriteSheetPack spritePack = (SpriteSheetPack)asset;
            mIconImage.sprite = spritePack.GetSpriteByName(mShopData.shopTable.Image);
        }


    }

}
