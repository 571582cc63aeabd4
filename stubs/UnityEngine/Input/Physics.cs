// Stands in for UnityEngine.Physics, RaycastHit, Collider, BoxCollider, SphereCollider and MeshCollider
// (Unity 5 engine API). No simulation: Physics.Raycast answers from the enabled colliders on
// active objects, with their shapes placed by their transforms, nearest hit first, honouring layer masks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        /// <summary>
        /// Here transform is always the collider's own, while Unity gives the transform of the
        /// Rigidbody attached to the collider when there is one.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        /// <summary>The nearest hit within maxDistance on a collider whose object's layer is in layerMask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit h in Hits(ray, maxDistance, layerMask))
            {
                if (!found || h.distance < hitInfo.distance)
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            if (ray.direction == Vector3.zero) yield break;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float distance;
                Vector3 normal;
                if (!c.Intersect(ray, out distance, out normal) || distance > maxDistance) continue;
                RaycastHit hit = new RaycastHit();
                hit.m_Collider = c;
                hit.distance = distance;
                hit.point = ray.GetPoint(distance);
                hit.normal = normal;
                yield return hit;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The world-space axis-aligned box around the collider.</summary>
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        // Where the ray (unit direction) first meets the shape, at distance >= 0, with the surface normal there.
        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        // World bounds of a local box, through the transform.
        internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                b.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return b;
        }

        // Ray against a box in the collider's local space (so rotation and scale apply). The local ray keeps the
        // world parameter: local point = o + t * d is world point = ray.origin + t * ray.direction.
        internal bool IntersectLocalBox(Ray ray, Vector3 center, Vector3 size, out float distance, out Vector3 normal)
        {
            Matrix4x4 inv = transform.localToWorldMatrix.inverse;
            Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
            Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
            float tmin = 0f, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1E-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            // A ray that starts inside the box counts as a hit at distance 0 with the normal set
            // to -ray.direction. Unity's raycasts do not detect a collider whose inside holds the
            // ray's origin.
            distance = tmin;
            if (axis < 0)
            {
                // The ray starts inside the box.
                normal = -ray.direction;
                return true;
            }
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            normal = LocalNormalToWorld(inv, n);
            return true;
        }

        internal static Vector3 LocalNormalToWorld(Matrix4x4 worldToLocal, Vector3 n)
        {
            // Normals map with the inverse transpose.
            return worldToLocal.transpose.MultiplyVector(n).normalized;
        }

        internal static Vector3 LossyScale(Matrix4x4 m)
        {
            return new Vector3(((Vector3)m.GetColumn(0)).magnitude, ((Vector3)m.GetColumn(1)).magnitude, ((Vector3)m.GetColumn(2)).magnitude);
        }

        internal static bool IntersectSphere(Ray ray, Vector3 c, float r, out float distance, out Vector3 normal)
        {
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float cc = oc.sqrMagnitude - r * r;
            distance = 0f;
            normal = Vector3.zero;
            if (cc > 0f && b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            // A ray that starts inside the sphere also counts as a hit at distance 0, where Unity
            // reports no hit.
            if (t < 0f) t = 0f;
            distance = t;
            Vector3 p = ray.GetPoint(t) - c;
            normal = p.sqrMagnitude > 0f ? p.normalized : -ray.direction;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds() { return LocalBoxToWorld(center, size); }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            return IntersectLocalBox(ray, center, size, out distance, out normal);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        // The sphere scales with the largest axis of the transform's scale.
        float WorldRadius(Matrix4x4 m)
        {
            Vector3 s = LossyScale(m);
            return Math.Abs(radius) * Math.Max(s.x, Math.Max(s.y, s.z));
        }

        internal override Bounds WorldBounds()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            float r = WorldRadius(m);
            return new Bounds(m.MultiplyPoint3x4(center), new Vector3(r, r, r) * 2f);
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            return IntersectSphere(ray, m.MultiplyPoint3x4(center), WorldRadius(m), out distance, out normal);
        }
    }

    /// <summary>A collider of a mesh's triangles (its sharedMesh, else the object's MeshFilter mesh); with no
    /// triangles it falls back to the object's renderer bounds as a box.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// convex is kept but ignored, so the ray is always tested against the mesh's triangles.
        /// Unity tests a convex collider against the mesh's convex hull.
        /// </summary>
        public bool convex { get; set; }

        Mesh ColliderMesh
        {
            get
            {
                if (sharedMesh != null) return sharedMesh;
                MeshFilter f = GetComponent<MeshFilter>();
                return f != null ? f.sharedMesh : null;
            }
        }

        internal override Bounds WorldBounds()
        {
            Mesh mesh = ColliderMesh;
            Vector3[] v = mesh != null ? mesh.vertices : null;
            if (v != null && v.Length > 0)
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Bounds b = new Bounds(m.MultiplyPoint3x4(v[0]), Vector3.zero);
                for (int i = 1; i < v.Length; i++) b.Encapsulate(m.MultiplyPoint3x4(v[i]));
                return b;
            }
            Renderer r = GetComponent<Renderer>();
            return r != null ? r.bounds : base.WorldBounds();
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Mesh mesh = ColliderMesh;
            Vector3[] v = mesh != null ? mesh.vertices : null;
            int[] tri = mesh != null ? mesh.triangles : null;
            // With no mesh or no triangles, this stub hits the renderer's world bounds as a box,
            // while Unity's mesh collider without a mesh hits nothing.
            if (v == null || tri == null || tri.Length < 3)
            {
                Renderer r = GetComponent<Renderer>();
                if (r == null) return false;
                Bounds b = r.bounds;
                if (!b.IntersectRay(ray, out distance)) return false;
                normal = BoxNormal(b, ray.GetPoint(distance), ray.direction);
                return true;
            }
            // Triangles in local space; the local ray keeps the world parameter t.
            Matrix4x4 inv = transform.localToWorldMatrix.inverse;
            Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
            float best = float.PositiveInfinity;
            Vector3 bestNormal = Vector3.zero;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 p0 = v[tri[i]], p1 = v[tri[i + 1]], p2 = v[tri[i + 2]];
                Vector3 e1 = p1 - p0, e2 = p2 - p0;
                Vector3 pv = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, pv);
                // Front faces only, as in Unity: the ray must come against the face normal (det > 0).
                if (det < 1E-12f) continue;
                float invDet = 1f / det;
                Vector3 tv = o - p0;
                float u = Vector3.Dot(tv, pv) * invDet;
                if (u < 0f || u > 1f) continue;
                Vector3 qv = Vector3.Cross(tv, e1);
                float w = Vector3.Dot(d, qv) * invDet;
                if (w < 0f || u + w > 1f) continue;
                float t = Vector3.Dot(e2, qv) * invDet;
                if (t < 0f || t >= best) continue;
                best = t;
                // Unity's winding is clockwise seen from the front, so the front normal is e1 x e2.
                bestNormal = Vector3.Cross(e1, e2);
            }
            if (float.IsPositiveInfinity(best)) return false;
            distance = best;
            normal = LocalNormalToWorld(inv, bestNormal);
            return true;
        }

        static Vector3 BoxNormal(Bounds b, Vector3 p, Vector3 dir)
        {
            Vector3 lo = b.min, hi = b.max;
            int axis = 0;
            float bestGap = float.PositiveInfinity, sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float gLo = Math.Abs(p[i] - lo[i]), gHi = Math.Abs(p[i] - hi[i]);
                if (gLo < bestGap) { bestGap = gLo; axis = i; sign = -1f; }
                if (gHi < bestGap) { bestGap = gHi; axis = i; sign = 1f; }
            }
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            return n;
        }
    }
}
