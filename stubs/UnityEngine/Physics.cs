// Stand-in for the Unity engine (UnityEngine), not the engine and no real physics engine: gravity,
// rigidbodies, axis-aligned sphere and box colliders with push-out contacts, first-touch
// OnCollisionEnter / OnTriggerEnter, and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    /// <summary>
    /// Collision carries only gameObject in this stub, while Unity's also gives the contacts, the
    /// collider, the relative velocity and more.
    /// </summary>
    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true;
        [NonSerialized] public Vector3 velocity;
        /// <summary>
        /// angularVelocity is stored but never applied by Step in this stub, unlike Unity, which
        /// turns the body by it.
        /// </summary>
        [NonSerialized] public Vector3 angularVelocity;
        [NonSerialized] internal Vector3 force;

        public void AddForce(Vector3 f) { force += f; }
        public void AddForce(float x, float y, float z) { force += new Vector3(x, y, z); }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;

        /// <summary>The world box that holds the collider, axis aligned.</summary>
        public abstract Bounds bounds { get; }
        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    Vector3 world = transform.TransformPoint(center + Vector3.Scale(corner, size));
                    min = Vector3.Min(min, world);
                    max = Vector3.Max(max, world);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * WorldRadius)); }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float Skin = 0.01f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); }

        /// <summary>Integrates each rigidbody, pushes its sphere out of solid boxes, and sends the
        /// enter messages of the pairs that touch for the first time.</summary>
        internal static void Step(float dt)
        {
            var now = new HashSet<(Collider, Collider)>();
            var enters = new List<(Collider, Collider)>();
            // Only a SphereCollider on a rigidbody is tested for contact, against each live
            // collider, so rigidbodies with other shapes pass through everything in this stub,
            // unlike Unity, which collides all shapes.
            List<Collider> all = Host.colliders.FindAll(c => c.Live);
            foreach (Rigidbody rb in Host.rigidbodies.ToArray())
            {
                if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity += rb.force / rb.mass * dt;
                rb.force = Vector3.zero;
                rb.transform.position += rb.velocity * dt;
                var sphere = rb.GetComponent<SphereCollider>();
                if (sphere == null || !sphere.Live) continue;
                foreach (Collider other in all)
                {
                    if (other.gameObject == rb.gameObject) continue;
                    if (!Touch(rb, sphere, other)) continue;
                    var pair = (sphere, other);
                    now.Add(pair);
                    if (!touching.Contains(pair)) enters.Add(pair);
                }
            }
            touching = now;
            // Only enter messages are sent; this stub has no OnCollisionStay, OnCollisionExit,
            // OnTriggerStay or OnTriggerExit, all of which Unity sends.
            foreach (var (sphere, other) in enters)
            {
                if (sphere.destroyed || other.destroyed) continue;
                if (sphere.isTrigger || other.isTrigger)
                {
                    Send(sphere.gameObject, "OnTriggerEnter", other);
                    Send(other.gameObject, "OnTriggerEnter", sphere);
                }
                else
                {
                    Send(sphere.gameObject, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
                    Send(other.gameObject, "OnCollisionEnter", new Collision { gameObject = sphere.gameObject });
                }
            }
        }

        static bool Touch(Rigidbody rb, SphereCollider sphere, Collider other)
        {
            Vector3 c = sphere.bounds.center;
            float r = sphere.WorldRadius;
            // Two spheres are reported as touching but are never pushed apart in this stub,
            // whereas Unity separates them.
            if (other is SphereCollider ball) return Vector3.Distance(c, ball.bounds.center) <= r + ball.WorldRadius + Skin;
            Bounds box = other.bounds;
            Vector3 min = box.min, max = box.max;
            var closest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
            float dist = Vector3.Distance(c, closest);
            if (dist > r + Skin) return false;
            if (other.isTrigger || sphere.isTrigger || dist >= r) return true;
            Vector3 normal;
            float push;
            if (dist > 1e-6f)
            {
                normal = (c - closest) / dist;
                push = r - dist;
            }
            else
            {
                // The centre is inside the box: out through the nearest face.
                float[] gaps = { c.x - min.x, max.x - c.x, c.y - min.y, max.y - c.y, c.z - min.z, max.z - c.z };
                int face = Array.IndexOf(gaps, gaps.Min());
                Vector3[] normals = { -Vector3.right, Vector3.right, -Vector3.up, Vector3.up, -Vector3.forward, Vector3.forward };
                normal = normals[face];
                push = gaps[face] + r;
            }
            rb.transform.position += normal * push;
            float into = Vector3.Dot(rb.velocity, normal);
            // Only the velocity into the box is removed, with no friction or bounce, unlike
            // Unity's default physics material, which applies friction.
            if (into < 0) rb.velocity -= normal * into;
            return true;
        }

        static void Send(GameObject target, string message, object argument)
        {
            foreach (Component c in target.components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Host.Call(mb, message, argument);
        }

        /// <summary>The nearest collider the ray enters within maxDistance, triggers included; one
        /// that holds the origin is not entered.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider col in Host.colliders)
            {
                if (!col.Live) continue;
                if (Enter(col, origin, dir, out float t, out Vector3 normal) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, collider = col };
                }
            }
            return found;
        }

        static bool Enter(Collider col, Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = 0;
            normal = Vector3.zero;
            Bounds b = col.bounds;
            if (col is SphereCollider s)
            {
                float r = s.WorldRadius;
                Vector3 oc = o - b.center;
                float c = Vector3.Dot(oc, oc) - r * r;
                if (c <= 0) return false;
                float half = Vector3.Dot(oc, d), disc = half * half - c;
                if (half > 0 || disc < 0) return false;
                t = -half - (float)Math.Sqrt(disc);
                normal = (o + d * t - b.center).normalized;
                return true;
            }
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
            float near = float.MinValue, far = float.MaxValue;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(da[i]) < 1e-9f)
                {
                    if (oa[i] < mins[i] || oa[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - oa[i]) / da[i], t2 = (maxs[i] - oa[i]) / da[i];
                if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
            }
            if (axis < 0 || near > far || near < 0) return false;
            t = near;
            float[] n = new float[3];
            n[axis] = da[axis] > 0 ? -1 : 1;
            normal = new Vector3(n[0], n[1], n[2]);
            return true;
        }
    }
}
