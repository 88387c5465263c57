// Stand-in for Unity IAP (UnityEngine.Purchasing): the game's answer to a purchase: delivered, or left pending. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete = 0,
        Pending = 1
    }
}
