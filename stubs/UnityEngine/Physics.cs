// Stand-in for Unity's physics (Physics, Ray, RaycastHit, colliders, Rigidbody): colliders are bounding spheres.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Approximates Unity's physics. Physics.Step moves each Rigidbody by its velocity, then tests
    /// the enabled colliders' spheres in pairs to send trigger messages, and Raycast intersects
    /// rays with the same spheres. ForceMode has only Force, unlike Unity, which also has Impulse,
    /// VelocityChange and Acceleration.
    /// </summary>
    public enum ForceMode { Force = 0 }

    public struct Ray
    {
        public Vector3 origin;
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    // Every collider is the sphere round TransformPoint(center) with its local radius times the
    // largest abs lossyScale component.
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual float LocalRadius => 0.5f;

        internal void Sphere(out Vector3 c, out float r)
        {
            c = transform.TransformPoint(LocalCenter);
            Vector3 s = transform.lossyScale;
            r = LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override float LocalRadius => 0.5f * Mathf.Max(Mathf.Abs(size.x), Mathf.Max(Mathf.Abs(size.y), Mathf.Abs(size.z)));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter => center;
        internal override float LocalRadius => radius;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        internal override Vector3 LocalCenter => center;
        internal override float LocalRadius => Mathf.Max(radius, height * 0.5f);
    }

    // The game only looks it up and destroys it.
    public class CharacterController : Collider { }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true, isKinematic;
        Vector3 v, accel; // from AddForce, applied over the next step
        bool sleeping;

        public Vector3 velocity { get => v; set { v = value; sleeping = false; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            sleeping = false;
            accel += force / mass;
        }

        public void Sleep() { v = accel = Vector3.zero; sleeping = true; }

        internal void Step(float dt)
        {
            if (isKinematic || sleeping) { accel = Vector3.zero; return; }
            if (useGravity) v += Physics.gravity * dt;
            v += accel * dt;
            accel = Vector3.zero;
            // The body moves straight to its new position and passes through every collider,
            // unlike Unity, where a non-kinematic Rigidbody is stopped by other colliders.
            transform.position += v * dt;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Nearest hit among enabled colliders of active objects on the mask's layers; like Unity,
        // a ray that starts inside a collider does not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (var col in Object.SceneComponents<Collider>())
            {
                if (!col.enabled || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
                col.Sphere(out Vector3 c, out float r);
                Vector3 m = ray.origin - c;
                float b = Vector3.Dot(m, ray.direction), q = m.sqrMagnitude - r * r;
                if (q <= 0 || b > 0) continue; // inside, or pointing away
                float disc = b * b - q;
                if (disc < 0) continue;
                float t = -b - Mathf.Sqrt(disc);
                if (!(t <= maxDistance) || t >= best) continue; // also drops NaN
                best = t;
                hitInfo = new RaycastHit { collider = col, point = ray.GetPoint(t), distance = t };
            }
            return hitInfo.collider != null;
        }

        // Called by the frame loop once a frame: moves bodies, then sends OnTriggerEnter(other) to
        // both objects of each pair (one a trigger, different objects) that began to overlap.
        internal static void Step(float dt)
        {
            foreach (var rb in Object.SceneComponents<Rigidbody>()) rb.Step(dt);
            var cols = Object.SceneComponents<Collider>().FindAll(c => c.enabled);
            var centres = new Vector3[cols.Count];
            var radii = new float[cols.Count];
            for (int i = 0; i < cols.Count; i++) cols[i].Sphere(out centres[i], out radii[i]);
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Pairs where neither collider is a trigger give no message here, unlike
                    // Unity, which sends OnCollisionEnter for them.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    float r = radii[i] + radii[j];
                    if ((centres[i] - centres[j]).sqrMagnitude > r * r) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a))) entered.Add((a, b));
                }
            // No OnTriggerStay or OnTriggerExit is sent when a pair stays overlapping or
            // separates, unlike Unity, which sends both.
            touching = now;
            foreach (var (a, b) in entered)
            {
                a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
