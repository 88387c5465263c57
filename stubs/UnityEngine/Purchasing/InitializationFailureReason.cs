// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): why the store could not be reached. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2
    }
}
