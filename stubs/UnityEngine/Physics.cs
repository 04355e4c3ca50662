// Stand-in for Unity's physics: colliders as world-space boxes, trigger and collision messages
// from overlaps each fixed step, ray, line and sphere casts, and Rigidbody motion without
// collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public Vector3 size => extents * 2f;
        public bool Contains(Vector3 p) =>
            p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        public bool Intersects(Bounds o) =>
            min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        public void Expand(float amount) => extents += Vector3.one * (amount * 0.5f);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 Size => Vector3.one;
        public Vector3 center;
        /// <summary>
        /// The box stays aligned to the world axes and does not turn with the transform, and only
        /// the object's own scale applies; Unity's bounds enclose the rotated collider.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position + transform.rotation * center, Vector3.Scale(Size, transform.localScale));
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
    }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; internal override Vector3 Size => size; }
    public class SphereCollider : Collider { public float radius = 0.5f; internal override Vector3 Size => Vector3.one * radius * 2; }
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        internal override Vector3 Size => new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2);
    }
    /// <summary>
    /// A mesh collider is only a box of its size field in this stub, one unit unless set; Unity
    /// uses the shape of its mesh.
    /// </summary>
    public class MeshCollider : BoxCollider { }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Vector3 relativeVelocity;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic, freezeRotation;
        Vector3 force, torque;

        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode mode) => Add(f, mode, ref force, ref velocity);
        public void AddRelativeForce(Vector3 f) => AddForce(transform.rotation * f, ForceMode.Force);
        public void AddRelativeForce(Vector3 f, ForceMode mode) => AddForce(transform.rotation * f, mode);
        public void AddTorque(Vector3 t) => AddTorque(t, ForceMode.Force);
        public void AddTorque(Vector3 t, ForceMode mode) => Add(t, mode, ref torque, ref angularVelocity);

        /// <summary>Force and Acceleration build up for the next step; Impulse and VelocityChange change the speed at once.</summary>
        void Add(Vector3 v, ForceMode mode, ref Vector3 pending, ref Vector3 speed)
        {
            switch (mode)
            {
                case ForceMode.Force: pending += v / mass; break;
                case ForceMode.Acceleration: pending += v; break;
                case ForceMode.Impulse: speed += v / mass; break;
                default: speed += v; break;
            }
        }
        public void AddRelativeTorque(Vector3 t) => AddTorque(transform.rotation * t, ForceMode.Force);
        public void AddRelativeTorque(Vector3 t, ForceMode mode) => AddTorque(transform.rotation * t, mode);
        /// <summary>
        /// The position changes at once here; Unity's MovePosition moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;

        internal void Integrate(float dt)
        {
            if (isKinematic) { force = torque = Vector3.zero; return; }
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            velocity += force * dt;
            angularVelocity += torque * dt;
            force = torque = Vector3.zero;
            velocity *= Math.Max(0f, 1f - drag * dt);
            angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
            transform.position += velocity * dt;
            if (!freezeRotation && angularVelocity.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * 180f / Mathf.PI, angularVelocity) * transform.rotation;
        }
    }

    public static class Physics
    {
        internal static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (var go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
            return list;
        }

        internal static void Simulate(float dt)
        {
            foreach (var go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                {
                    var rb = go.GetComponent<Rigidbody>();
                    if (rb != null) rb.Integrate(dt);
                }

            var cols = Live();
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (a.gameObject == b.gameObject) continue;
                    var ra = a.attachedRigidbody;
                    if (ra != null && ra == b.attachedRigidbody) continue;
                    // Pairs are recorded even when neither collider has a Rigidbody; Unity sends
                    // no trigger or collision messages between two colliders that both lack one.
                    if (a.bounds.Intersects(b.bounds)) now[a.id < b.id ? (a, b) : (b, a)] = a.isTrigger || b.isTrigger;
                }
            var live = new HashSet<Collider>(cols);
            foreach (var pair in contacts.Keys.ToArray())
            {
                if (now.ContainsKey(pair)) continue;
                bool trigger = contacts[pair];
                contacts.Remove(pair);
                if (live.Contains(pair.Item1) && live.Contains(pair.Item2)) Notify(pair, trigger ? "OnTriggerExit" : "OnCollisionExit", trigger);
            }
            foreach (var kv in now)
            {
                if (!kv.Key.Item1.gameObject.activeInHierarchy || !kv.Key.Item2.gameObject.activeInHierarchy ||
                    !kv.Key.Item1.enabled || !kv.Key.Item2.enabled) continue;
                // Only trigger pairs get a stay message here; Unity also sends OnCollisionStay to
                // colliders that keep touching.
                if (contacts.ContainsKey(kv.Key)) { if (kv.Value) Notify(kv.Key, "OnTriggerStay", true); }
                else
                {
                    contacts[kv.Key] = kv.Value;
                    Notify(kv.Key, kv.Value ? "OnTriggerEnter" : "OnCollisionEnter", kv.Value);
                }
            }
        }

        static void Notify((Collider a, Collider b) pair, string message, bool trigger)
        {
            // The Collision built here leaves relativeVelocity at zero, which Unity fills in from
            // the bodies' motion.
            Send(pair.a.gameObject, message, trigger ? pair.b : (object)new Collision { collider = pair.b });
            if (pair.a.enabled && pair.b.enabled && pair.a.gameObject.activeInHierarchy && pair.b.gameObject.activeInHierarchy && !pair.b.destroyed)
                Send(pair.b.gameObject, message, trigger ? pair.a : (object)new Collision { collider = pair.a });
        }
        static void Send(GameObject go, string message, object arg)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && go.activeInHierarchy) Engine.CallMethod(mb, message, arg);
        }

        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in Live())
            {
                if (c.gameObject.layer == 2) continue;
                Bounds b = c.bounds;
                if (radius > 0) b.Expand(radius * 2);
                if (b.Contains(origin)) continue;
                if (RayBox(origin, d, b, out float t) && t <= maxDistance && t < best)
                {
                    best = t;
                    // The normal is the reverse of the ray direction, not the normal of the face
                    // that was hit as Unity reports.
                    hit = new RaycastHit { collider = c, distance = t, point = origin + d * t, normal = -d };
                }
            }
            return hit.collider != null;
        }

        static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float t)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, mn = { b.min.x, b.min.y, b.min.z }, mx = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-8f) { if (oo[i] < mn[i] || oo[i] > mx[i]) { t = 0; return false; } continue; }
                float t1 = (mn[i] - oo[i]) / dd[i], t2 = (mx[i] - oo[i]) / dd[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { t = 0; return false; }
            }
            t = tmin;
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Cast(origin, direction, 0, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Cast(origin, direction, 0, out hitInfo, maxDistance);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Cast(origin, direction, 0, out _, maxDistance);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Cast(start, end - start, 0, out hitInfo, Vector3.Distance(start, end));
        public static bool Linecast(Vector3 start, Vector3 end) => Cast(start, end - start, 0, out _, Vector3.Distance(start, end));
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Cast(origin, direction, radius, out hitInfo, maxDistance);
    }
}
