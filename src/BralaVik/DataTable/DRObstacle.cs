/*
 * Parses one row of the obstacle table: an ObstacleType read from its enum name, a Bind flag, an
 * asset name, a point list and two hurt timing values.
 */
using System;
using System.Collections.Generic;
using BralaVik.Data;
using GameFramework.DataTable;
using UnityEngine;

namespace BralaVik
{
    /// <summary>
    /// 障碍表：Id, Type (ObstacleType), Bind, Asset, Points, HurtDuration, HurtInterval。
    /// Bind 的障碍随形状一起被切；HurtDuration 大于 0 的障碍会周期性燃烧。
    /// </summary>
    public class DRObstacle : DataRowBase
    {
        private int m_Id;

        public override int Id => m_Id;

        public ObstacleType Type { get; private set; }

        public bool Bind { get; private set; }

        public string Asset { get; private set; }

        public List<Vector2> Points { get; private set; }

        public float HurtDuration { get; private set; }

        public float HurtInterval { get; private set; }

        public override bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = DataRowUtility.SplitRow(dataRowString);
            m_Id = DataRowUtility.ParseInt(columns[0]);
            // Enum.Parse matches the cell against ObstacleType member names, or a number, with
            // case counting, and throws on an unknown name.
            Type = (ObstacleType)Enum.Parse(typeof(ObstacleType), columns[1]);
            Bind = DataRowUtility.ParseBool(columns[2]);
            Asset = columns[3];
            // An empty cell gives an empty point list rather than throwing.
            Points = DataRowUtility.ParsePoints(columns[4]);
            HurtDuration = DataRowUtility.ParseFloat(columns[5]);
            HurtInterval = DataRowUtility.ParseFloat(columns[6]);
            return true;
        }
    }
}
