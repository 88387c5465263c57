// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): a store product; it has a receipt once bought. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }
}
