/*
 * Holds one dart's table values together with its start position in a level. Every property is set
 * once in the constructor and is read-only afterwards. The constructor keeps the passed Params map
 * itself, and the typed getters parse its entries when asked.
 */
using System.Collections.Generic;
using BralaVik.Data;
using UnityEngine;

namespace BralaVik
{
    /// <summary>
    /// 关卡中一个飞镖的表数据和初始位置
    /// </summary>
    public class levelDartData
    {
        public int Id { get; private set; }
        public int DartType { get; private set; }
        public string DartIcon { get; private set; }
        public float DartRadius { get; private set; }
        public float DartSpeed { get; private set; }
        public Vector2 DartPosition { get; private set; }
        public bool CanSlash { get; private set; }
        public bool IgnoreObstacle { get; private set; }
        public Dictionary<string, string> Params { get; private set; }

        public levelDartData(int id, int type, string icon, float radius, float speed, Vector2 position,
            bool canSlash, bool ignoreObstacle, Dictionary<string, string> param)
        {
            Id = id;
            DartType = type;
            DartIcon = icon;
            DartRadius = radius;
            DartSpeed = speed;
            DartPosition = position;
            CanSlash = canSlash;
            IgnoreObstacle = ignoreObstacle;
            Params = param;
        }

        public int GetIntParam(string key)
        {
            // Throws when the key is absent or its value is not an integer, because DataRowUtility
            // indexes the map and then parses with int.Parse.
            return DataRowUtility.GetIntParam(Params, key);
        }

        public float GetFloatParam(string key)
        {
            return DataRowUtility.GetFloatParam(Params, key);
        }
    }
}
