/*
 * Effect indicator for timed items: the fill drains from full to empty over the item's Time,
 * measured in real time since the last RefreshEffect. The record is cleared once the time runs
 * out, so the owning list removes the effect.
 */
using UnityEngine;
using static UnityEngine.Time;
using GameFramework;
using UnityGameFramework.Runtime;

namespace BralaVik
{
    public class TimeItemEffect : AbsItemEffect
    {
        private float startTime = 0;

        public TimeItemEffect(GameObject itemObj, DRItems item) : base(itemObj, item)
        {
            mEffectCd.fillAmount = 0;
        }

        public override void RefreshEffect()
        {
            // Starts the timer now, so the effect runs the item's full mItem.Time.
            startTime = realtimeSinceStartup;
            RefreshItemObject(mItemObj);
        }

        public override void RefreshItemObject(GameObject itemObj)
        {
            base.RefreshItemObject(itemObj);
            SetIcon();
        }

        public override void Update(float time)
        {
            // For example, Time 10 with 4 seconds elapsed gives 0.6; the time argument is ignored.
            float result = (mItem.Time - (realtimeSinceStartup - startTime)) / mItem.Time;
            mEffectCd.fillAmount = result;
            if (result <= 0)
            {
                mItem = null;
                return;
            }
        }
    }
}
