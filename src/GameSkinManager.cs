/*
 * Holds the ball skin config and the table that maps a level number to the skin id that level
 * rewards.
 */
using System.Collections.Generic;

public class GameSkinManager {
    public static GameSkinManager Instance = new GameSkinManager();

    public BallSkinConfig BallSkins;

    public static Dictionary<int, string> LevelRewardSkinData = new Dictionary<int, string>();

    public GameSkinManager() {
    }

    /// <summary>
    /// Uses Add, so a second call throws on the duplicate levels; it must run before anything reads
    /// the table.
    /// </summary>
    public static void InitLevelRewardSkinData() {
        LevelRewardSkinData.Add(4, "1"); // 4
        LevelRewardSkinData.Add(24, "2"); // 24
        LevelRewardSkinData.Add(30, "3"); // 30
        LevelRewardSkinData.Add(18, "4"); // 18
        LevelRewardSkinData.Add(46, "5"); // 46
        LevelRewardSkinData.Add(12, "6"); // 12
        LevelRewardSkinData.Add(8, "7"); // 8
        LevelRewardSkinData.Add(38, "8"); // 38
        LevelRewardSkinData.Add(54, "9"); // 54
    }
}
