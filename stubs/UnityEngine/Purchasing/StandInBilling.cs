// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): the billing stand-in behind UnityPurchasing. Written from the callers in src/, not from Unity.
// It answers unpaid: a purchase ends in OnPurchaseFailed (PaymentDeclined). Only a test's own call to
// SetPaid(true) makes it answer paid; then the listener gets ProcessPurchase with a stand-in receipt,
// which no receipt validator accepts.

using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class StandInBilling
    {
        static bool s_Paid;
        static int s_NextTransaction;

        public static void SetPaid(bool paid) { s_Paid = paid; }

        // Marks receipts made here, so the validator knows them for what they are.
        internal const string ReceiptStore = "StandInBilling";

        internal sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener m_Listener;
            readonly ProductCollection m_Products;

            internal Store(IStoreListener listener, List<ProductDefinition> definitions)
            {
                m_Listener = listener;
                List<Product> products = new List<Product>();
                foreach (ProductDefinition d in definitions)
                    products.Add(new Product(d));
                m_Products = new ProductCollection(products);
            }

            public ProductCollection products { get { return m_Products; } }

            public void InitiatePurchase(Product product, string payload)
            {
                if (product == null || !product.availableToPurchase)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!s_Paid)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = ReceiptStore + "." + (++s_NextTransaction);
                product.receipt = "{\"Store\":\"" + ReceiptStore + "\",\"TransactionID\":\"" + product.transactionID
                    + "\",\"Payload\":\"" + (payload ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T ? (T)(object)this : default(T); }

            // Nothing was ever bought for real, so there is nothing to restore.
            public void RestoreTransactions(System.Action<bool> callback) { if (callback != null) callback(true); }
        }
    }
}
