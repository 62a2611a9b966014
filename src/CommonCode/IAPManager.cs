/*
 * Wraps Unity IAP. init registers the given product ids and types and starts UnityPurchasing,
 * whose OnInitialized callback stores the controller and extensions that iap and restore use. A
 * purchase started through iap sets IsPurchase, and the next ProcessPurchase reports it through
 * the one-shot success callback. Any purchase that arrives without that flag, as restored
 * transactions do, goes to ConfigAfterRestore with its product id.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

namespace CommonCode
{
	public class IAPManager : MonoBehaviour,IStoreListener{

		public static IAPManager Instance;

		public IStoreController Controller;
		public IExtensionProvider Extensions;

		[HideInInspector]
        public bool Initialized;
        private Action<string> ConfigAfterRestore;

		//restore prevent call multi times
        private Action OnIAPSuccess;
		private Action OnRestoreFinish;
        private Action OnIAPFail;

        /// <summary>
        /// Only one purchase is tracked at a time, so a second iap before the first resolves
        /// replaces both callbacks.
        /// </summary>
        private bool IsPurchase;

		static IAPManager()
		{
			GameObject go = new GameObject ();
			Instance = go.AddComponent<IAPManager> ();
			DontDestroyOnLoad (go);
		}

		public void init(Dictionary<String,ProductType> products,Action<string> configAfterRestore)
        {
            ConfigAfterRestore = configAfterRestore;

			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (string productid in products.Keys)
			{
				builder.AddProduct(productid, products[productid]);
			}

			UnityPurchasing.Initialize(this,builder);
        }

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("IAPManager OnInitialized");

            Initialized = true;
			this.Controller = controller;
			this.Extensions = extensions;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log(string.Concat("IAPManager OnInitializeFailed ", error.ToString()));
		}
		
		/// <summary>
		/// 购买失败
		/// </summary>
		/// <param name="product">Product.</param>
		/// <param name="p">P.</param>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason p)
		{
			Debug.Log(string.Concat("IAPManager OnPurchaseFailed ", product.ToString(), " ", p.ToString()));
            IsPurchase = false;
            if (OnIAPFail != null)
            {
                OnIAPFail();
                OnIAPFail = null;
            }
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Debug.Log(string.Concat("IAPManager ProcessPurchase ", e.purchasedProduct.definition.id));
            if (IsPurchase)
            {
                IsPurchase = false;
                // The success callback runs for whichever product arrives first while the flag is
                // set. Its id is not compared with the one passed to iap.
                if (OnIAPSuccess != null)
                {
                    OnIAPSuccess();
                    OnIAPSuccess = null;
                }
            }
            else
            {
                restoreFinish(e.purchasedProduct.definition.id);
            }
			// Every purchase is completed at once, so the store holds none as pending for later
			// confirmation.
			return PurchaseProcessingResult.Complete;
		}

        public void iap(string id,Action onIAPSuccess,Action onIAPFail)
        {
			Debug.Log(string.Concat("IAPManager iap ", id));
            OnIAPSuccess = onIAPSuccess;
            OnIAPFail = onIAPFail;
            IsPurchase = true;
			Controller.InitiatePurchase(id);
        }

		public void restore(Action onRestoreFinish)
		{
            OnRestoreFinish = onRestoreFinish;
			// Uses the Apple store extension. onRestoreFinish is called once when the restore
			// ends, whether it succeeded or failed, and the restored products themselves arrive
			// through ProcessPurchase.
			Extensions.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) =>
			{
				if (result)
				{
					Debug.Log("IAPManager restore success");
				}
				else
				{
					Debug.Log("IAPManager restore fail");
				}
				if(OnRestoreFinish != null)
				{
					OnRestoreFinish();
					OnRestoreFinish = null;
				}
			});
		}

		public void restoreFinish(string id)
		{
			Debug.Log(string.Concat("IAPManager onRestoreFinish ", id));
			if(ConfigAfterRestore != null)
			{
				ConfigAfterRestore(id);
			}
		}
	}
}
