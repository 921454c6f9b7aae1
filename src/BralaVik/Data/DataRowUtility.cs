/*
 * Parses the tab-separated rows of the data tables and the small formats found inside their cells.
 * SplitRow breaks a row into columns. The other methods turn one cell into an int, float, bool,
 * int array, key=value map or list of 2D points. All number parsing uses the invariant culture, so
 * results do not depend on the device locale.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace BralaVik.Data
{
    /// <summary>
    /// 数据表字段解析：数组用 ","，参数用 "key=value;key=value"，点列用 "x,y;x,y"。
    /// </summary>
    public static class DataRowUtility
    {
        public static string[] SplitRow(string dataRowString)
        {
            return dataRowString.Split('\t');
        }

        public static int ParseInt(string value)
        {
            return int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float ParseFloat(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static bool ParseBool(string value)
        {
            // Only "1", or "true" in any letter case, is true; "0", "yes" or an empty cell give
            // false.
            return value == "1" || value.ToLowerInvariant() == "true";
        }

        public static int[] ParseIntArray(string value)
        {
            string[] parts = value.Split(',');
            int[] result = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                result[i] = ParseInt(parts[i]);
            }

            return result;
        }

        public static Dictionary<string, string> ParseParams(string value)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string pair in value.Split(';'))
            {
                int index = pair.IndexOf('=');
                // index > 0 skips pieces with no '=' and pieces with an empty key, such as the
                // empty tail after a trailing ';'.
                if (index > 0)
                {
                    // Keys and values are trimmed, and a repeated key keeps its last value; "a=1;
                    // b = 2" gives {a:"1", b:"2"}.
                    result[pair.Substring(0, index).Trim()] = pair.Substring(index + 1).Trim();
                }
            }

            return result;
        }

        public static Vector2 ParseVector2(string value)
        {
            string[] parts = value.Split(',');
            return new Vector2(ParseFloat(parts[0]), ParseFloat(parts[1]));
        }

        public static List<Vector2> ParsePoints(string value)
        {
            List<Vector2> result = new List<Vector2>();
            if (string.IsNullOrEmpty(value))
            {
                return result;
            }

            foreach (string point in value.Split(';'))
            {
                result.Add(ParseVector2(point));
            }

            return result;
        }

        public static int GetIntParam(Dictionary<string, string> param, string key)
        {
            return ParseInt(param[key]);
        }

        public static float GetFloatParam(Dictionary<string, string> param, string key)
        {
            return ParseFloat(param[key]);
        }
    }
}
