// Stand-in for Unity IAP (UnityEngine.Purchasing): IStoreController, which starts purchases.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }
}
