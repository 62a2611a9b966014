/// <summary>
/// Runs at most once for the saved data: it grants each ball skin tied to a level the player has
/// already passed, and flags a dialog that explains this.
/// </summary>
public class FixBallSkinsForOldPlayer {
    
    public static void FixIfNeed() {
        string NeedFixStr = "FixBallSkinsForOldPlayer.NeedFix";
        if (GameDataManager.Instance.GetBoolValue(NeedFixStr, true)) {
            GameDataManager.Instance.SetBoolValue(NeedFixStr, false);
            Fix();
        }
    }

    static void Fix() {
        int unlockSkinCount = 0;
        // NextLevel minus one is the last cleared level; for example, NextLevel 13 gives 12, which
        // unlocks the skins for levels 4, 8 and 12.
        int playerLevel = GameDataManager.Instance.GetIntValue(GameDataManager.DataKey.NextLevel) - 1;
        foreach(int levelIndex in GameSkinManager.LevelRewardSkinData.Keys) {
            if (levelIndex <= playerLevel) {
                unlockSkinCount++;
                GameDataManager.Instance.SetBoolValue(GameDataManager.DataKey.UnlockBallSkinPre + GameSkinManager.LevelRewardSkinData[levelIndex], true);
            }
        }

        if (unlockSkinCount > 0) {
            StartSceneConfig.Instance.NeedShowBallSkinsInfoForOldPlayerDialog = true;
        }
    }
}
