/*
 * Parameters for building a level map. The constructor fills the per-instance defaults, and a
 * shared static table maps each object type to a difficulty weight.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapConfig
{
    public const float MapSceneHeight = 20;
    public string LevelIndex;
    public int NodeCount;
    public Vector2 NodeSpace;
    public int AdditionalDifficulty;
    public int InterstringPointDensity;
    public HashSet<ThirdObjType> ThirdObjTypes;
    /// <summary>
    /// Weights may be negative; the static constructor gives each listed ThirdObjType an entry.
    /// </summary>
    public static Dictionary<ThirdObjType, int> ThirdObjToDifficulty = new Dictionary<ThirdObjType, int>();
    
    public static Vector2 ValidMinSpace = new Vector2(1,3);
    public const float NodeSpaceDifficultyFactor = 5;
    public const float NodeDifficultyFactor = 1;

    /// <summary>
    /// Runs once, before MapConfig is first used.
    /// </summary>
    static MapConfig()
    {
        ThirdObjToDifficulty[ThirdObjType.CommonNode1] = 0;
        ThirdObjToDifficulty[ThirdObjType.CommonNode2] = 0;
        ThirdObjToDifficulty[ThirdObjType.CommonNode3] = 0;
        ThirdObjToDifficulty[ThirdObjType.UnstableNode] = 4;
        ThirdObjToDifficulty[ThirdObjType.SnipeNode] = -14;
        ThirdObjToDifficulty[ThirdObjType.Obstacle] = 18;
        ThirdObjToDifficulty[ThirdObjType.Obstacle2] = 24;
        ThirdObjToDifficulty[ThirdObjType.AccelerateLine] = -24;
        ThirdObjToDifficulty[ThirdObjType.DecelerateLine] = 8;
        ThirdObjToDifficulty[ThirdObjType.AccelerateBall] = -20;
    }

    public MapConfig()
    {
        NodeCount = 100;
        // The default spacing is ValidMinSpace, (1,3). Vector2 is a struct, so later edits to
        // NodeSpace leave ValidMinSpace unchanged.
        NodeSpace = MapConfig.ValidMinSpace;
        AdditionalDifficulty = 10;
        InterstringPointDensity = 4;
        // Each new config starts with a set holding only CommonNode1.
        this.ThirdObjTypes = new HashSet<ThirdObjType>();
        this.ThirdObjTypes.Add(ThirdObjType.CommonNode1);
    }
}
