/*
 * Base for the on-screen indicator of an active item effect, bound to one slot game object.
 * InitComponent looks up the slot's children named Icon_Image and Num_Text, and the slot's own
 * Image, which serves as a cooldown fill. The constructor wires these components, clears the fill
 * and text through Reset, then calls the subclass RefreshEffect. An effect counts as active while
 * it still holds an item record; subclasses clear that record to end it. The owning list then
 * calls Destroy, and it may rebind surviving effects to other slots through RefreshItemObject.
 * Icons come from the atlas asset named Main, which is loaded asynchronously.
 */
using GameFramework;
using Game.GameFramework.Extensions.Resource;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Time;
using UnityGameFramework.Runtime;
using GameFramework.Event;

namespace BralaVik
{
    public abstract class AbsItemEffect
    {
        protected DRItems mItem;
        public GameObject mItemObj;
        protected Image mEffectIcon;
        protected Text mEffectNumText;
        protected Image mEffectCd;
        public abstract void RefreshEffect();

        public AbsItemEffect(GameObject itemObj, DRItems item)
        {
            mItemObj = itemObj;
            mItem = item;
            // Order matters: Reset and RefreshEffect both use the components that InitComponent
            // looks up here.
            InitComponent();
            Reset();
            RefreshEffect();
        }

        public bool IsActive
        {
            get { return mItem != null; }
        }

        public bool IsSame(int id)
        {
            if (mItem != null && mItem.Id == id)
            {
                return true;
            }
            return false;
        }

        protected void InitComponent()
        {
            if (mItemObj != null)
            {
                Transform[] childrens = mItemObj.GetComponentsInChildren<Transform>();
                for (int i = 0; i < childrens.Length; i++)
                {
                    if (childrens[i].name == "Icon_Image")
                    {
                        mEffectIcon = childrens[i].GetComponent<Image>();
                    }
                    else if (childrens[i].name == "Num_Text")
                    {
                        mEffectNumText = childrens[i].GetComponent<Text>();
                    }
                }
                mEffectCd = mItemObj.GetComponent<Image>();
                // Rebinding through RefreshItemObject also passes here, so the fill reads full
                // until a subclass or Update sets it again.
                mEffectCd.fillAmount = 1;
            }
        }

        protected void Reset()
        {
            mEffectCd.fillAmount = 0;
            mEffectNumText.text = string.Empty;
        }

        public virtual void RefreshItemObject(GameObject itemObj)
        {
            mItemObj = itemObj;
            InitComponent();
        }

        protected void SetIcon()
        {
            if (mEffectIcon != null)
            {
                GameEntry.Resource.LoadAsset(Utility.Asset.GetAtlasAsset("Main"), new GameFramework.Resource.LoadAssetCallbacks(loadAssetSuccess));
            }
        }
        private void loadAssetSuccess(string assetName, object asset, float duration, object userData)
        {
            // The load callback can arrive after the effect has ended; a cleared record leaves the
            // icon unchanged.
            if (mItem != null)
            {
                SpriteSheetPack sp = (SpriteSheetPack)asset;
                mEffectIcon.sprite = sp.GetSpriteByName(mItem.StateIcon);
            }

        }
        public virtual void Update(float time)
        {

        }
        public virtual void Destroy()
        {
            if (mItemObj != null)
            {
                mItemObj.SetActive(false);
            }
        }
    }
}
