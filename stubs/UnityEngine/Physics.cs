// Stand-in for the Unity engine (not Unity): colliders, ray and line casts, trigger messages and
// rigidbodies. A Collider is a box (center and size, scaled by its transform); a MeshCollider
// casts against its mesh's triangles and reports the texture coordinate of the hit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        /// <summary>The nearest point where the ray enters the shape, if it does within maxDistance.</summary>
        internal virtual bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 scale = transform.lossyScale;
            Vector3 half = Vector3.Scale(size, scale) * 0.5f;
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 origin = inverse * (ray.origin - transform.TransformPoint(center));
            Vector3 direction = inverse * ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int nearAxis = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float h = Mathf.Abs(half[axis]);
                if (Mathf.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < -h || origin[axis] > h)
                        return false;
                    continue;
                }
                float t1 = (-h - origin[axis]) / direction[axis];
                float t2 = (h - origin[axis]) / direction[axis];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    nearAxis = axis;
                }
                far = Mathf.Min(far, t2);
            }
            // A ray that starts inside the box, or on its face (as a cast from a hit point does), misses it.
            if (near > far || near < 1e-4f || near > maxDistance)
                return false;
            Vector3 normal = Vector3.zero;
            normal[nearAxis] = direction[nearAxis] > 0f ? -1f : 1f;
            hit = new RaycastHit { point = ray.GetPoint(near), normal = transform.rotation * normal, distance = near, collider = this };
            return true;
        }

        /// <summary>The world-space box around the shape, as minimum and maximum corners.</summary>
        internal virtual void WorldBounds(out Vector3 min, out Vector3 max)
        {
            List<Vector3> corners = new List<Vector3>();
            for (int i = 0; i < 8; i++)
            {
                Vector3 c = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                corners.Add(transform.TransformPoint(center + Vector3.Scale(c, size)));
            }
            Enclose(corners, out min, out max);
        }

        internal static void Enclose(List<Vector3> points, out Vector3 min, out Vector3 max)
        {
            min = Vector3.one * float.PositiveInfinity;
            max = Vector3.one * float.NegativeInfinity;
            foreach (Vector3 p in points)
            {
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (sharedMesh == null)
                return false;
            bool found = false;
            int[] tris = sharedMesh.triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = transform.TransformPoint(sharedMesh.vertices[tris[i]]);
                Vector3 b = transform.TransformPoint(sharedMesh.vertices[tris[i + 1]]);
                Vector3 c = transform.TransformPoint(sharedMesh.vertices[tris[i + 2]]);
                Vector3 ab = b - a, ac = c - a;
                Vector3 p = Vector3.Cross(ray.direction, ac);
                float det = Vector3.Dot(ab, p);
                if (Mathf.Abs(det) < 1e-10f)
                    continue;
                Vector3 s = ray.origin - a;
                float u = Vector3.Dot(s, p) / det;
                Vector3 q = Vector3.Cross(s, ab);
                float v = Vector3.Dot(ray.direction, q) / det;
                float t = Vector3.Dot(ac, q) / det;
                if (u < 0f || v < 0f || u + v > 1f || t < 0f || t > maxDistance || (found && t >= hit.distance))
                    continue;
                Vector2 uv = Vector2.zero;
                if (sharedMesh.uv.Length == sharedMesh.vertices.Length)
                    uv = sharedMesh.uv[tris[i]] * (1f - u - v) + sharedMesh.uv[tris[i + 1]] * u + sharedMesh.uv[tris[i + 2]] * v;
                Vector3 normal = Vector3.Cross(ab, ac).normalized;
                // Here a triangle is hit from either side, with the normal turned toward the ray.
                // Unity's mesh raycasts skip back faces by default.
                if (Vector3.Dot(normal, ray.direction) > 0f)
                    normal = -normal;
                hit = new RaycastHit { point = ray.GetPoint(t), normal = normal, distance = t, collider = this, textureCoord = uv };
                found = true;
            }
            return found;
        }

        internal override void WorldBounds(out Vector3 min, out Vector3 max)
        {
            List<Vector3> points = new List<Vector3>();
            if (sharedMesh != null)
            {
                foreach (Vector3 v in sharedMesh.vertices)
                    points.Add(transform.TransformPoint(v));
            }
            if (points.Count == 0)
                points.Add(transform.position);
            Enclose(points, out min, out max);
        }
    }

    /// <summary>
    /// Both settings are only stored here. Nothing in this stub moves a body or applies gravity,
    /// unlike Unity.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Vector2 textureCoord;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2,
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        private static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        /// <summary>The nearest hit on an active collider in the mask; triggers only unless ignored.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                    continue;
                RaycastHit hit;
                if (c.Cast(ray, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            Vector3 line = end - start;
            return Raycast(new Ray(start, line), out hitInfo, line.magnitude, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        /// <summary>Sends OnTriggerEnter and OnTriggerExit as a trigger and another collider start and stop overlapping.</summary>
        internal static void CheckTriggers()
        {
            touching.RemoveWhere(pair => pair.Item1.destroyed || pair.Item2.destroyed);
            Collider[] all = Object.FindObjectsOfType<Collider>();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    // No Rigidbody is needed here for trigger messages. In Unity, one of the two
                    // objects must have a Rigidbody for OnTriggerEnter and OnTriggerExit to be
                    // sent.
                    if (!(a.isTrigger || b.isTrigger) || !a.Live || !b.Live || a.gameObject == b.gameObject)
                        continue;
                    Vector3 minA, maxA, minB, maxB;
                    a.WorldBounds(out minA, out maxA);
                    b.WorldBounds(out minB, out maxB);
                    // This test compares world-space axis-aligned boxes. Rotated shapes can
                    // therefore count as touching here when Unity's exact overlap test would not.
                    if (maxA.x < minB.x || maxB.x < minA.x || maxA.y < minB.y || maxB.y < minA.y || maxA.z < minB.z || maxB.z < minA.z)
                        continue;
                    Tuple<Collider, Collider> pair = a.GetInstanceID() < b.GetInstanceID() ? Tuple.Create(a, b) : Tuple.Create(b, a);
                    now.Add(pair);
                    if (!touching.Contains(pair))
                        Notify(pair, "OnTriggerEnter");
                }
            }
            foreach (Tuple<Collider, Collider> pair in touching)
            {
                if (!now.Contains(pair))
                    Notify(pair, "OnTriggerExit");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        internal static void Reset() { touching.Clear(); }

        private static void Notify(Tuple<Collider, Collider> pair, string message)
        {
            SendTo(pair.Item1, pair.Item2, message);
            SendTo(pair.Item2, pair.Item1, message);
        }

        private static void SendTo(Collider self, Collider other, string message)
        {
            if (!self.Live || !other.Live)
                return;
            Scene.Send(self.gameObject, message, other);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                Scene.Send(body.gameObject, message, other);
        }
    }
}
