// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): a store back end. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }
}
