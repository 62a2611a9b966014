using UnityEngine;

/// <summary>
/// Use for pass some parameters to StartScene
/// </summary>
public class StartSceneConfig
{
    /// <summary>
    /// Static holder whose flags survive scene loads; each is cleared once its dialog has been
    /// shown.
    /// </summary>
    public static StartSceneConfig Instance = new StartSceneConfig();

    public bool NeedShowInfoForFinishAllLevel;

    public bool NeedShowBallSkinsInfoForOldPlayerDialog;

    public bool NeedShowNewControlInfoDialog;
}
