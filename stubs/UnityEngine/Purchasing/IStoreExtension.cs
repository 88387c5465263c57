// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): marker of the store-specific extensions. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public interface IStoreExtension
    {
    }
}
