/*
 * Pairs a shop table row with a price string that is kept apart from the row's own Price column.
 */
namespace BralaVik
{
    /// <summary>
    /// 上架商品：表数据和显示价格
    /// </summary>
    public class ShopData
    {
        public DRShop shopTable;
        public string price;

        public ShopData(DRShop shop, string price)
        {
            shopTable = shop;
            this.price = price;
        }
    }
}
