// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): connects the game to the store (here: the billing stand-in). Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // The stand-in store is always reachable and lists every product it is asked for;
        // the listener hears OnInitialized at once.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null || builder == null) return;
            if (builder.m_Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            StandInBilling.Store store = new StandInBilling.Store(listener, builder.m_Products);
            listener.OnInitialized(store, store);
        }
    }
}
