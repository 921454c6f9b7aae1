/*
 * Parses one row of the phase unlock table: three integer columns, then a comma-separated int
 * array.
 */
using BralaVik.Data;
using GameFramework.DataTable;

namespace BralaVik
{
    /// <summary>
    /// 阶段解锁表：Id, Stars, Price, RmbPrice, Reward (道具 id，0 为金币；数量)
    /// </summary>
    public class DRPhaseUnlock : DataRowBase
    {
        private int m_Id;

        public override int Id => m_Id;

        public int Stars { get; private set; }

        public int Price { get; private set; }

        public int RmbPrice { get; private set; }

        public int[] Reward { get; private set; }

        public override bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = DataRowUtility.SplitRow(dataRowString);
            m_Id = DataRowUtility.ParseInt(columns[0]);
            // Stars, Price and RmbPrice are plain integers; a non-numeric cell throws
            // FormatException.
            Stars = DataRowUtility.ParseInt(columns[1]);
            Price = DataRowUtility.ParseInt(columns[2]);
            RmbPrice = DataRowUtility.ParseInt(columns[3]);
            // The cell "0,100" becomes {0, 100}, an id of 0 followed by a count of 100.
            Reward = DataRowUtility.ParseIntArray(columns[4]);
            return true;
        }
    }
}
