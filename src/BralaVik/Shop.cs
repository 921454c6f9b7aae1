/*
 * Keeps two separate shop lists. The first is a runtime list of ShopData that callers fill and
 * clear. The second is the DRShop table loaded lazily on first access to either property.
 * InitShops places every table row in the rolling list and leaves the fixed list empty.
 */
using System.Collections.Generic;

namespace BralaVik
{
    public static partial class Logic
    {
        /// <summary>
        /// 商店
        /// </summary>
        public static class Shop
        {
            //存储实际上架商品
            private static List<ShopData> shopDatas = new List<ShopData>();

            public static void AddShopData(ShopData data)
            {
                shopDatas.Add(data);
            }

            public static void ClearShopData()
            {
                shopDatas.Clear();
            }

            /// <summary>
            /// Returns the live list rather than a copy, so callers that change it change the
            /// shop's state directly.
            /// </summary>
            public static List<ShopData> ShopItems()
            {
                return shopDatas;
            }

            private static List<DRShop> fixedShops;
            private static List<DRShop> rollingShops;

            /// <summary>
            /// Either property builds both lists, so the first access through either one covers the
            /// other.
            /// </summary>
            public static List<DRShop> FixedShops
            {
                get
                {
                    if (fixedShops == null)
                        InitShops();

                    return fixedShops;
                }
            }

            public static List<DRShop> RollingShops
            {
                get
                {
                    if (rollingShops == null)
                        InitShops();

                    return rollingShops;
                }
            }

            private static void InitShops()
            {
                DRShop[] drs = GameEntry.DataTable.GetDataTable<DRShop>().GetAllDataRows();

                fixedShops = new List<DRShop>();
                rollingShops = new List<DRShop>();

                for (int i = 0; i < drs.Length; i++)
                {
                    rollingShops.Add(drs[i]);
                }
            }
        }
    }
}
