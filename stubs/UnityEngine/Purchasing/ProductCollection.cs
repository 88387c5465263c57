// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): the products the store knows. Written from the callers in src/, not from Unity.

using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        readonly List<Product> m_Products;

        internal ProductCollection(List<Product> products) { m_Products = products; }

        // The product with that id, or null.
        public Product WithID(string id)
        {
            foreach (Product p in m_Products) if (p.definition.id == id) return p;
            return null;
        }
    }
}
