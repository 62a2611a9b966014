/*
 * Connects the store to the game. Init hands the product list and a restore callback to IAPManager
 * and subscribes to purchase and restore requests. Purchase and restore results are reported back
 * as message-system events that carry the product id.
 */
using CommonCode;
using EasyMessageSystem;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class GameIAPManager {

    public static GameIAPManager Instance = new GameIAPManager();

    public GameIAPManager() {
    }

    public void Init() {
        IAPManager.Instance.init(GetProducts(), ConfigAfterRestore);
        EventManager.instance.register("IAP.Purchase", Purchase);
        EventManager.instance.register("IAP.Restore", Resotre);
    }

    Dictionary<string, ProductType> GetProducts() {
        Dictionary<string, ProductType> Products = new Dictionary<string, ProductType>();
        Products.Add("com.melnevik.games.throwball.removeads", ProductType.NonConsumable);

        return Products;
    }

    /// <summary>
    /// Every restored id is announced, but only the remove-ads product changes state: ads are saved
    /// as removed, switched off now, and the coin balance is set to 99999.
    /// </summary>
    void ConfigAfterRestore(string iapid) {
        switch (iapid) {
            case "com.melnevik.games.throwball.removeads":
                GameDataManager.Instance.SetBoolValue(GameDataManager.DataKey.RemoveAds, true);
                AdsControllerInGame.Instance.Enable = false;
                GameDataManager.Instance.SetIntValue(GameDataManager.DataKey.Coins, 99999);
                break;
        }
        EventManager.instance.notify("IAP.OnRestoreFinish", new EventMessage(iapid));
    }

    void Purchase(EventMessage msg) {
        // Both callbacks re-send the request's own message, so listeners receive the product id
        // that was asked for.
        IAPManager.Instance.iap(msg.getParam<string>(), () => {
            EventManager.instance.notify("IAP.OnPurchaseFinish", msg);
        }, () => {
            EventManager.instance.notify("IAP.OnPurchaseCancel", msg);
        });
    }

    void Resotre(EventMessage msg) {
        IAPManager.Instance.restore(null);
    }

}
