/*
 * Base for scene components that fill their texts in the saved language. On Start, and whenever
 * Common.UpdateGameLanguage is sent, Init re-reads the saved language name and the subclass
 * rewrites its texts through GetTextByTextID.
 */
using EasyMessageSystem;
using UnityEngine;

public abstract class Multilingual : MessageSystemBehaviour {

	public SystemLanguage CurrentLanguage;
	private SystemLanguage PreLanguage;

	void Awake () {
		RegisterEvent("Common.UpdateGameLanguage", UpdateGameLanguage);
    }
	
	void Start () {
		Init();
		UpdateGameLanguage();
	}

    public void Init() {
        string language = GameDataManager.Instance.GetStringValue(GameDataManager.DataKey.CurrentLanguage);
        // Enum.Parse throws if the saved name is not a member of SystemLanguage.
        CurrentLanguage = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), language);
        PreLanguage = CurrentLanguage;
    }

    void UpdateGameLanguage(EventMessage msg) {
        Init();
        UpdateGameLanguage();
    }

    protected abstract void UpdateGameLanguage();

    protected string GetTextByTextID(string id) {
        return GameLanguagesManager.Instance.LanguageConfigs[CurrentLanguage][id];
    }

	void Update () {
    }

}
