/*
 * Turns a level CSV sheet into a list of MapConfig entries, one per data row, kept in sheet order;
 * Main builds one list for level mode and one for challenge mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelConfig : CSVReader
{
    public class Attribute
    {
        public const string level_index = "level_index";
        public const string node_count = "node_count";
        public const string node_space_min = "node_space_min";
        public const string node_space_max = "node_space_max";
        public const string additional_difficulty = "additional_difficulty";
        public const string interstring_point_density = "interstring_point_density";
        public const string third_objs = "third_objs";
    }

    public List<MapConfig> MapConfigs = new List<MapConfig>();

    public LevelConfig(string path, int dataBeginRow = 1) : base(path, dataBeginRow)
    {
        for (int i = 1; i < RowCount; i++)
        {
            MapConfig config = new MapConfig();

            config.LevelIndex = GetStringElementByAttribute(i, Attribute.level_index);
            config.NodeCount = GetIntElementByAttribute(i, Attribute.node_count);
            // Packs the spacing range into one vector: x holds the minimum and y holds the
            // maximum.
            config.NodeSpace = new Vector2(GetFloatElementByAttribute(i, Attribute.node_space_min), GetFloatElementByAttribute(i, Attribute.node_space_max));
            config.AdditionalDifficulty = GetIntElementByAttribute(i, Attribute.additional_difficulty);
            config.InterstringPointDensity = GetIntElementByAttribute(i, Attribute.interstring_point_density);

            config.ThirdObjTypes = new HashSet<ThirdObjType>();
            // The third_objs cell lists ThirdObjType names split by '|'. Each token is matched
            // case-sensitively against the enum names, unknown or padded tokens are skipped, and
            // repeats collapse in the set. So "Obstacle|Foo|Obstacle" yields just {Obstacle}, and
            // an empty cell yields an empty set.
            string[] objs = GetStringElementByAttribute(i, Attribute.third_objs).Split('|');
            for (int j = 0; j < objs.Length; j ++)
            {
                foreach(ThirdObjType enumObj in System.Enum.GetValues(typeof(ThirdObjType)))
                {
                    if(objs[j].Equals(enumObj.ToString()))
                    {
                        config.ThirdObjTypes.Add(enumObj);
                        break;
                    }
                }
            }
            MapConfigs.Add(config);
        }
    }
}
