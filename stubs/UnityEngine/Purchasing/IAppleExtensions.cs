// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): the Apple store's extension. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(System.Action<bool> callback);
    }
}
