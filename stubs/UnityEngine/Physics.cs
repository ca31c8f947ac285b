// A stand-in for the Unity engine: plain physics. Colliders are axis-aligned boxes; the only contact kept pushes
// moving bodies apart and out of walls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                // The box's eight corners through the transform give its world extent.
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
                    min = Vector3.Min(min, p); max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    /// <summary>
    /// Uses the box fields it inherits, a unit cube by default, rather than any mesh, unlike
    /// Unity's MeshCollider, which takes its shape from its mesh.
    /// </summary>
    public class MeshCollider : BoxCollider { }

    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true;
        public float mass = 1, drag, angularDrag = 0.05f;
        public RigidbodyConstraints constraints;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>Kept as a plain value: the push goes into the velocity.</summary>
        public void AddForceAtPosition(Vector3 f, Vector3 p) { velocity += f / mass * Time.deltaTime; }
    }

    public struct JointSpring { public float spring, damper, targetPosition; }
    public struct JointLimits { public float min, max, bounciness; }

    public class HingeJoint : Component
    {
        public JointSpring spring;
        public JointLimits limits;
        public bool useLimits;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) { return origin + direction * d; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collision
    {
        public Collider collider;
        public Collider self;
        internal Collision(Collider other, Collider self) { collider = other; this.self = self; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector3 relativeVelocity
        {
            get
            {
                Rigidbody a = self.attachedRigidbody, b = collider.attachedRigidbody;
                return (a == null ? Vector3.zero : a.velocity) - (b == null ? Vector3.zero : b.velocity);
            }
        }
        public string tag { get { return collider.tag; } }
        public T GetComponent<T>() { return collider.GetComponent<T>(); }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<long> ignored = new HashSet<long>();

        static long Key(Collider a, Collider b)
        {
            return ((long)Math.Min(a.GetInstanceID(), b.GetInstanceID()) << 32) | (uint)Math.Max(a.GetInstanceID(), b.GetInstanceID());
        }
        public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (a == null || b == null) return;
            if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b));
        }
        internal static bool Ignored(Collider a, Collider b) { return ignored.Contains(Key(a, b)); }

        internal static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;
        }

        /// <summary>Velocity moves each body; gravity pulls the ones that are not kinematic.</summary>
        internal static void Step(float dt)
        {
            // Drag, angular velocity and rotation constraints play no part in this step, unlike
            // Unity, which damps velocity by drag and turns bodies by their angular velocity.
            foreach (Rigidbody r in Engine.Components<Rigidbody>())
            {
                if (r.isKinematic) continue;
                if (r.useGravity) r.velocity += gravity * dt;
                Vector3 v = r.velocity;
                if ((r.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((r.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((r.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                r.transform.position += v * dt;
            }
        }

        /// <summary>
        /// The one contact kept: overlapping moving bodies (non-kinematic) are pushed apart sideways along their
        /// smaller overlap, half each, and a moving body is pushed out of a wall: a static collider tagged "Map", a
        /// door with no body (the sliding door) or a locked door (kinematic, constraints set; an unlocked one swings).
        /// </summary>
        internal static void Separate()
        {
            List<Collider> moving = new List<Collider>(), walls = new List<Collider>();
            foreach (Collider c in Engine.Components<Collider>())
            {
                Rigidbody r = c.attachedRigidbody;
                if (!c.enabled) continue;
                if (r != null && !r.isKinematic) moving.Add(c);
                else if (c.tag == "door" ? r == null || r.constraints != RigidbodyConstraints.None : r == null && c.tag == "Map") walls.Add(c);
            }
            List<Bounds> wallBounds = walls.ConvertAll(w => w.bounds);
            for (int i = 0; i < moving.Count; i++)
            {
                Collider a = moving[i];
                for (int j = i + 1; j < moving.Count; j++)
                {
                    Collider b = moving[j];
                    if (a.gameObject == b.gameObject || Ignored(a, b)) continue;
                    Vector3 push = Push(a.bounds, b.bounds) * 0.5f;
                    a.transform.position += push;
                    b.transform.position -= push;
                }
                Bounds ba = a.bounds;
                for (int j = 0; j < walls.Count; j++)
                {
                    Vector3 push = Push(ba, wallBounds[j]);
                    if (push == Vector3.zero || Ignored(a, walls[j])) continue;
                    a.transform.position += push;
                    ba = a.bounds;
                }
            }
        }

        /// <summary>
        /// How far a must move sideways, along the smaller overlap, to leave b; zero where they do not overlap, or
        /// overlap less in height than sideways (a body on or sinking into a floor).
        /// </summary>
        static Vector3 Push(Bounds a, Bounds b)
        {
            if (!Overlap(a, b)) return Vector3.zero;
            float dx = Math.Min(a.max.x - b.min.x, b.max.x - a.min.x), dz = Math.Min(a.max.z - b.min.z, b.max.z - a.min.z);
            if (Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y) < Math.Min(dx, dz)) return Vector3.zero;
            return dx < dz ? new Vector3(a.center.x < b.center.x ? -dx : dx, 0, 0) : new Vector3(0, 0, a.center.z < b.center.z ? -dz : dz);
        }

        // Slab test of a ray against a box; a ray whose origin lies inside the box does not hit it.
        static bool Hit(Ray ray, Bounds b, float radius, out float dist, out Vector3 normal)
        {
            dist = 0; normal = Vector3.zero;
            Vector3 min = b.min - Vector3.one * radius, max = b.max + Vector3.one * radius;
            Vector3 o = ray.origin, d = ray.direction;
            if (o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z) return false;
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                Vector3 n = Vector3.zero; n[i] = -Math.Sign(d[i]);
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; normal = n; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }

        static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Engine.Components<Collider>())
            {
                // Every enabled collider counts whatever its layer; Unity's raycasts skip the
                // Ignore Raycast layer by default and take a layer mask.
                if (!c.enabled) continue;
                float d; Vector3 n;
                // Each collider is tested as its axis-aligned world bounds, so a rotated box is
                // hit where its bounding box lies, not at its faces as in Unity.
                if (Hit(ray, c.bounds, radius, out d, out n) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n });
            }
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(origin, direction, out hit, float.MaxValue); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            List<RaycastHit> hits = Cast(new Ray(origin, direction), 0, maxDistance);
            if (hits.Count == 0) return false;
            hit = hits[0];
            foreach (RaycastHit h in hits) if (h.distance < hit.distance) hit = h;
            return true;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray.origin, ray.direction, out hit, maxDistance); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return Cast(new Ray(origin, direction), 0, float.MaxValue).ToArray(); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return Cast(new Ray(origin, direction), 0, maxDistance).ToArray(); }
        public static RaycastHit[] RaycastAll(Ray ray) { return Cast(ray, 0, float.MaxValue).ToArray(); }
        /// <summary>
        /// The sphere is a box grown by the radius on every axis, and a collider whose grown box
        /// holds the origin is missed; Unity sweeps a true sphere and reports colliders it starts
        /// overlapping at distance zero.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance) { return Cast(ray, radius, maxDistance).ToArray(); }
    }
}
