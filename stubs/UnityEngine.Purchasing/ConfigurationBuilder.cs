// Stand-in for Unity IAP (UnityEngine.Purchasing): ConfigurationBuilder, the purchasing module
// (IPurchasingModule, StandardPurchasingModule) and the list of products to sell.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> products = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(id);
            return this;
        }
    }
}
