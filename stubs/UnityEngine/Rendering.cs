// Stand-in for the Unity engine's scene drawing parts (Camera, Renderer, MeshRenderer,
// SkinnedMeshRenderer, MeshFilter, ParticleSystem, Collider, BoxCollider): they keep their values and
// draw nothing. Camera turns points between world and screen with plain projection math.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float depth;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        /// <summary>
        /// The camera the scene draws with (this engine has no tags): the enabled camera on an active
        /// scene object (not an asset) with the lowest depth; null when there is none.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera best = null;
                foreach (var g in Engine.Objects)
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (var c in g.GetComponents<Camera>())
                        if (c.enabled && (best == null || c.depth < best.depth)) best = c;
                }
                return best;
            }
        }

        float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // Half extents of the view at distance z (in camera space).
        Vector2 HalfExtents(float z)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * Aspect, h);
        }

        Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector2 half = HalfExtents(p.z);
            var local = new Vector3((p.x * 2f - 1f) * half.x, (p.y * 2f - 1f) * half.y, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            float x = half.x != 0f ? local.x / half.x : 0f;
            float y = half.y != 0f ? local.y / half.y : 0f;
            return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 from = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            Vector3 to = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1f));
            return new Ray(from, (to - from).normalized);
        }
    }

    public class Renderer : Component
    {
        Material mMaterial;
        int mOwnedBy; // instance id of the renderer whose own copy mMaterial is (0: shared)

        public bool enabled = true;
        public Material sharedMaterial { get { return mMaterial; } set { mMaterial = value; mOwnedBy = 0; } }

        /// <summary>This renderer's own copy of its material, made on first use (a blank one if it had none).</summary>
        public Material material
        {
            get
            {
                if (mOwnedBy != GetInstanceID())
                {
                    mMaterial = mMaterial ? new Material(mMaterial) : new Material((Shader)null);
                    mOwnedBy = GetInstanceID();
                }
                return mMaterial;
            }
            set { mMaterial = value; mOwnedBy = GetInstanceID(); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class MeshFilter : Component { }

    public sealed class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        bool mPlaying;

        public void Play() { mPlaying = true; }
        public void Stop() { mPlaying = false; }
        public void Clear() { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }
}
