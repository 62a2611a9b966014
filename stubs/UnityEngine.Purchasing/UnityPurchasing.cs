// Stand-in for Unity IAP (UnityEngine.Purchasing): UnityPurchasing.Initialize and the store behind it.
// No one can pay here: a purchase fails and a restore finds nothing, unless a test has marked the
// product paid with SetPaidForTest.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static readonly HashSet<string> paid = new HashSet<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, new List<string>(builder.products));
            listener.OnInitialized(store, store);
        }

        // Test-only: marks a product as paid for, so buying or restoring it succeeds.
        internal static void SetPaidForTest(string productId)
        {
            paid.Add(productId);
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            private readonly List<string> products;

            public Store(IStoreListener listener, List<string> products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(string productId)
            {
                Product product = new Product(productId);
                if (!products.Contains(productId))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (paid.Contains(productId))
                {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(IStoreExtension)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (string productId in products)
                {
                    if (paid.Contains(productId))
                    {
                        listener.ProcessPurchase(new PurchaseEventArgs(new Product(productId)));
                    }
                }
                callback(true);
            }
        }
    }
}
