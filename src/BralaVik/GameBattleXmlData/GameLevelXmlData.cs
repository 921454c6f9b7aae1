/*
 * Plain data classes that the layout reader fills. Each level holds its shape id and lists of
 * darts, obstacles and electric lines, and each element has its own record type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BralaVik.GameBattleXmlData
{
    /// <summary>
    /// 一个关卡的布局：形状（DRShapes 的 id）、飞镖、障碍和电网
    /// </summary>
    public class GameLevelXmlData
    {
        public int LevelId;
        public int ShapeId;
        /// <summary>
        /// The lists start empty, so the reader can add to them straight away, and a level with no
        /// darts still has an empty, non-null list.
        /// </summary>
        public List<DartXmlData> Darts = new List<DartXmlData>();
        public List<ObstacleXmlData> Obstacles = new List<ObstacleXmlData>();
        public List<ElectricXmlData> Electrics = new List<ElectricXmlData>();
    }

    /// <summary>
    /// 飞镖：表 id、位置、初始角度（0 为随机）、参数（路径飞镖为 "x,y;x,y"）
    /// </summary>
    public class DartXmlData
    {
        public int Id;
        public Vector2 Position;
        public float Angle;
        public string Param;
    }

    /// <summary>
    /// 障碍：表 id、位置、角度、往返路径和速度、每秒旋转角度（正数逆时针）
    /// </summary>
    public class ObstacleXmlData
    {
        public int Id;
        public Vector2 Position;
        public float Angle;
        public List<Vector2> Path;
        public float Speed;
        public float Rotate;
    }

    /// <summary>
    /// 电网：两端电极的位置
    /// </summary>
    public class ElectricXmlData
    {
        public Vector2 PodA;
        public Vector2 PodB;
    }
}
