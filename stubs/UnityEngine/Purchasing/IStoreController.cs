// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): the store connection given to the game. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
    }
}
