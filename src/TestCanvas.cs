/*
 * Drives a debug panel whose toggles and input fields are stored in PlayerPrefs under TestCanvas.*
 * keys and read back by the getters and by GetTestLevel. Update saves the challenge-mode and
 * skin-unlock toggles every frame, while the level settings are saved only when ApplyConfig runs.
 * UpdateConfigOnUI copies the stored values back into the controls. GetTestLevel builds a
 * MapConfig from those stored values, not from the controls, so unapplied edits never reach it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestCanvas : MonoBehaviour
{
    public static TestCanvas Instance;

    public GameObject Panel;
    public GameObject Button;

    public Toggle EnableTestLevelToggle;//测试关卡相关
    public InputField NodeCountInput;
    public InputField NodeSpaceMinInput;
    public InputField NodeSpaceMaxInput;
    public InputField AdditionalDifficultyInput;
    public InputField InterstringPointDensityInput;

    public Toggle CommonNode2Toggle;
    public Toggle CommonNode3Toggle;
    public Toggle UnstableNodeToggle;
    public Toggle SnipeNodeToggle;
    public Toggle ObstacleToggle;
    public Toggle AccelerateLineToggle;
    public Toggle DecelerateLineToggle;

    public Toggle ForceEnableChallengeModeToggle;

    public Toggle UnlockAllBallSkinsToggle;

    /// <summary>
    /// Each getter reads PlayerPrefs on every call, so it reflects the latest saved value rather
    /// than the toggle state; an absent key counts as off.
    /// </summary>
    public bool EnableTestLevel
    {
        get
        {
            return PlayerPrefs.GetInt("TestCanvas.EnableTestLevel", 0) == 1;
        }
    }

    public bool ForceEnableChallengeMode
    {
        get
        {
            return PlayerPrefs.GetInt("TestCanvas.ForceEnableChallengeMode", 0) == 1;
        }
    }

    public bool UnlockAllBallSkins
    {
        get
        {
            return PlayerPrefs.GetInt("TestCanvas.UnlockAllBallSkins", 0) == 1;
        }
    }

    void Awake()
    {
        // Unity defers Destroy until the end of the current frame, so the call below still runs
        // and fills the controls before the object goes away.
        Destroy(gameObject);
        UpdateConfigOnUI();
    }

    void Update()
    {
        // These two settings are saved every frame, so they take effect without ApplyConfig.
        if(ForceEnableChallengeModeToggle.isOn)
        {
            PlayerPrefs.SetInt("TestCanvas.ForceEnableChallengeMode", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TestCanvas.ForceEnableChallengeMode", 0);
        }

        if (UnlockAllBallSkinsToggle.isOn)
        {
            PlayerPrefs.SetInt("TestCanvas.UnlockAllBallSkins", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TestCanvas.UnlockAllBallSkins", 0);
        }

        // T shows or hides the Button object by flipping its current active flag.
        if(Input.GetKeyDown(KeyCode.T))
        {
            Button.SetActive(!Button.active);
        }
    }

    public void SetPanelVisiable(bool visiable)
    {
        Panel.SetActive(visiable);
        // Opening the panel reloads the controls from PlayerPrefs, so edits that were never
        // applied are dropped.
        if (visiable)
        {
            UpdateConfigOnUI();
        }
    }

    void UpdateConfigOnUI()
    {
        EnableTestLevelToggle.isOn = PlayerPrefs.GetInt("TestCanvas.EnableTestLevel", 0) == 1;
        // These defaults (10 nodes, spacing 1 to 3, difficulty 0, density -1) match those in
        // GetTestLevel. With nothing saved, the panel therefore shows the values the test level
        // will use, so change both places together.
        NodeCountInput.text = PlayerPrefs.GetInt("TestCanvas.NodeCount", 10).ToString();
        // ToString here and float.Parse in ApplyConfig both use the current culture, so the text
        // round-trips on the same device.
        NodeSpaceMinInput.text = PlayerPrefs.GetFloat("TestCanvas.NodeSpaceMin", 1).ToString();
        NodeSpaceMaxInput.text = PlayerPrefs.GetFloat("TestCanvas.NodeSpaceMax", 3).ToString();
        AdditionalDifficultyInput.text = PlayerPrefs.GetInt("TestCanvas.AdditionalDifficulty", 0).ToString();
        InterstringPointDensityInput.text = PlayerPrefs.GetInt("TestCanvas.InterstringPointDensity", -1).ToString();

        CommonNode2Toggle.isOn = PlayerPrefs.GetInt("TestCanvas.CommonNode2", 0) == 1;
        CommonNode3Toggle.isOn = PlayerPrefs.GetInt("TestCanvas.CommonNode3", 0) == 1;
        UnstableNodeToggle.isOn = PlayerPrefs.GetInt("TestCanvas.UnstableNode", 0) == 1;
        SnipeNodeToggle.isOn = PlayerPrefs.GetInt("TestCanvas.SnipeNode", 0) == 1;
        ObstacleToggle.isOn = PlayerPrefs.GetInt("TestCanvas.Obstacle", 0) == 1;
        AccelerateLineToggle.isOn = PlayerPrefs.GetInt("TestCanvas.AccelerateLine", 0) == 1;
        DecelerateLineToggle.isOn = PlayerPrefs.GetInt("TestCanvas.DecelerateLine", 0) == 1;

        ForceEnableChallengeModeToggle.isOn = PlayerPrefs.GetInt("TestCanvas.ForceEnableChallengeMode", 0) == 1;

        UnlockAllBallSkinsToggle.isOn = PlayerPrefs.GetInt("TestCanvas.UnlockAllBallSkins", 0) == 1;
    }

    void Start()
    {
    }

    public void ApplyConfig()
    {
        // int.Parse and float.Parse throw FormatException on empty or non-numeric text. Settings
        // written before the bad field stay saved and none after it are: NodeCount "12" with
        // NodeSpaceMin "abc" saves only the 12, and no toggle is stored.
        PlayerPrefs.SetInt("TestCanvas.NodeCount", int.Parse(NodeCountInput.text));
        PlayerPrefs.SetFloat("TestCanvas.NodeSpaceMin", float.Parse(NodeSpaceMinInput.text));
        PlayerPrefs.SetFloat("TestCanvas.NodeSpaceMax", float.Parse(NodeSpaceMaxInput.text));
        PlayerPrefs.SetInt("TestCanvas.AdditionalDifficulty", int.Parse(AdditionalDifficultyInput.text));
        PlayerPrefs.SetInt("TestCanvas.InterstringPointDensity", int.Parse(InterstringPointDensityInput.text));

        if (EnableTestLevelToggle.isOn)
        {
            PlayerPrefs.SetInt("TestCanvas.EnableTestLevel", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TestCanvas.EnableTestLevel", 0);
        }

        if (CommonNode2Toggle.isOn)
        {
            PlayerPrefs.SetInt("TestCanvas.CommonNode2", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TestCanvas.CommonNode2", 0);
        }

        if (CommonNode3Toggle.isOn)
        {
            PlayerPrefs.SetInt("TestCanvas.CommonNode3", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TestCanvas.CommonNode3", 0);
        }

        if (UnstableNodeToggle.isOn)
        {
            PlayerPrefs.SetInt("TestCanvas.UnstableNode", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TestCanvas.UnstableNode", 0);
        }

        if (SnipeNodeToggle.isOn)
        {
            PlayerPrefs.SetInt("TestCanvas.SnipeNode", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TestCanvas.SnipeNode", 0);
        }

        if (ObstacleToggle.isOn)
        {
            PlayerPrefs.SetInt("TestCanvas.Obstacle", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TestCanvas.Obstacle", 0);
        }

        if (AccelerateLineToggle.isOn)
        {
            PlayerPrefs.SetInt("TestCanvas.AccelerateLine", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TestCanvas.AccelerateLine", 0);
        }

        if (DecelerateLineToggle.isOn)
        {
            PlayerPrefs.SetInt("TestCanvas.DecelerateLine", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TestCanvas.DecelerateLine", 0);
        }
    }

    public MapConfig GetTestLevel()
    {
        MapConfig mapConfig = new MapConfig();
        // The test level always reports index "1".
        mapConfig.LevelIndex = 1.ToString();
        mapConfig.NodeCount = PlayerPrefs.GetInt("TestCanvas.NodeCount", 10);
        mapConfig.NodeSpace = new Vector2(PlayerPrefs.GetFloat("TestCanvas.NodeSpaceMin", 1), PlayerPrefs.GetFloat("TestCanvas.NodeSpaceMax", 3));
        mapConfig.AdditionalDifficulty = PlayerPrefs.GetInt("TestCanvas.AdditionalDifficulty", 0);
        mapConfig.InterstringPointDensity = PlayerPrefs.GetInt("TestCanvas.InterstringPointDensity", -1);

        mapConfig.ThirdObjTypes = new HashSet<ThirdObjType>();
        // CommonNode1 is always present; each other type is added only when its saved flag is 1.
        mapConfig.ThirdObjTypes.Add(ThirdObjType.CommonNode1);

        if(PlayerPrefs.GetInt("TestCanvas.CommonNode2", 0) == 1)
        {
            mapConfig.ThirdObjTypes.Add(ThirdObjType.CommonNode2);
        }

        if (PlayerPrefs.GetInt("TestCanvas.CommonNode3", 0) == 1)
        {
            mapConfig.ThirdObjTypes.Add(ThirdObjType.CommonNode3);
        }

        if (PlayerPrefs.GetInt("TestCanvas.UnstableNode", 0) == 1)
        {
            mapConfig.ThirdObjTypes.Add(ThirdObjType.UnstableNode);
        }

        if (PlayerPrefs.GetInt("TestCanvas.SnipeNode", 0) == 1)
        {
            mapConfig.ThirdObjTypes.Add(ThirdObjType.SnipeNode);
        }

        if (PlayerPrefs.GetInt("TestCanvas.Obstacle", 0) == 1)
        {
            mapConfig.ThirdObjTypes.Add(ThirdObjType.Obstacle);
        }

        if (PlayerPrefs.GetInt("TestCanvas.AccelerateLine", 0) == 1)
        {
            // The AccelerateLine setting adds ThirdObjType.AccelerateBall.
            mapConfig.ThirdObjTypes.Add(ThirdObjType.AccelerateBall);
        }

        if (PlayerPrefs.GetInt("TestCanvas.DecelerateLine", 0) == 1)
        {
            mapConfig.ThirdObjTypes.Add(ThirdObjType.DecelerateLine);
        }

        return mapConfig;
    }

    public void OnDeleteDataBtnClick()
    {
        Log.i("PlayerPrefs.DeleteAll()");
        // Clears every PlayerPrefs key, the TestCanvas.* settings included, so the getters and
        // GetTestLevel fall back to their defaults.
        PlayerPrefs.DeleteAll();
    }
}
