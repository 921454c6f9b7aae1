/*
 * Reads a level layout XML stream in one forward pass and builds a GameLevelXmlData for each Level
 * element. Each Dart, Obstacle or Electric element that follows is added to the most recent Level.
 * Only document order counts, not nesting. Attribute values go through DataRowUtility, and
 * optional float attributes default to 0.
 */
using System.Collections.Generic;
using System.Xml;
using BralaVik.Data;
using BralaVik.GameBattleXmlData;

namespace BralaVik
{
    /// <summary>
    /// 读取关卡布局 XML：&lt;Levels&gt;&lt;Level id shape&gt; 下的 &lt;Dart&gt;、&lt;Obstacle&gt;、&lt;Electric&gt;
    /// </summary>
    public class GameBattleXmlController
    {
        public List<GameLevelXmlData> ReadAllGameLevelXmlData(XmlReader reader)
        {
            List<GameLevelXmlData> levels = new List<GameLevelXmlData>();
            // Holds the last Level seen; a Dart, Obstacle or Electric before any Level finds it
            // null and throws NullReferenceException.
            GameLevelXmlData level = null;
            while (reader.Read())
            {
                // Only element start tags are handled; end tags, text and comments are skipped,
                // and unknown element names fall through the switch.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                switch (reader.Name)
                {
                    case "Level":
                        level = new GameLevelXmlData
                        {
                            LevelId = DataRowUtility.ParseInt(reader.GetAttribute("id")),
                            ShapeId = DataRowUtility.ParseInt(reader.GetAttribute("shape"))
                        };
                        levels.Add(level);
                        break;
                    case "Dart":
                        level.Darts.Add(new DartXmlData
                        {
                            Id = DataRowUtility.ParseInt(reader.GetAttribute("id")),
                            Position = DataRowUtility.ParseVector2(reader.GetAttribute("position")),
                            Angle = GetFloat(reader, "angle"),
                            Param = reader.GetAttribute("param") ?? string.Empty
                        });
                        break;
                    case "Obstacle":
                        level.Obstacles.Add(new ObstacleXmlData
                        {
                            Id = DataRowUtility.ParseInt(reader.GetAttribute("id")),
                            Position = DataRowUtility.ParseVector2(reader.GetAttribute("position")),
                            Angle = GetFloat(reader, "angle"),
                            Path = DataRowUtility.ParsePoints(reader.GetAttribute("path")),
                            Speed = GetFloat(reader, "speed"),
                            Rotate = GetFloat(reader, "rotate")
                        });
                        break;
                    case "Electric":
                        level.Electrics.Add(new ElectricXmlData
                        {
                            PodA = DataRowUtility.ParseVector2(reader.GetAttribute("podA")),
                            PodB = DataRowUtility.ParseVector2(reader.GetAttribute("podB"))
                        });
                        break;
                }
            }

            return levels;
        }

        private static float GetFloat(XmlReader reader, string name)
        {
            string value = reader.GetAttribute(name);
            // Absent or empty attributes read as 0, so a missing angle gives Angle 0.
            return string.IsNullOrEmpty(value) ? 0f : DataRowUtility.ParseFloat(value);
        }
    }
}
