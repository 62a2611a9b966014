/*
 * Drives the start scene. On Start it reads stored settings and one-shot flags from
 * StartSceneConfig to set icons, locks and dialogs, and it shows or hides dialogs through Animator
 * triggers. It also runs a decorative pendulum: a ball held by a joint to a node placed at a UI
 * anchor, pushed sideways each physics step and drawn with a line each frame. Purchases and reward
 * videos register temporary finish and cancel handlers on EventManager, and whichever handler
 * fires removes both. Ball skin buys arrive as events from the skin list, are confirmed here
 * against stored coins, and are announced back so the list rebuilds.
 */
using EasyMessageSystem;
using System;
using UnityEngine;
using UnityEngine.UI;

public class StartUIController : MessageSystemBehaviour
{
	[Header("UI")]
	public GameObject ExpectMoreLevels;
	public GameObject SettingsDialog;
	public GameObject BallSkinsDialog;
	public GameObject CoinsInBallSkinsDialog;
	public Dialog NewControlInfoDialog;
	public GameObject Store;
	public GameObject StoreButton;
	public GameObject CoinsButton;
	public GameObject BallSkinsInfoForOldPlayerDialog;
	public GameObject RestoreButton;

	public GameObject SoundButton;
	public GameObject VibratorButton;
	public GameObject LockChallengeMode;
	public Text TextInLockChallengeMode;
	public GameObject VibratorBtnInSettings;
	public Text[] CoinsTexts;
	public Dialog BuyBallStyleDialog;
	public Dialog NotEnoughCoinsDialog;
	public Text CoinsTextInNotEnoughCoinsDialog;
	public Text CoinsTextInCoinsDialog;

	[Header("FalseGameScene")]
	public Transform UIOPosition;
	public Transform FalseNode;
	public Transform FalseBall;
	public LineRenderer Line;

	private SystemLanguage CurrentLanguage;

	/// <summary>
	/// Set by ShowBuyBallStyleDialog and read by OnBuyBallStyleBtnClick; it stays null until a buy
	/// dialog has been requested.
	/// </summary>
	private BallSkin TheSkinWaitForBuy;

	private void Awake()
	{
		RegisterEvent("IAP.OnRestoreFinish", OnRestoreFinish);
		// These listeners receive the events that BallSkinsListController raises from OnItemClick.
		RegisterEvent("BallStyle.ShowBuyDialog", ShowBuyBallStyleDialog);
		RegisterEvent("BallStyle.ShowNotEnoughCoinsDialog", ShowNotEnoughCoinsDialog);
	}

	void Start()
	{
		// Sets time scale to 1, since the forces applied in FixedUpdate and any WaitForSeconds
		// delays depend on it.
		Time.timeScale = 1;

		InitFalseGameScene();
		CheckExpectMoreLevelsDialog();

		RefreshSoundIcon();
		RefreshVibratorIcon();
		CheckUnlockChallengeMode();
		InitAudio();

		CheckBallSkinsInfoForOldPlayerDialog();
		CheckRestoreButton();

		CheckNewControlInfoDialog();

		InitStoreButton();
		InitSettings();
		InitLanguage();
		InitCoinsThings();

		EventManager.instance.notify("Ads.RefreshBannerStatus", null);
	}

	private void InitCoinsThings()
	{
		CoinsButton.SetActive(true);
		// The dialogs show the coin reward amounts from GlobalConfig with a leading plus sign.
		CoinsTextInCoinsDialog.text = "+" + GlobalConfig.CoinsAfterWatchingStartSceneAds.ToString();
		CoinsTextInNotEnoughCoinsDialog.text = "+" + GlobalConfig.CoinsAfterWatchingNotEnoughDialogAds.ToString();
	}

	public void RefreshCoinsText()
	{
		foreach (var coinsText in CoinsTexts)
		{
			// Every coin label shows the same stored total.
			coinsText.text = GameDataManager.Instance.GetIntValue("GameDataManager.Coins").ToString();
		}
	}

