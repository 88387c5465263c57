// Stand-in for Unity IAP (UnityEngine.Purchasing): a store back end. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }
}
