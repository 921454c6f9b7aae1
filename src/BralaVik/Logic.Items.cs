/*
 * Static item helpers inside the Logic partial class, built on the DRItems table and two in-memory
 * id-to-count maps. mSaveItemData caches counts persisted through Utility.SaveData under
 * "Item.num_{id}" keys. InitSaveItemData fills that cache from storage, GetItemNum reads it, and
 * SaveItemNum writes storage and cache together. The table helpers fetch rows by id, filter fixed
 * items and compare unlock levels with Logic.Common.MaxLevelId. CreateCoinItemNumber grants a
 * random amount of gold.
 */
using System;
using System.Collections.Generic;
using GameFramework;

namespace BralaVik
{
    public static partial class Logic
    {
        /// <summary>
        /// 道具辅助器
        /// </summary>
        public static class Items
        {
            /// <summary>
            /// Per-session counts, not saved; CleanPermanentItem empties them.
            /// </summary>
            public static Dictionary<int, int> mPermanentItemCountDict = new Dictionary<int, int>();

            /// <summary>
            /// Cache of saved counts, written only by InitSaveItemData and SaveItemNum; ids never
            /// saved are absent, and GetItemNum reports them as 0.
            /// </summary>
            public static Dictionary<int, int> mSaveItemData = new Dictionary<int, int>();



            public static bool IsPermanentItemEnough(int itemId)
            {
                // An absent id counts as 0, so it is not enough.
                return GetPermanentItemCount(itemId) > 0;
            }

            /// <summary>
            /// Sets the count to the passed value rather than subtracting, and only when at least
            /// one is held.
            /// </summary>
            public static bool UsePermanentItem(int itemId, int count)
            {
                if (IsPermanentItemEnough(itemId))
                {
                    // With 3 held, UsePermanentItem(id, 2) stores 2 and returns true; with none
                    // held, nothing is stored and false is returned.
                    mPermanentItemCountDict[itemId] = count;
                    return true;
                }
                return false;
            }

            public static void AddPermanentItemCount(int itemId)
            {
                // The first add creates the entry at 1, and each later add increments it.
                if (mPermanentItemCountDict.ContainsKey(itemId))
                {
                    mPermanentItemCountDict[itemId] = mPermanentItemCountDict[itemId] + 1;
                }
                else
                {
                    mPermanentItemCountDict.Add(itemId, 1);
                }
            }

            public static int GetPermanentItemCount(int itemId)
            {
                if (mPermanentItemCountDict.ContainsKey(itemId))
                    return mPermanentItemCountDict[itemId];

                return 0;
            }

            public static void CleanPermanentItem()
            {
                mPermanentItemCountDict.Clear();
            }

            public static DRItems[] GetDrItems()
            {
                // Returns every row as an array; InitSaveItemData uses it to visit each item id.
                return GameEntry.DataTable.GetDataTable<DRItems>().GetAllDataRows();
            }

            public static DRItems GetDrItems(int id)
            {
                return GameEntry.DataTable.GetDataTable<DRItems>().GetDataRow(id);
            }

            public static List<DRItems> GetFixedDrItems()
            {
                // Walks every row and keeps those with IsFixed above 0, in the table's enumeration
                // order.
                var dtr = GameEntry.DataTable.GetDataTable<DRItems>().GetEnumerator();
                List<DRItems> items = new List<DRItems>();
                while (dtr.MoveNext())
                {
                    if (dtr.Current.IsFixed > 0)
                    {
                        items.Add(dtr.Current);
                    }
                }

                return items;
            }

            public static string GetItemName(int id)
            {
                var dr = GameEntry.DataTable.GetDataTable<DRItems>().GetDataRow(id);
                // An unknown id gives an empty name rather than throwing.
                if (dr != null)
                    return dr.Name;

                return String.Empty;
            }

            /// <summary>
            /// Unlocked once MaxLevelId reaches the row's Unlock level; an unknown id throws on dr.
            /// </summary>
            public static bool IsUnlockItem(int id)
            {
                var dr = GameEntry.DataTable.GetDataTable<DRItems>().GetDataRow(id);
                // With Unlock 5, a MaxLevelId of 4 is still locked and 5 is unlocked.
                if (Logic.Common.MaxLevelId < dr.Unlock)
                {
                    return false;
                }

                return true;
            }

            public static int GetTime(int id)
            {
                var dr = GameEntry.DataTable.GetDataTable<DRItems>().GetDataRow(id);
                // -1 marks an unknown id, distinct from a row whose Time is 0.
                if (dr != null)
                    return dr.Time;

                return -1;
            }

            /// <summary>
            /// Adds loaded counts with Add, so a second call without clearing throws on the
            /// duplicate id.
            /// </summary>
            public static void InitSaveItemData()
            {
                DRItems[] drs = GetDrItems();
                foreach (var item in drs)
                {
                    var saveKey = String.Format("Item.num_{0}", item.Id);
                    // Rows with no saved key are skipped, so they stay out of the cache and read
                    // as 0.
                    if (Utility.SaveData.instance.KeyExists(saveKey))
                    {
                        int num = Utility.SaveData.instance.Load<int>(saveKey);
                        mSaveItemData.Add(item.Id, num);
                    }
                }
            }

            public static int GetItemNum(int id)
            {
                if (mSaveItemData.ContainsKey(id))
                {
                    return mSaveItemData[id];
                }

                return 0;
            }

            /// <summary>
            /// Items 1 to 3 are also mirrored to analytics user properties; every id is saved and
            /// cached.
            /// </summary>
            public static void SaveItemNum(int id, int num)
            {
                if(id == 1)
                {
                    GameEntry.Sdk.SetUserProperty("guard", num.ToString());
                }
                else if(id == 2)
                {
                    GameEntry.Sdk.SetUserProperty("bomb", num.ToString());
                }
                else if(id == 3)
                {
                    GameEntry.Sdk.SetUserProperty("fireslade", num.ToString());
                }

                var saveKey = String.Format("Item.num_{0}", id);
                Utility.SaveData.instance.Save<int>(saveKey, num);
                // Updates or inserts the cache entry, so GetItemNum sees the new count without
                // reloading storage.
                if (mSaveItemData.ContainsKey(id))
                {
                    mSaveItemData[id] = num;
                }
                else
                {
                    mSaveItemData.Add(id, num);
                }
            }

            public static int CreateCoinItemNumber(DRItems item)
            {
                // Reads the current gold first, so the granted amount can be returned as a
                // difference.
                int gold = Common.Gold;
                // Range on ints excludes the max, e.g. randomMix 10 and randomMax 20 adds 10 to 19
                // gold.
                var newGold = gold + UnityEngine.Random.Range(item.GetIntParam("randomMix"), item.GetIntParam("randomMax"));
                // Stores the new total through Common.UpdateGold; the method returns the amount
                // added, not the total.
                Common.UpdateGold(newGold);

                Services.Singleton.LogService.Debug(string.Format("使用增加金币道具，之前：{0}，现在：{1}", gold, newGold));

                return newGold - gold;
            }
        }
    }
}
