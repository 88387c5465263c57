// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): a product's id and kind. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }
}
