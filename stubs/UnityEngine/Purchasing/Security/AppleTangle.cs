// Stand-in for the Unity engine (UnityEngine.Purchasing.Security, Unity IAP): the Apple root certificate the project would embed. Written from the callers in src/, not from Unity.
// There is no store certificate here, so it is empty.

namespace UnityEngine.Purchasing.Security
{
    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
