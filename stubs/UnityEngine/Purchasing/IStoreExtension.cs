// Stand-in for Unity IAP (UnityEngine.Purchasing): marker of the store-specific extensions. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public interface IStoreExtension
    {
    }
}
