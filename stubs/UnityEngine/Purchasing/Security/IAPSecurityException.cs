// Stand-in for the Unity engine (UnityEngine.Purchasing.Security, Unity IAP): a receipt that failed validation. Written from the callers in src/, not from Unity.

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : System.Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }
}