	private void InitLanguage()
	{
		string language = GameDataManager.Instance.GetStringValue("GameDataManager.Language");
		// Enum.Parse throws if the stored string is not a SystemLanguage name. GetTextByTextID
		// looks up all toast text through this value.
		CurrentLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language);
	}

	private void InitSettings()
	{
	}

	private void CheckRestoreButton()
	{
		RestoreButton.SetActive(false);
	}

	private void InitStoreButton()
	{
		StoreButton.SetActive(false);
	}

	private void CheckBallSkinsInfoForOldPlayerDialog()
	{
		if (StartSceneConfig.Instance.NeedShowBallSkinsInfoForOldPlayerDialog)
		{
			SetDialogVisiable(BallSkinsInfoForOldPlayerDialog, true);
			// Each flag is cleared after use, so its dialog appears once per request set in
			// StartSceneConfig.
			StartSceneConfig.Instance.NeedShowBallSkinsInfoForOldPlayerDialog = false;
		}
	}

	private void CheckNewControlInfoDialog()
	{
		if (StartSceneConfig.Instance.NeedShowNewControlInfoDialog)
		{
			NewControlInfoDialog.setDialogVisiable(true);
			StartSceneConfig.Instance.NeedShowNewControlInfoDialog = false;
		}
	}

	private void InitAudio()
	{
		bool audioIsOpen = GameDataManager.Instance.GetBoolValue("GameDataManager.IsSoundOn");
		if (audioIsOpen)
		{
			EventManager.instance.notify("Sound.AlterVolume", new EventMessage(100));
		}
		else
		{
			EventManager.instance.notify("Sound.AlterVolume", new EventMessage(0));
		}

		bool isVibratorOpen = GameDataManager.Instance.GetBoolValue("GameDataManager.IsVibratorOn");
		GameDataManager.Instance.SetBoolValue("GameDataManager.IsVibratorOn", isVibratorOpen);
	}

	private void CheckUnlockChallengeMode()
	{
		// NextLevel is the next level to play, so the mode unlocks once the unlock level is
		// passed. For example, with ChallengeModeUnlockLevel 10 it needs NextLevel 11; otherwise
		// the lock shows "Unlock At 11 Level".
		if (GameDataManager.Instance.GetIntValue("GameDataManager.NextLevel") >= LevelsManager.Instance.ChallengeModeUnlockLevel + 1)
		{
			LockChallengeMode.SetActive(false);
		}
		else
		{
			LockChallengeMode.SetActive(true);
			TextInLockChallengeMode.text = "Unlock At " + (LevelsManager.Instance.ChallengeModeUnlockLevel + 1) + " Level";
		}
	}

	private void CheckExpectMoreLevelsDialog()
	{
		if (StartSceneConfig.Instance.NeedShowInfoForFinishAllLevel)
		{
			StartSceneConfig.Instance.NeedShowInfoForFinishAllLevel = false;
			SetExpectMoreLevelsDialogVisiable(true);
		}
	}

	private void InitFalseGameScene()
	{
		// The size is 5 × 887 × (height / width) / 1920. For example, a 1080 by 1920 screen gives
		// a ratio of about 0.82 and a size of about 4.1, so taller screens get a larger view.
		float ratio = 887f * (Screen.height * 1.0f / Screen.width) / 1920f;
		Camera.main.orthographicSize = 5f * ratio;

		// Runs after the camera size is set, because the screen-to-world conversion depends on it.
		// z is zeroed to keep the node on the 2D plane.
		Vector3 res = Camera.main.ScreenToWorldPoint(UIOPosition.transform.position);
		res.z = 0;
		FalseNode.transform.position = res;
		// The joint holds the ball 1.15 units from the node.
		FalseBall.gameObject.GetComponent<DistanceJoint2D>().distance = 1.15f;
	}

	public void GoAppStore()
	{
		string url = "https://www.taptap.com/app/APP_ID";
		Application.OpenURL(url);
	}

	public void StartLevelsMode()
	{
		int currentLevel = GameDataManager.Instance.GetIntValue("GameDataManager.NextLevel");
		// A NextLevel beyond the configured level count means every level is done, so the
		// wait-for-more dialog shows instead of loading a level.
		if (currentLevel > LevelsManager.Instance.LevelsModeLevelConfig.MapConfigs.Count)
		{
			SetExpectMoreLevelsDialogVisiable(true);
			return;
		}
		// GameSceneConfig carries the mode, level number and map config to the Game scene.
		GameSceneConfig.Instance.Mode = GameMode.LevelMode;
		GameSceneConfig.Instance.LevelIndex = currentLevel;
		GameSceneConfig.Instance.LevelMapConfig = LevelsManager.Instance.GetLevelModeMapConfig(currentLevel);

		Loading.Instance.LoadScene("Game");
	}

	public void SetExpectMoreLevelsDialogVisiable(bool visiable)
	{
		SetDialogVisiable(ExpectMoreLevels, visiable);
	}

	public void SetSettingsDialogVisiable(bool visiable)
	{
		SetDialogVisiable(SettingsDialog, visiable);
	}

	public void SetBallSkinsInfoForOldPlayerDialogVisiable(bool visiable)
	{
		SetDialogVisiable(BallSkinsInfoForOldPlayerDialog, visiable);
	}

	public void SetBallSkinsDialogVisiable(bool visiable)
	{
		SetDialogVisiable(BallSkinsDialog, visiable);
	}

	public void SetStoreVisiable(bool visiable)
	{
		SetDialogVisiable(Store, visiable);
	}

	public void SetDialogVisiable(GameObject dialog, bool visiable)
	{
		// Both components must be on the dialog: the Animator is used for either direction and the
		// AniEvent for hiding.
		Animator aniController = dialog.GetComponent<Animator>();
		AniEvent aniEvent = dialog.GetComponent<AniEvent>();
		if(visiable)
		{
			dialog.SetActive(true);

			aniController.SetTrigger("Show");
		}
		else
		{
			aniController.SetTrigger("Hide");

			// The dialog is deactivated only when its AniEvent next receives aniBegin from an
			// animation after the Hide trigger. This callback replaces any pending one and runs
			// once.
			aniEvent.OnAniBegin = delegate ()
			{
				dialog.SetActive(false);
			};
		}
	}

	public void StartChallengeMode()
	{
		// Only the mode is set here; level index and map config are left as they were.
		GameSceneConfig.Instance.Mode = GameMode.ChallengeMode;
		Loading.Instance.LoadScene("Game");
	}

	private void Update()
	{
		// The line is redrawn every frame because the ball moves under physics.
		InitFalseLine();
	}

	private void InitFalseLine()
	{
		Line.SetPosition(0, FalseNode.position);
		Line.SetPosition(1, FalseBall.position);
	}

	private void FixedUpdate()
	{
		AddBallForce();
	}

	private void AddBallForce()
	{
		Vector2 direction = FalseNode.position - FalseBall.position;
		// Rotates the ball-to-node direction by 90 degrees to push the ball sideways. For example,
		// with the node straight above, direction (0,1) gives (1,0) times 20, so the ball keeps
		// swinging around the node.
		Vector2 centerForce = new Vector2(direction.y, -direction.x).normalized;
		FalseBall.gameObject.GetComponent<Rigidbody2D>().AddForce(centerForce * 20f);
	}

	public void RemoveAds()
	{
		// The checks run in order: store not ready, then already bought. Each shows a toast
		// instead of purchasing.
		if (!DidIAPManagerInitialized())
		{
			ToastCanvas.Instance.Show(GetTextByTextID("iap_initing"), 2);
			return;
		}

		if (DidPlayerRemoveAds())
		{
			ToastCanvas.Instance.Show(GetTextByTextID("already_purchased"), 2);
			return;
		}
		// Handlers are registered just before the request. Whichever of finish or cancel fires
		// unregisters both.
		EventManager.instance.register("IAP.OnPurchaseFinish", OnPurchaseFinish);
		EventManager.instance.register("IAP.OnPurchaseCancel", OnPurchaseCancel);
		EventManager.instance.notify("IAP.Purchase", new EventMessage("com.melnevik.games.throwball.removeads"));
	}

	private void OnPurchaseFinish(EventMessage msg)
	{
		EventManager.instance.unregister("IAP.OnPurchaseFinish", OnPurchaseFinish);
		EventManager.instance.unregister("IAP.OnPurchaseCancel", OnPurchaseCancel);
		// Only the remove-ads product changes stored state; the thank-you toast shows for any
		// product ID.
		string purchasedProductID = msg.getParam<string>();
		switch (purchasedProductID)
		{
			case "com.melnevik.games.throwball.removeads":
				GameDataManager.Instance.SetBoolValue("GameDataManager.RemoveAds", true);

				GameDataManager.Instance.SetIntValue("GameDataManager.Coins", 99999);
				RefreshCoinsText();

				EventManager.instance.notify("Ads.RefreshBannerStatus", null);
				AdsControllerInGame.Instance.Enable = false;
				break;
			default:
				break;
		}
		ToastCanvas.Instance.Show(GetTextByTextID("thanks_for_purchase"), 2);
	}

	private void OnPurchaseCancel(EventMessage msg)
	{
		EventManager.instance.unregister("IAP.OnPurchaseFinish", OnPurchaseFinish);
		EventManager.instance.unregister("IAP.OnPurchaseCancel", OnPurchaseCancel);
	}

	private void OnRestoreFinish(EventMessage msg)
	{
		ToastCanvas.Instance.Show(GetTextByTextID("restore_finish"), 2);
		RefreshCoinsText();
	}

	private void ShowBuyBallStyleDialog(EventMessage msg)
	{
		// Keeps the skin from the event so the buy button knows what to charge and unlock.
		TheSkinWaitForBuy = msg.getParam<BallSkin>();
		BuyBallStyleDialog.setDialogVisiable(true);
	}

	private void ShowNotEnoughCoinsDialog(EventMessage msg)
	{
		NotEnoughCoinsDialog.setDialogVisiable(true);
	}

	public void OnAdsForCoinsBtnClick()
	{
		if (IsRewardVideoValid())
		{
			EventManager.instance.register("Ads.OnRewardVideoFinish", OnRewardVideoForCoinsFinish);
			EventManager.instance.register("Ads.OnRewardVideoCancel", OnRewardVideoForCoinsCancel);
			EventManager.instance.notify("Ads.PlayRewardVideo", null);
		}
		else
		{
			ToastCanvas.Instance.Show(GetTextByTextID("reward_video_is_loading"), 2);
		}
	}

	private void OnRewardVideoForCoinsFinish(EventMessage msg)
	{
		EventManager.instance.unregister("Ads.OnRewardVideoFinish", OnRewardVideoForCoinsFinish);
		EventManager.instance.unregister("Ads.OnRewardVideoCancel", OnRewardVideoForCoinsCancel);

		// Closes the not-enough-coins dialog and adds CoinsAfterWatchingStartSceneAds to the
		// stored coins.
		NotEnoughCoinsDialog.setDialogVisiable(false);
		int coins = GameDataManager.Instance.GetIntValue("GameDataManager.Coins");
		coins += GlobalConfig.CoinsAfterWatchingStartSceneAds;
		GameDataManager.Instance.SetIntValue("GameDataManager.Coins", coins);
		RefreshCoinsText();
	}

	private void OnRewardVideoForCoinsCancel(EventMessage msg)
	{
		EventManager.instance.unregister("Ads.OnRewardVideoFinish", OnRewardVideoForCoinsFinish);
		EventManager.instance.unregister("Ads.OnRewardVideoCancel", OnRewardVideoForCoinsCancel);
	}

	public void OnBuyBallStyleBtnClick()
	{
		int coins = GameDataManager.Instance.GetIntValue("GameDataManager.Coins");
		int price = TheSkinWaitForBuy.Price;
		// Coins are checked again here; if there are not enough, nothing happens and the dialog
		// stays open.
		if (coins >= price)
		{
			coins -= price;
			GameDataManager.Instance.SetIntValue("GameDataManager.Coins", coins);
			// The unlock and the current skin are stored before notifying, so the skin list
			// rebuilds from the updated data.
			GameDataManager.Instance.SetBoolValue("GameDataManager.UnlockBallSkin-" + TheSkinWaitForBuy.ID, true);
			GameDataManager.Instance.SetStringValue("GameDataManager.CurrentBallSkin", TheSkinWaitForBuy.ID);

			EventManager.instance.notify("BallStyle.OnBuyBallStyleSuccess", null);
			RefreshCoinsText();
			BuyBallStyleDialog.setDialogVisiable(false);
		}
	}

	public void OnSoundButtonClick()
	{
		bool currentIsSoundOn = GameDataManager.Instance.GetBoolValue("GameDataManager.IsSoundOn");
		// Toggles and stores the setting, then sends volume 100 or 0 and refreshes the icon.
		bool isSoundOn = !currentIsSoundOn;
		GameDataManager.Instance.SetBoolValue("GameDataManager.IsSoundOn", isSoundOn);

		if (isSoundOn)
		{
			EventManager.instance.notify("Sound.AlterVolume", new EventMessage(100));
		}
		else
		{
			EventManager.instance.notify("Sound.AlterVolume", new EventMessage(0));
		}

		RefreshSoundIcon();
	}

	private void RefreshSoundIcon()
	{
		// The icons are found as children named On and Off; if either is missing, Find returns
		// null and accessing .gameObject throws.
		GameObject onIcon = SoundButton.transform.Find("On").gameObject;
		GameObject offIcon = SoundButton.transform.Find("Off").gameObject;

		bool currentIsSoundOn = GameDataManager.Instance.GetBoolValue("GameDataManager.IsSoundOn");

		if (currentIsSoundOn)
		{
			onIcon.SetActive(true);
			offIcon.SetActive(false);
		}
		else
		{
			onIcon.SetActive(false);
			offIcon.SetActive(true);
		}
	}

	public void OnVibratorButtonClick()
	{
		bool currentIsVibratorOn = GameDataManager.Instance.GetBoolValue("GameDataManager.IsVibratorOn");
		bool isVibratorOn = !currentIsVibratorOn;

		// The new value is stored immediately, and the icon is redrawn from the stored value
		// rather than the local one.
		GameDataManager.Instance.SetBoolValue("GameDataManager.IsVibratorOn", isVibratorOn);
		RefreshVibratorIcon();
	}

	private void RefreshVibratorIcon()
	{
		GameObject onIcon = VibratorButton.transform.Find("On").gameObject;
		GameObject offIcon = VibratorButton.transform.Find("Off").gameObject;

		bool currentIsVibratorOn = GameDataManager.Instance.GetBoolValue("GameDataManager.IsVibratorOn");

		if (currentIsVibratorOn)
		{
			onIcon.SetActive(true);
			offIcon.SetActive(false);
		}
		else
		{
			onIcon.SetActive(false);
			offIcon.SetActive(true);
		}
	}

	public void OnRestoreClick()
	{
		EventManager.instance.notify("IAP.Restore", null);
	}

	public void CommonClickSound()
	{
		EventManager.instance.notify("Sound.CommonClick", null);
	}

	protected string GetTextByTextID(string id)
	{
		return GameLanguagesManager.Instance.LanguageConfigs[CurrentLanguage][id];
	}

	private bool DidIAPManagerInitialized()
	{
		return CommonCode.IAPManager.Instance.Initialized;
	}

	private bool DidPlayerRemoveAds()
	{
		return GameDataManager.Instance.GetBoolValue("GameDataManager.RemoveAds");
	}

	private bool IsRewardVideoValid()
	{
		return CommonCode.AdsManager.instance.isRewardedVideoValid(AdsID.AdmobRewardVideoID);
	}
}
