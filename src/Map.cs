/*
 * Holds one built map: its config, total length and scene elements.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map
{
    public MapConfig Config;
    public float MapLength;
    public List<MapSceneElement> MapSceneElementList;
}
