/*
 * A single shared holder for the mode, level index, level map setup and time limit that the game
 * scene reads.
 */
using UnityEngine;

public class GameSceneConfig
{
    public static GameSceneConfig Instance = new GameSceneConfig ();

    public GameMode Mode = GameMode.ChallengeMode;

    public int LevelIndex = 1;

    public MapConfig LevelMapConfig;

    public float LevelTime;
}
