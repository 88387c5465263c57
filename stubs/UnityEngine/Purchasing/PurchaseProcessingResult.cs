// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): the game's answer to a purchase: delivered, or left pending. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete = 0,
        Pending = 1
    }
}
