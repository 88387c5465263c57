// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): gives the store-specific extensions. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }
}
