// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): a purchase the store reports. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }
}
