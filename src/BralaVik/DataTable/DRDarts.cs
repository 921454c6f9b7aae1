/*
 * Parses one tab-separated row of the darts table into the fixed columns 0 to 7; the last column
 * is a key=value parameter map. ParseDataRow overwrites every property and returns true once all
 * eight columns have parsed. A short row or a bad number throws instead.
 */
using System.Collections.Generic;
using BralaVik.Data;
using GameFramework.DataTable;

namespace BralaVik
{
    /// <summary>
    /// 飞镖表：Id, Type (DartType), Image, Radius, Speed, CanSlash, IgnoreObstacle, Params
    /// </summary>
    public class DRDarts : DataRowBase
    {
        private int m_Id;

        public override int Id => m_Id;

        public int Type { get; private set; }

        public string Image { get; private set; }

        public float Radius { get; private set; }

        public float Speed { get; private set; }

        public bool CanSlash { get; private set; }

        public bool IgnoreObstacle { get; private set; }

        public Dictionary<string, string> Params { get; private set; }

        public override bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = DataRowUtility.SplitRow(dataRowString);
            m_Id = DataRowUtility.ParseInt(columns[0]);
            Type = DataRowUtility.ParseInt(columns[1]);
            Image = columns[2];
            Radius = DataRowUtility.ParseFloat(columns[3]);
            Speed = DataRowUtility.ParseFloat(columns[4]);
            // CanSlash and IgnoreObstacle are true only for "1" or "true".
            CanSlash = DataRowUtility.ParseBool(columns[5]);
            IgnoreObstacle = DataRowUtility.ParseBool(columns[6]);
            Params = DataRowUtility.ParseParams(columns[7]);
            return true;
        }

        public string GetStringParam(string key)
        {
            // Returns the raw string; a missing key throws KeyNotFoundException.
            return Params[key];
        }
    }
}
