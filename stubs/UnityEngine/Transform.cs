// Stand-in for the Unity engine (UnityEngine): Transform, the parent/children tree with local and world
// position, rotation and scale (world = parent's world position + parent's rotation * (parent's scale * local)).
// Written from the callers in src/, not from Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition;
        Quaternion m_localRotation = new Quaternion { w = 1f };
        Vector3 m_localScale = new Vector3(1f, 1f, 1f);

        internal Transform() { }

        // ---- hierarchy ----
        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            for (Transform t = p; t != null; t = t.m_parent)
                if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a Transform can't be its own ancestor."); return; }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            List<KeyValuePair<GameObject, bool>> before = EngineStandIn.ActiveSnapshot(gameObject);
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
                m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            EngineStandIn.ApplyActiveChanges(before);
        }
        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public void DetachChildren() { foreach (Transform c in m_children.ToArray()) c.SetParent(null, true); }
        /// <summary>
        /// Enumerates a copy of the child list taken when enumeration starts, so reparenting or
        /// destroying children inside the loop neither skips nor repeats any of them; Unity's
        /// Transform enumerator reads the live child list by index instead.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        /// <summary>
        /// When this object's gameObject has m_placeholder set, each name on the path that has no
        /// match becomes a new child GameObject with the same flag, so the call never gives null;
        /// Unity's Find only searches and gives null for a missing path.
        /// </summary>
        public Transform Find(string path) { return FindPath(path, gameObject.m_placeholder); }
        public Transform FindChild(string path) { return Find(path); }
        internal Transform FindPath(string path, bool create)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.m_children) if (c.gameObject.name == part && !c.m_destroyed) { next = c; break; }
                if (next == null)
                {
                    if (!create) return null;
                    GameObject go = new GameObject(t.gameObject.m_isAsset, part);
                    go.m_placeholder = true;
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }

        // ---- local values ----
        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = Norm(value); } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 localEulerAngles { get { return ToEuler(m_localRotation); } set { m_localRotation = FromEuler(value); } }

        // ---- world values ----
        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : Mul(m_parent.rotation, m_localRotation); }
            set { m_localRotation = m_parent == null ? Norm(value) : Norm(Mul(Inv(m_parent.rotation), value)); }
        }
        public Vector3 eulerAngles { get { return ToEuler(rotation); } set { rotation = FromEuler(value); } }
        public Vector3 lossyScale
        {
            get
            {
                // Multiplies the local scales component by component up the chain and ignores
                // rotation, so under a non-uniformly scaled parent a rotated child gets the same
                // value as an unrotated one, unlike Unity, whose lossyScale there depends on the
                // rotation.
                if (m_parent == null) return m_localScale;
                Vector3 p = m_parent.lossyScale;
                return new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
            }
        }
        public Vector3 up
        {
            get { return Rotate(rotation, new Vector3(0f, 1f, 0f)); }
            set { rotation = FromTo(new Vector3(0f, 1f, 0f), value); }
        }
        public Vector3 forward { get { return Rotate(rotation, new Vector3(0f, 0f, 1f)); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 r = Rotate(rotation, new Vector3(p.x * s.x, p.y * s.y, p.z * s.z));
            Vector3 o = position;
            return new Vector3(o.x + r.x, o.y + r.y, o.z + r.z);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 o = position, s = lossyScale;
            Vector3 r = Rotate(Inv(rotation), new Vector3(p.x - o.x, p.y - o.y, p.z - o.z));
            return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
        }
        // Turns by the given angles about the object's own axes.
        public void Rotate(Vector3 eulers) { localRotation = Mul(m_localRotation, FromEuler(eulers)); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0f, 1f, 0f)); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 p = position;
            Vector3 f = Normalize(new Vector3(worldPosition.x - p.x, worldPosition.y - p.y, worldPosition.z - p.z));
            if (Dot(f, f) < 1e-12f) return;
            Vector3 r = Cross(worldUp, f);
            if (Dot(r, r) < 1e-12f) r = Cross(new Vector3(1f, 0f, 0f), f);
            r = Normalize(r);
            Vector3 u = Cross(f, r);
            rotation = FromBasis(r, u, f);
        }

        // ---- rotation math (kept here so the hierarchy does not lean on the value types' helpers) ----
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        static Vector3 Normalize(Vector3 v) { float m = (float)Math.Sqrt(Dot(v, v)); return m < 1e-6f ? new Vector3(0f, 0f, 0f) : new Vector3(v.x / m, v.y / m, v.z / m); }
        static Quaternion Q(float x, float y, float z, float w) { return new Quaternion { x = x, y = y, z = z, w = w }; }
        static Quaternion Norm(Quaternion q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < 1e-9f ? Q(0f, 0f, 0f, 1f) : Q(q.x / m, q.y / m, q.z / m, q.w / m);
        }
        static Quaternion Inv(Quaternion q) { return Q(-q.x, -q.y, -q.z, q.w); }
        static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return Q(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                     a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                     a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                     a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Cross(u, v); t = new Vector3(2f * t.x, 2f * t.y, 2f * t.z);
            Vector3 c = Cross(u, t);
            return new Vector3(v.x + q.w * t.x + c.x, v.y + q.w * t.y + c.y, v.z + q.w * t.z + c.z);
        }
        static Quaternion Axis(float deg, float ax, float ay, float az)
        {
            double h = deg * Math.PI / 360.0; float s = (float)Math.Sin(h);
            return Q(ax * s, ay * s, az * s, (float)Math.Cos(h));
        }
        // Euler angles in degrees, applied z first, then x, then y.
        static Quaternion FromEuler(Vector3 e) { return Mul(Mul(Axis(e.y, 0f, 1f, 0f), Axis(e.x, 1f, 0f, 0f)), Axis(e.z, 0f, 0f, 1f)); }
        static Vector3 ToEuler(Quaternion q)
        {
            float m12 = 2f * (q.y * q.z - q.w * q.x);
            float x, y, z;
            if (Math.Abs(m12) < 0.99999f)
            {
                x = (float)Math.Asin(-m12);
                y = (float)Math.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
                z = (float)Math.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
            }
            else
            {
                x = m12 < 0 ? (float)Math.PI / 2f : -(float)Math.PI / 2f;
                y = (float)Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z));
                z = 0f;
            }
            return new Vector3(Deg(x), Deg(y), Deg(z));
        }
        static float Deg(float rad) { float d = rad * 57.29578f % 360f; return d < 0f ? d + 360f : d; }
        static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            Vector3 a = Normalize(from), b = Normalize(to);
            float d = Dot(a, b);
            if (d < -0.999999f) return Q(1f, 0f, 0f, 0f);
            Vector3 c = Cross(a, b);
            return Norm(Q(c.x, c.y, c.z, 1f + d));
        }
        static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
        {
            float tr = r.x + u.y + f.z;
            if (tr > 0f) { float s = (float)Math.Sqrt(tr + 1f) * 2f; return Norm(Q((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s)); }
            if (r.x > u.y && r.x > f.z) { float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f; return Norm(Q(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s)); }
            if (u.y > f.z) { float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f; return Norm(Q((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s)); }
            float s2 = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return Norm(Q((f.x + r.z) / s2, (f.y + u.z) / s2, 0.25f * s2, (r.y - u.x) / s2));
        }
    }
}
