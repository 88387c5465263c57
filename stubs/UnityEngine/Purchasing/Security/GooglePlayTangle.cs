// Stand-in for the Unity engine (UnityEngine.Purchasing.Security, Unity IAP): the Google Play public key the project would embed. Written from the callers in src/, not from Unity.
// There is no store key here, so the key is empty.

namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
