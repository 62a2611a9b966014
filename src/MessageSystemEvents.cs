/*
 * Defines string keys, grouped by area in nested classes. Each value is the group name and the
 * member name joined by a dot. This keeps keys distinct across groups even when a member name
 * repeats, as ShowNotEnoughCoinsDialog does under both BallStyle and Game. Any code comparing
 * these keys matches on the string value, so a value should only change if every user goes through
 * the constant. Tag is the one group whose values carry no prefix.
 */
using UnityEngine;

public class MessageSystemEvents : MonoBehaviour
{
    //---------------Common---------------//
    public class Common
    {
        public const string UpdateGameLanguage = "Common.UpdateGameLanguage";
    }
    
    //---------------BallEffect---------------//
    public class BallEffect
    {
        public const string StartFireRay = "BallEffect.StartFireRay";
        public const string StopFireRay = "BallEffect.StopFireRay";
    }

    //---------------BallStyle---------------//
    public class BallStyle
    {
        /// <summary>
        /// BallStyle.ShowNotEnoughCoinsDialog and Game.ShowNotEnoughCoinsDialog are different
        /// strings, so a match on one never matches the other.
        /// </summary>
        public const string ShowBuyDialog = "BallStyle.ShowBuyDialog";
        public const string ShowNotEnoughCoinsDialog = "BallStyle.ShowNotEnoughCoinsDialog";
        public const string OnBuyBallStyleSuccess = "BallStyle.OnBuyBallStyleSuccess";
    }

    //---------------Ball---------------//
    public class Ball
    {
        public const string RegisterBall = "Ball.RegisterBall";
        /// <summary>
        /// A request and its On-prefixed result are separate strings, here and for
        /// FindAndConnectTarget, so the key for a request never equals the key for its outcome.
        /// </summary>
        public const string ReleaseConnectedTarget = "Ball.ReleaseConnectedTarget";
        public const string OnReleaseConnectedTarget = "Ball.OnReleaseConnectedTarget";//释放成功
        public const string FindAndConnectTarget = "Ball.FindAndConnectTarget";
        public const string OnFindAndConnectTarget = "Ball.OnFindAndConnectTarget";
        public const string OnAction = "Ball.OnAction";
        public const string OnConnectNode = "Ball.OnConnectNode";
        public const string UpdatePosition = "Ball.UpdatePosition";
        public const string OnSprayLine = "Ball.OnSprayLine";
        public const string OnReelLine = "Ball.OnReelLine";
        public const string InitSkin = "Ball.InitSkin";
        public const string Revive = "Ball.Revive";
    }

    //---------------Game---------------//
    public class Game
    {
        public const string RegisterGameController = "Game.RegisterGameController";
        public const string Win = "Game.Win";
        public const string Fail = "Game.Fail";
        public const string Continue = "Game.Continue";
        public const string Replay = "Game.Replay";
        public const string UpdateProgress = "Game.UpdateProgress";
        public const string UpdateScore = "Game.UpdateScore";
        public const string InitTutorials = "Game.InitTutorials";
        public const string AddPerfectScore = "Game.AddPerfectScore";
        public const string SetPerfectAngleStatus = "Game.SetPerfectAngleStatus";
        public const string ShowNotEnoughCoinsDialog = "Game.ShowNotEnoughCoinsDialog";
        /// <summary>
        /// The value keeps this exact spelling. Renaming the member is harmless, but editing the
        /// value changes the key.
        /// </summary>
        public const string SetPauseButonVisiable = "Game.SetPauseButonVisiable";
        public const string RefreshGameSceneCoinsText = "Game.RefreshGameSceneCoinsText";
    }

    //---------------StickMan---------------//
    public class StickMan
    {
        public const string PrepareThrowAni = "StickMan.PrepareThrowAni";
        public const string PlayThrowAni = "StickMan.PlayThrowAni";
        public const string OnThrowAniFinish = "StickMan.OnThrowAniFinish";
    }

    /// <summary>
    /// Kept apart from StickMan, so its values take the StickManAniEvent prefix rather than
    /// StickMan.
    /// </summary>
    public class StickManAniEvent
    {
        public const string OnThrowBall = "StickManAniEvent.OnThrowBall";
    }

    //---------------Edge---------------//
    public class Edge
    {
        public const string BallTouchBottomEdge = "Edge.BallTouchBottomEdge";
    }

    //---------------Map---------------//
    public class Map
    {
        /// <summary>
        /// Level mode and challenge mode have separate map initialisation keys but share the one
        /// MapInitFinish key.
        /// </summary>
        public const string InitLevelModeMap = "Map.InitLevelModeMap";
        public const string InitChallengeModeMap = "Map.InitChallengeModeMap";
        public const string MapInitFinish = "Map.MapInitFinish";
        public const string ArriveDes = "Map.ArriveDes";

        public const string GenerateThirdObjAtPosition = "Map.GenerateThirdObjAtPosition";
        public const string GenerateSecondNode = "Map.GenerateSecondNode";
    }

    //---------------Analytics---------------//
    public class Analytics
    {
        public const string LevelStart = "Analytics.LevelStart";
        public const string LevelFail = "Analytics.LevelFail";
        public const string LevelComplete = "Analytics.LevelComplete";
        public const string CommonEvent = "Analytics.CommonEvent";
    }

    //---------------Ads---------------//
    public class Ads
    {
        public const string LevelBegin = "Ads.LevelBegin";
        public const string CheckOutAds = "Ads.CheckOutAds";

        public const string RefreshBannerStatus = "Ads.RefreshBannerStatus";
        /// <summary>
        /// PlayRewardVideo has two distinct outcome keys, one for finish and one for cancel.
        /// </summary>
        public const string PlayRewardVideo = "Ads.PlayRewardVideo";
        public const string OnRewardVideoFinish = "Ads.OnRewardVideoFinish";
        public const string OnRewardVideoCancel = "Ads.OnRewardVideoCancel";
    }

    //---------------Purchase---------------//
    public class IAP
    {
        /// <summary>
        /// Purchase and Restore each have their own result keys, and OnPurchaseCancel is the only
        /// cancel key in this group.
        /// </summary>
        public const string Purchase = "IAP.Purchase";
        public const string OnPurchaseFinish = "IAP.OnPurchaseFinish";
        public const string OnPurchaseCancel = "IAP.OnPurchaseCancel";
        public const string Restore = "IAP.Restore";
        public const string OnRestoreFinish = "IAP.OnRestoreFinish";
    }

    //---------------Tag---------------//
    public class Tag
    {
        /// <summary>
        /// These are plain names with no group prefix, unlike every other constant here.
        /// </summary>
        public const string Ball = "Ball";
        public const string Node = "Node";
    }

    //---------------Sound---------------//
    public class Sound
    {
        public const string AlterVolume = "Sound.AlterVolume";
        public const string CommonClick = "Sound.CommonClick";
        public const string PlaySwingingSound = "Sound.PlaySwingingSound";
    }
}
