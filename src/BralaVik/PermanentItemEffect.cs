/*
 * Effect indicator for permanent items: each RefreshEffect adds one to the item's stored permanent
 * count, and the slot shows a full fill, the icon and that count. Update rereads the count, and
 * once it drops to zero the record is cleared so that the owning list removes the effect.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace BralaVik
{
    public class PermanentItemEffect : AbsItemEffect
    {
        public PermanentItemEffect(GameObject itemObj, DRItems item) : base(itemObj, item)
        {
            mEffectIcon.gameObject.SetActive(true);
            mEffectCd.fillAmount = 1;
        }

        public override void RefreshEffect()
        {

            Logic.Items.AddPermanentItemCount(mItem.Id);
            RefreshItemObject(mItemObj);
        }
        public override void RefreshItemObject(GameObject itemObj)
        {
            base.RefreshItemObject(itemObj);
            SetNumText();
            SetIcon();
        }

        private void SetNumText()
        {
            if (mEffectNumText != null && mItem != null)
            {
                int count = Logic.Items.GetPermanentItemCount(mItem.Id);
                if (count <= 0)
                {
                    mItem = null;
                    return;
                }
                // Integer division: counts of 9 or more show "9+", counts of 2 to 8 show the
                // number and a count of 1 shows nothing.
                bool overNum = (count / 9) > 0;

                if (overNum)
                {
                    mEffectNumText.text = "9+";
                }
                else
                {
                    mEffectNumText.text = count > 1 ? count + string.Empty : string.Empty;
                }
            }
        }

        public override void Update(float time)
        {
            base.Update(time);
            SetNumText();
        }
    }
}
