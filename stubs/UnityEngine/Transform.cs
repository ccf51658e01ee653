// Stand-in for the Unity engine's Transform: the hierarchy (parent, children, paths with '/') and the
// local/world position, rotation and scale (world = parent's TRS applied to the local values).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform up;
        Vector3 lp = new Vector3(0f, 0f, 0f), ls = new Vector3(1f, 1f, 1f);
        Quaternion lr = new Quaternion(0f, 0f, 0f, 1f);

        internal Transform() { }

        /// <summary>Setting the parent keeps the world position, rotation and scale (as the engine does).</summary>
        public Transform parent
        {
            get => up;
            set
            {
                if (ReferenceEquals(value, up) || (value != null && value.IsChildOf(this))) return;
                Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
                if (up != null) up.children.Remove(this);
                up = value;
                if (up != null) up.children.Add(this);
                position = wp; rotation = wr;
                Vector3 psc = up != null ? up.lossyScale : new Vector3(1f, 1f, 1f);
                ls = new Vector3(Div(wsc.x, psc.x), Div(wsc.y, psc.y), Div(wsc.z, psc.z));
                Engine.Refresh(gameObject);
            }
        }
        internal Transform Root => up == null ? this : up.Root;

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.up) if (ReferenceEquals(t, p)) return true;
            return false;
        }

        /// <summary>A descendant by a relative path with '/'; inactive children are found too.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        /// <summary>
        /// Internal here, while the engine's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale => up == null ? ls : Mul(up.lossyScale, ls);
        public Vector3 position
        {
            // The engine applies the parent's full matrix, so a parent rotated under a
            // non-uniformly scaled ancestor gives it a sheared result; here the ancestors' scales
            // are only multiplied per axis before the parent's rotation, so positions differ in
            // that case.
            get => up == null ? lp : Add(up.position, Rot(up.rotation, Mul(up.lossyScale, lp)));
            set
            {
                if (up == null) { lp = value; return; }
                Vector3 d = Rot(Inv(up.rotation), Sub(value, up.position)), s = up.lossyScale;
                lp = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        public Quaternion rotation
        {
            get => up == null ? lr : QMul(up.rotation, lr);
            set => lr = up == null ? value : QMul(Inv(up.rotation), value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>Rotates by the given Euler angles around the local axes.</summary>
        public void Rotate(Vector3 eulers) => lr = QMul(lr, Quaternion.Euler(eulers));

        /// <summary>Turns the forward axis toward a world point, keeping the given up direction.</summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 f = Norm(Sub(worldPosition, position));
            if (Dot(f, f) == 0f) return;
            Vector3 r = Norm(Cross(worldUp, f));
            if (Dot(r, r) == 0f) r = new Vector3(1f, 0f, 0f);
            Vector3 u = Cross(f, r);
            // rotation matrix with columns r, u, f -> quaternion
            float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
            float tr = m00 + m11 + m22, x, y, z, w;
            if (tr > 0f) { float s = (float)System.Math.Sqrt(tr + 1f) * 2f; w = 0.25f * s; x = (m21 - m12) / s; y = (m02 - m20) / s; z = (m10 - m01) / s; }
            else if (m00 > m11 && m00 > m22) { float s = (float)System.Math.Sqrt(1f + m00 - m11 - m22) * 2f; w = (m21 - m12) / s; x = 0.25f * s; y = (m01 + m10) / s; z = (m02 + m20) / s; }
            else if (m11 > m22) { float s = (float)System.Math.Sqrt(1f + m11 - m00 - m22) * 2f; w = (m02 - m20) / s; x = (m01 + m10) / s; y = 0.25f * s; z = (m12 + m21) / s; }
            else { float s = (float)System.Math.Sqrt(1f + m22 - m00 - m11) * 2f; w = (m10 - m01) / s; x = (m02 + m20) / s; y = (m12 + m21) / s; z = 0.25f * s; }
            rotation = new Quaternion(x, y, z, w);
        }

        internal void CopyLocal(Transform from) { lp = from.lp; lr = from.lr; ls = from.ls; }
        internal void Link(Transform p) { if (up != null) up.children.Remove(this); up = p; if (p != null) p.children.Add(this); }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        static Vector3 Sub(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        static Vector3 Norm(Vector3 a) { float m = (float)System.Math.Sqrt(Dot(a, a)); return m < 1e-6f ? new Vector3(0f, 0f, 0f) : new Vector3(a.x / m, a.y / m, a.z / m); }
        static Quaternion Inv(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        static Quaternion QMul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        static Vector3 Rot(Quaternion q, Vector3 v)
        {
            var p = QMul(QMul(q, new Quaternion(v.x, v.y, v.z, 0f)), Inv(q));
            return new Vector3(p.x, p.y, p.z);
        }
    }
}
