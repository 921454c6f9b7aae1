/*
 * Parses one row of the levels table, and turns a score into a star count by comparing it with the
 * row's StarPoint thresholds.
 */
using BralaVik.Data;
using GameFramework.DataTable;

namespace BralaVik
{
    /// <summary>
    /// 关卡表：Id, Phase, Percent, StarPoint, Reward
    /// </summary>
    public class DRLevels : DataRowBase
    {
        private int m_Id;

        public override int Id => m_Id;

        public int Phase { get; private set; }

        /// <summary>
        /// 过关需要切除的面积百分比
        /// </summary>
        public int Percent { get; private set; }

        /// <summary>
        /// 每颗星需要的分数，从低到高
        /// </summary>
        public int[] StarPoint { get; private set; }

        /// <summary>
        /// 每颗星第一次获得时奖励的金币
        /// </summary>
        public int[] Reward { get; private set; }

        public override bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = DataRowUtility.SplitRow(dataRowString);
            m_Id = DataRowUtility.ParseInt(columns[0]);
            Phase = DataRowUtility.ParseInt(columns[1]);
            Percent = DataRowUtility.ParseInt(columns[2]);
            // Comma-separated cells, e.g. "100,200,300" becomes {100, 200, 300}.
            StarPoint = DataRowUtility.ParseIntArray(columns[3]);
            Reward = DataRowUtility.ParseIntArray(columns[4]);
            return true;
        }

        public int calcStarCount(int score)
        {
            int stars = 0;
            for (int i = 0; i < StarPoint.Length; i++)
            {
                // Stars ends as the 1-based position of the last threshold the score reaches. With
                // StarPoint 100,200,300, a score of 250 passes 100 and 200 and gives 2, while 99
                // gives 0.
                if (score >= StarPoint[i])
                {
                    stars = i + 1;
                }
            }

            return stars;
        }
    }
}
