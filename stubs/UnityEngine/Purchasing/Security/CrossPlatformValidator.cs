// Stand-in for the Unity engine (UnityEngine.Purchasing.Security, Unity IAP): checks a store receipt against the store keys. Written from the callers in src/, not from Unity.
// Without a store key or certificate no signature can be proven, so no receipt validates: Validate
// always throws IAPSecurityException (the purchase check stays in force).

namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        readonly byte[] m_GooglePublicKey;
        readonly byte[] m_AppleRootCert;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            m_GooglePublicKey = googlePublicKey ?? new byte[0];
            m_AppleRootCert = appleRootCert ?? new byte[0];
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (string.IsNullOrEmpty(unityIAPReceipt))
                throw new IAPSecurityException("Empty receipt");
            if (unityIAPReceipt.Contains("\"Store\":\"" + StandInBilling.ReceiptStore + "\""))
                throw new IAPSecurityException("The receipt is not signed by a store");
            if (m_GooglePublicKey.Length == 0 && m_AppleRootCert.Length == 0)
                throw new IAPSecurityException("No store key to check the receipt against");
            throw new IAPSecurityException("The receipt's signature does not match the store key");
        }
    }
}
