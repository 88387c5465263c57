// Stand-in for the Unity engine (UnityEngine): 3D physics queries, written from the callers in src/, not from Unity.
// There is no physics scene: no collider is ever struck, so a ray cast answers no hit.

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
