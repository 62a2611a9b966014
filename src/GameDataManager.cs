/*
 * Stores game settings and progress in PlayerPrefs under string keys, with a table of defaults for
 * known keys. Each typed getter comes in two forms: one takes an explicit fallback, and one looks
 * the key up in the defaults table. The second falls back to zero, false or an empty string when
 * the key has no default. Booleans are saved as the ints 1 and 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataManager
{

    public static GameDataManager Instance = new GameDataManager(DataKey.Defaults);

    private Dictionary<string, object> Defaults;

    public GameDataManager(Dictionary<string, object> Defaults) {
        this.Defaults = Defaults;
    }

    public void SetStringValue(string key, string value) {
        PlayerPrefs.SetString(key, value);
    }

    public string GetStringValue(string key, string defaultValue) {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    /// <summary>
    /// The default is cast to the getter's type, so asking for a key whose default has another
    /// type, such as Coins as a string, throws InvalidCastException.
    /// </summary>
    public string GetStringValue(string key) {
        if (Defaults.ContainsKey(key)) {
            return PlayerPrefs.GetString(key, (string)Defaults[key]);
        }
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public void SetIntValue(string key, int value) {
        PlayerPrefs.SetInt(key, value);
    }

    public int GetIntValue(string key, int defaultValue) {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    /// <summary>
    /// With nothing saved, NextLevel reads 1 and Coins reads 100; a key with no default reads 0.
    /// </summary>
    public int GetIntValue(string key) {
        if (Defaults.ContainsKey(key)) {
            return PlayerPrefs.GetInt(key, (int)Defaults[key]);
        }
        return PlayerPrefs.GetInt(key, 0);
    }

    public void SetBoolValue(string key, bool trueOrFalse) {
        PlayerPrefs.SetInt(key, trueOrFalse ? 1 : 0);
    }

    public bool GetBoolValue(string key, bool defaultValue) {
        // Only a stored 1 reads as true; any other stored int reads as false.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public bool GetBoolValue(string key) {
        if (Defaults.ContainsKey(key)) {
            return PlayerPrefs.GetInt(key, (bool)Defaults[key] ? 1 : 0) == 1;
        }
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    /// <summary>
    /// Key names shared by all callers, plus the defaults that the getters without a fallback use.
    /// </summary>
    public class DataKey {
        
        public const string NextLevel = "GameDataManager.NextLevel";
        public const string BestScore = "GameDataManager.BestScore";
        public const string RemoveAds = "GameDataManager.RemoveAds";
        public const string FailInfoIndex = "GameDataManager.FailInfoIndex";
        public const string IsSoundOn = "GameDataManager.IsSoundOn";
        public const string IsVibratorOn = "GameDataManager.IsVibratorOn";
        /// <summary>
        /// A prefix: a skin id is appended to it to form one key per skin, such as this prefix
        /// followed by "1".
        /// </summary>
        public const string UnlockBallSkinPre = "GameDataManager.UnlockBallSkin-";
        public const string CurrentBallSkin = "GameDataManager.CurrentBallSkin";
        public const string CurrentLanguage = "GameDataManager.Language";
        public const string Coins = "GameDataManager.Coins";

        public static Dictionary<string, object> Defaults = new Dictionary<string, object>();

        static DataKey() {
            Defaults.Add(Coins, 100);
            Defaults.Add(NextLevel, 1);
            Defaults.Add(BestScore, 0);
            Defaults.Add(RemoveAds, false);
            Defaults.Add(FailInfoIndex, 0);
            Defaults.Add(IsSoundOn, true);
            Defaults.Add(IsVibratorOn, true);
            Defaults.Add(CurrentLanguage, SystemLanguage.Chinese.ToString());
        }
    }
}
