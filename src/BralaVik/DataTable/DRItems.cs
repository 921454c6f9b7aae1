/*
 * Parses one tab-separated row of the items table, reading 18 columns in order. A running index
 * makes each field take the next column. The integer columns hold flags, weights, prices, counts
 * and times, and the string columns hold names and art references. The final column is a key=value
 * parameter map, which GetIntParam reads.
 */
using System.Collections.Generic;
using BralaVik.Data;
using GameFramework.DataTable;

namespace BralaVik
{
    /// <summary>
    /// 道具表
    /// </summary>
    public class DRItems : DataRowBase
    {
        private int m_Id;

        public override int Id => m_Id;

        public string Name { get; private set; }

        public string Explain { get; private set; }

        public int IsFixed { get; private set; }

        public int IsDrop { get; private set; }

        public int Weight { get; private set; }

        public int Unlock { get; private set; }

        public int Price { get; private set; }

        public int BuyNum { get; private set; }

        public int VideoNum { get; private set; }

        public int Time { get; private set; }

        public int TimeType { get; private set; }

        public string IconInBuy { get; private set; }

        public string IconInBottom { get; private set; }

        public string StateIcon { get; private set; }

        public string Animation { get; private set; }

        public string EffectAnimation { get; private set; }

        public Dictionary<string, string> Params { get; private set; }

        public override bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = DataRowUtility.SplitRow(dataRowString);
            // The running index ties each property to its position. Inserting or moving a line
            // shifts every later column, so the line order must match the table's column order.
            int index = 0;
            m_Id = DataRowUtility.ParseInt(columns[index++]);
            Name = columns[index++];
            Explain = columns[index++];
            IsFixed = DataRowUtility.ParseInt(columns[index++]);
            IsDrop = DataRowUtility.ParseInt(columns[index++]);
            Weight = DataRowUtility.ParseInt(columns[index++]);
            Unlock = DataRowUtility.ParseInt(columns[index++]);
            Price = DataRowUtility.ParseInt(columns[index++]);
            BuyNum = DataRowUtility.ParseInt(columns[index++]);
            VideoNum = DataRowUtility.ParseInt(columns[index++]);
            Time = DataRowUtility.ParseInt(columns[index++]);
            TimeType = DataRowUtility.ParseInt(columns[index++]);
            IconInBuy = columns[index++];
            IconInBottom = columns[index++];
            StateIcon = columns[index++];
            Animation = columns[index++];
            EffectAnimation = columns[index++];
            // The 18th column (index 17) is the parameter map; a row with fewer columns throws
            // IndexOutOfRangeException here or earlier.
            Params = DataRowUtility.ParseParams(columns[index++]);
            return true;
        }

        public int GetIntParam(string key)
        {
            // Throws when the key is missing or its value is not an integer.
            return DataRowUtility.GetIntParam(Params, key);
        }
    }
}
