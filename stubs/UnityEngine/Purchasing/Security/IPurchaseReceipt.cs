// Stand-in for Unity IAP (UnityEngine.Purchasing.Security): one validated purchase in a receipt. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
        System.DateTime purchaseDate { get; }
    }
}
