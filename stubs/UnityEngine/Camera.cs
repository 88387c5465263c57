// Stand-in for the Unity engine (UnityEngine): a camera keeps its settings and maps between world, viewport and screen; nothing is drawn.
// Written from the callers in src/, not from Unity. The camera looks along its transform's forward (+z)
// with y up; scale is ignored. Viewport (0,0)-(1,1) is the camera's rect on the screen.

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The part of the screen (or target texture) in pixels.
        public Rect pixelRect
        {
            get
            {
                float sw = targetTexture != null ? targetTexture.width : Screen.width;
                float sh = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                return new Rect(r.x * sw, r.y * sh, r.width * sw, r.height * sh);
            }
        }
        public float aspect
        {
            get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
        }

        // The enabled camera tagged "MainCamera" in the scene (the lowest depth first).
        public static Camera main
        {
            get
            {
                Camera best = null;
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera") && (best == null || c.depth < best.depth)) best = c;
                }
                return best;
            }
        }

        // Half the view's height and width at one unit in front of the camera (perspective),
        // or the half sizes of the box (orthographic).
        void HalfExtents(out float halfW, out float halfH)
        {
            halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            halfW = halfH * aspect;
        }

        Vector3 ToLocal(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        Vector3 ToWorld(Vector3 local)
        {
            return transform.position + transform.rotation * local;
        }

        // x, y in 0..1 over the camera's rect; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = ToLocal(position);
            float hw, hh; HalfExtents(out hw, out hh);
            float d = orthographic ? 1f : l.z;
            if (d == 0f) d = 1e-6f;
            return new Vector3(0.5f + l.x / (d * hw) * 0.5f, 0.5f + l.y / (d * hh) * 0.5f, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw, hh; HalfExtents(out hw, out hh);
            float d = orthographic ? 1f : position.z;
            Vector3 l = new Vector3((position.x - 0.5f) * 2f * hw * d, (position.y - 0.5f) * 2f * hh * d, position.z);
            return ToWorld(l);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(o, transform.rotation * Vector3.forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            Vector3 dir = far - transform.position;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
