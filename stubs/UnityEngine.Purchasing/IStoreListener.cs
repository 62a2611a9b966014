// Stand-in for Unity IAP (UnityEngine.Purchasing): IStoreListener, the game's side of the store.
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }
}
