/*
 * Turns level configuration into runtime dart data. Each "id,x,y" string is resolved against the
 * DRDarts table and combined with its start position. A single dart can also be built by table id
 * at the origin. GetLevelMapData builds a LevelSharpData from the level id alone, without reading
 * any table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GameFramework;
using GameFramework.DataTable;
using BralaVik.Data;
using UnityEngine;

namespace BralaVik
{
    public static partial class Logic
    {
        /// <summary>
        /// 关卡形状辅助器
        /// </summary>
        public static class Sharpes
        {
            
            public static LevelSharpData GetLevelMapData(int levelId)
            {
                
                return new LevelSharpData(
                    levelId,
                    0,
                    string.Empty,
                    string.Empty,
                    null
                    );
            }
            
            //将配置的关卡字串列表 转化为数据
            public static levelDartData[] GetDartDatas(string[] gears)
            {
                List<levelDartData> data = new List<levelDartData>();
                for (int i = 0; i < gears.Length; i++)
                {
                    // Example: "3,1.5,-2" yields dart 3 at (1.5, -2). Entries with fewer than
                    // three fields are skipped and extra fields are ignored, while a non-numeric
                    // field throws FormatException.
                    string[] param = gears[i].Split(new string[]{","}, StringSplitOptions.None);
                    if (param.Length > 2)
                    {
                        // Invariant culture makes the coordinates parse with "." as the decimal
                        // point whatever the device locale; the id on the next line uses the
                        // current culture.
                        Vector2 initialPos = new Vector2(float.Parse(param[1], CultureInfo.InvariantCulture), float.Parse(param[2], CultureInfo.InvariantCulture));
                        int dartId = int.Parse(param[0]);
                        IDataTable<DRDarts> idrf = GameEntry.DataTable.GetDataTable<DRDarts>();
                        DRDarts drdart = idrf.GetDataRow(dartId);
                        // Ids with no table row are dropped silently, so the result can be shorter
                        // than gears.
                        if (drdart != null)
                        {
                            levelDartData dd = new levelDartData(
                                drdart.Id,
                                drdart.Type,
                                drdart.Image,
                                drdart.Radius,
                                drdart.Speed,
                                initialPos,
                                drdart.CanSlash,
                                drdart.IgnoreObstacle,
                                drdart.Params
                                );

                            data.Add(dd);
                        }
                    }
                }

                return data.ToArray();
            }

            /// <summary>
            /// Copies the same row fields as GetDartDatas but places the dart at Vector2.zero, and
            /// returns null when the id has no row.
            /// </summary>
            public static levelDartData GetDardData(int tableID)
            {
                IDataTable<DRDarts> idrf = GameEntry.DataTable.GetDataTable<DRDarts>();
                DRDarts drdart = idrf.GetDataRow(tableID);
                if (drdart != null)
                {
                    return new levelDartData(
                               drdart.Id,
                               drdart.Type,
                               drdart.Image,
                               drdart.Radius,
                               drdart.Speed,
                               Vector2.zero,
                               drdart.CanSlash,
                               drdart.IgnoreObstacle,
                               drdart.Params
                               );
                }
                return null;
            }
        }
    }
}
