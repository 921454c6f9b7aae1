/*
 * Parses one row of the shop table; Gold is parsed as an integer, while Price stays the raw cell
 * string.
 */
using BralaVik.Data;
using GameFramework.DataTable;

namespace BralaVik
{
    /// <summary>
    /// 商店表：Id, Gold, Image, Price
    /// </summary>
    public class DRShop : DataRowBase
    {
        private int m_Id;

        public override int Id => m_Id;

        public int Gold { get; private set; }

        public string Image { get; private set; }

        public string Price { get; private set; }

        public override bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = DataRowUtility.SplitRow(dataRowString);
            m_Id = DataRowUtility.ParseInt(columns[0]);
            Gold = DataRowUtility.ParseInt(columns[1]);
            Image = columns[2];
            // Kept as the cell's text, so any formatting written in the table passes through
            // unchanged.
            Price = columns[3];
            return true;
        }
    }
}
