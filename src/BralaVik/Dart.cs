/*
 * Fetches one DRDarts row by id from the loaded data table.
 */
using GameFramework;

namespace BralaVik
{
    public static partial class Logic
    {
        /// <summary>
        /// 飞镖辅助器
        /// </summary>
        public static class Dart
        {
            public static DRDarts GetDart(int id)
            {
                return GameEntry.DataTable.GetDataTable<DRDarts>().GetDataRow(id);
            }
        }
    }
}
