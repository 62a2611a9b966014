// Stand-in for Unity IAP (UnityEngine.Purchasing): IExtensionProvider and the store extensions
// (IStoreExtension, IAppleExtensions for restoring purchases).
using System;

namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
