/*
 * Parses rows of the key/value parameter table, and offers static lookups that find a row by Key
 * and parse its Value as an int or float.
 */
using BralaVik.Data;
using GameFramework;
using GameFramework.DataTable;

namespace BralaVik
{
    /// <summary>
    /// 参数表：Id, Key, Value
    /// </summary>
    public class DRParam : DataRowBase
    {
        private int m_Id;

        public override int Id => m_Id;

        public string Key { get; private set; }

        public string Value { get; private set; }

        public override bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = DataRowUtility.SplitRow(dataRowString);
            m_Id = DataRowUtility.ParseInt(columns[0]);
            Key = columns[1];
            Value = columns[2];
            return true;
        }

        public static int GetIntParam(string key)
        {
            return DataRowUtility.ParseInt(GetParam(key));
        }

        public static float GetFloatParam(string key)
        {
            return DataRowUtility.ParseFloat(GetParam(key));
        }

        private static string GetParam(string key)
        {
            // Scans the whole table on every call. The first row with a matching Key wins, so
            // later rows with the same key are never read.
            foreach (DRParam param in GameEntry.DataTable.GetDataTable<DRParam>())
            {
                if (param.Key == key)
                {
                    return param.Value;
                }
            }

            // An absent key throws rather than returning a default, so callers never get a
            // fallback value.
            throw new GameFrameworkException(string.Format("Param '{0}' is not in the table.", key));
        }
    }
}
