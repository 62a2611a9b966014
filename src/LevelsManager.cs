using System;
using System.Collections.Generic;

public class LevelsManager
{
    public static LevelsManager Instance = new LevelsManager();

    public LevelConfig LevelsModeLevelConfig;
    public LevelConfig ChallengeModeLevelConfig;

    public int ChallengeModeUnlockLevel;

    Dictionary<int, ThirdObjType> ThirdObjFirstAppearData;

    public LevelsManager() {
    }

    /// <summary>
    /// Levels are 1-based; level 1 reads index 0, and a level outside the list throws.
    /// </summary>
    public MapConfig GetLevelModeMapConfig(int level) {
        return LevelsModeLevelConfig.MapConfigs[level - 1];
    }

    public MapConfig GetChallengeModeMapConfig(int index) {
        return ChallengeModeLevelConfig.MapConfigs[index - 1];
    }

    /// <summary>
    /// Records, for each object type, the first level it appears in that brings no other new
    /// type before it, so that level can show a tutorial.
    /// </summary>
    public void InitThirdObjFirstAppearData() {
        ThirdObjFirstAppearData = new Dictionary<int, ThirdObjType>();
        Dictionary<ThirdObjType, bool> tmpData =
            new Dictionary<ThirdObjType, bool>();
        foreach (var e in Enum.GetValues(typeof(ThirdObjType))) {
            tmpData.Add((ThirdObjType)e, false);
        }
        // CommonNode1 is marked seen so it never gets a tutorial.
        tmpData[ThirdObjType.CommonNode1] = true;

        for (int i = 0; i < LevelsModeLevelConfig.MapConfigs.Count; i++) {
            var mapConfig = LevelsModeLevelConfig.MapConfigs[i];
            foreach (var e in Enum.GetValues(typeof(ThirdObjType))) {
                var thirdObj = (ThirdObjType)e;
                if (mapConfig.ThirdObjTypes.Contains(thirdObj) && !tmpData[thirdObj] && !ThirdObjFirstAppearData.ContainsKey(i + 1)) {
                    // A level shows one tutorial: a second new type in it waits for the next level
                    // that has it.
                    ThirdObjFirstAppearData.Add(i + 1, thirdObj);
                    tmpData[thirdObj] = true;
                }
            }
        }
    }

    public bool DidLevelNeedShowTutorial(int levelIndex) {
        // Throws if InitThirdObjFirstAppearData has not run yet.
        if (ThirdObjFirstAppearData.ContainsKey(levelIndex)) {
            return true;
        }
        return false;
    }

    public ThirdObjType GetTutorialType(int levelIndex) {
        return ThirdObjFirstAppearData[levelIndex];
    }
}
