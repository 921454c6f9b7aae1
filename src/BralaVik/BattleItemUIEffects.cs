/*
 * Unity component that shows active item effects in a fixed set of slot objects, taken from its
 * direct children at Start and hidden there. TakeEffectItem either refreshes the effect already
 * shown for an item or creates a permanent or timed effect in the next free slot. Effects fill
 * slots in list order, so after each repack effect i is bound to child i. Every 0.1 seconds Update
 * ticks the active effects, drops the ended ones and then repacks the survivors into the leading
 * slots. Disabling the component removes all effects and hides every slot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BralaVik
{
    public class BattleItemUIEffects : MonoBehaviour
    {
        readonly List<AbsItemEffect> mItemEffects = new List<AbsItemEffect>();
        private GameObject[] mItemEffectObjects = null;
        /// <summary>
        /// Seconds left until the next tick; Update counts it down by frame time.
        /// </summary>
        float delay = 0.1f;
        void Start()
        {
            var childCount = transform.childCount;
            mItemEffectObjects = new GameObject[childCount];
            for (int i = 0; i < childCount; i++)
            {
                mItemEffectObjects[i] = transform.GetChild(i).gameObject;
                mItemEffectObjects[i].gameObject.SetActive(false);
            }
        }

        void Update()
        {
            delay -= Time.deltaTime;
            if (delay < 0)
            {
                delay = 0.1f;
            }
            else
            {
                return;
            }
            bool flag = false;
            // Walks backwards so that removing the current entry doesn't shift the entries still
            // to be visited.
            for (int i = mItemEffects.Count - 1; i > -1; i--)
            {
                var item = mItemEffects[i];
                if (item.IsActive)
                {
                    // Passes the reset interval of 0.1 rather than the elapsed frame time.
                    mItemEffects[i].Update(delay);
                }
                else
                {
                    flag = true;
                    RemoveItemEffect(item);
                }
            }

            if (flag)
            {
                flag = false;
                RefreshItemEffect();
            }
        }

        public bool IsEffectFull()
        {
            return mItemEffects.Count >= mItemEffectObjects.Length;
        }

        private void RemoveItemEffect(AbsItemEffect itemEffect)
        {
            itemEffect.Destroy();
            mItemEffects.Remove(itemEffect);
        }

        private void RefreshItemEffect()
        {
            for (int i = 0; i < mItemEffectObjects.Length; i++)
            {
                if (i < mItemEffects.Count)
                {
                    mItemEffectObjects[i].SetActive(true);
                    mItemEffects[i].RefreshItemObject(mItemEffectObjects[i]);
                }
                else
                {
                    mItemEffectObjects[i].SetActive(false);
                }
            }
        }

        private AbsItemEffect GetSameItemEffect(int id)
        {
            for (int i = 0; i < mItemEffects.Count; i++)
            {
                if (mItemEffects[i].IsSame(id))
                {
                    return mItemEffects[i];
                }
            }
            return null;
        }

        public Vector3 GetItemEffectPosition(int itemId)
        {
            for (int i = 0; i < mItemEffects.Count; i++)
            {
                if (mItemEffects[i].IsSame(itemId))
                {
                    return mItemEffects[i].mItemObj.transform.position;
                }
            }
            // With no effect for this item, returns the position of the slot that the next new
            // effect would take in TakeEffectItem.
            return mItemEffectObjects[mItemEffects.Count].transform.position;
        }
        public void TakeEffectItem(DRItems item)
        {
            // Time type 2 shows no indicator, type 1 becomes a permanent effect and type 3 a timed
            // one. If every slot is taken and the item has no effect yet, the call does nothing.
            if (item.TimeType == 2) return;
            AbsItemEffect absItemEffect = GetSameItemEffect(item.Id);
            if (absItemEffect != null)
            {
                //在相同，则出刷新
                absItemEffect.RefreshEffect();
            }
            else if (!IsEffectFull())
            {
                // The new effect takes the slot whose index equals the current count, which is the
                // first unused slot because effects are kept packed.
                int index = mItemEffects.Count;
                GameObject itemObj = mItemEffectObjects[index];
                itemObj.SetActive(true);
                if (item.TimeType == 1)
                {
                    absItemEffect = new PermanentItemEffect(itemObj, item);
                }
                else if (item.TimeType == 3)
                {
                    absItemEffect = new TimeItemEffect(itemObj, item);
                }
                if (absItemEffect != null) mItemEffects.Add(absItemEffect);
            }
        }
        private void OnDisable()
        {
            for (int i = mItemEffects.Count - 1; i > -1; i--)
            {
                RemoveItemEffect(mItemEffects[i]);
            }
            for (int i = 0; i < mItemEffectObjects.Length; i++)
            {
                mItemEffectObjects[i].SetActive(false);
            }
            mItemEffects.Clear();
        }
    }
}
