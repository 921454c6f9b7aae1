/*
 * Parses one row of the shapes table into an asset name and the outline's point list.
 */
using System.Collections.Generic;
using BralaVik.Data;
using GameFramework.DataTable;
using UnityEngine;

namespace BralaVik
{
    /// <summary>
    /// 形状表：Id, Asset, Points ("x,y;x,y"，逆时针)
    /// </summary>
    public class DRShapes : DataRowBase
    {
        private int m_Id;

        public override int Id => m_Id;

        public string Asset { get; private set; }

        public List<Vector2> Points { get; private set; }

        public override bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = DataRowUtility.SplitRow(dataRowString);
            m_Id = DataRowUtility.ParseInt(columns[0]);
            Asset = columns[1];
            // Each ';'-separated piece must be "x,y"; "0,0;1,0;1,1" gives three points and an
            // empty cell gives none.
            Points = DataRowUtility.ParsePoints(columns[2]);
            return true;
        }
    }
}
