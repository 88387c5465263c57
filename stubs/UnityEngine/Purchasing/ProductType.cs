// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): the kind of a store product. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2
    }
}
