// Stand-ins for Unity's ad service (UnityEngine.Advertisements) and billing service
// (UnityEngine.Purchasing). No service is reached: an ad is only announced, and every purchase
// comes back unpaid.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
        public static bool IsReady() => isInitialized;
        public static void Show() => Console.WriteLine("Advertisement shown");
    }
}

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
        public Product(string id) { definition = new ProductDefinition { id = id }; }
    }

    /// <summary>The buy button that the scene wires: the purchase is never paid, so only the failure listener runs.</summary>
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public Action<Product> onPurchaseFailed;
        public void Purchase() => onPurchaseFailed?.Invoke(new Product(productId));
    }
}
