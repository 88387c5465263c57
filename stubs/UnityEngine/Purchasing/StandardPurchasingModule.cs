// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): the standard store back end (here: the billing stand-in). Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return s_Instance; }
    }
}
