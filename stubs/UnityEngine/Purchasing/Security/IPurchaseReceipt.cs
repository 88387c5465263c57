// Stand-in for the Unity engine (UnityEngine.Purchasing.Security, Unity IAP): one validated purchase in a receipt. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
        System.DateTime purchaseDate { get; }
    }
}
