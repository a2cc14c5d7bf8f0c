// Stand-in for the Unity engine (a host that is not rebuilt): plain physics with world-space boxes,
// trigger and collision messages, and straight-line navigation on a fully walkable ground.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract (Vector3 min, Vector3 max) Box();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// The box keeps world axes and ignores the transform's rotation and scale, whereas a Unity
        /// BoxCollider turns and scales with its object.
        /// </summary>
        internal override (Vector3, Vector3) Box() => (transform.TransformPoint(center) - size / 2, transform.TransformPoint(center) + size / 2);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// A sphere is tested as the axis-aligned cube around it, so its corners count as contact,
        /// unlike Unity's round SphereCollider.
        /// </summary>
        internal override (Vector3, Vector3) Box() => (transform.TransformPoint(center) - Vector3.one * radius, transform.TransformPoint(center) + Vector3.one * radius);
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.attachedRigidbody?.gameObject ?? collider.gameObject;
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 linearVelocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        Vector3 Change(Vector3 amount, ForceMode mode) => mode switch
        {
            ForceMode.Force => amount * Time.deltaTime / mass,
            ForceMode.Acceleration => amount * Time.deltaTime,
            ForceMode.Impulse => amount / mass,
            _ => amount
        };

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) linearVelocity += Change(force, mode);
        }

        /// <summary>Pushes away from the centre, weaker towards the edge of the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            if (away.magnitude > explosionRadius) return;
            AddForce((away == Vector3.zero ? Vector3.up : away.normalized) * explosionForce * (1 - away.magnitude / explosionRadius));
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // The torque is divided by mass alone, not by an inertia tensor as in Unity, then
            // clamped to maxAngularVelocity.
            var w = angularVelocity + Change(transform.rotation * torque, mode);
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            var d = direction.normalized;
            // Triggers are skipped and no layer mask is taken, whereas Unity's default query
            // settings let raycasts hit triggers.
            foreach (var c in Colliders().Where(c => !c.isTrigger))
            {
                var (min, max) = c.Box();
                if (Overlap((origin, origin), (min, max), 0)) continue;
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f) { if (origin[i] < min[i] || origin[i] > max[i]) far = -1; continue; }
                    float a = (min[i] - origin[i]) / d[i], b = (max[i] - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (near <= far) return true;
            }
            return false;
        }

        static List<Collider> Colliders() => Engine.Live().Where(go => go.activeInHierarchy)
            .SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, float eps = 1e-4f)
        {
            for (int i = 0; i < 3; i++)
                if (a.min[i] >= b.max[i] - eps || a.max[i] <= b.min[i] + eps) return false;
            return true;
        }

        static bool Apart(Collider a, Collider b) => ignored[a.gameObject.layer, b.gameObject.layer];

        internal static void Step()
        {
            float dt = Time.deltaTime;
            var colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var rb in Engine.Live().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Rigidbody>()).ToList())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.linearVelocity += gravity * dt;
                var own = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == rb).ToList();
                for (int axis = 0; axis < 3; axis++)
                {
                    var delta = Vector3.zero;
                    delta[axis] = rb.linearVelocity[axis] * dt;
                    if (delta[axis] == 0) continue;
                    bool blocked = false;
                    foreach (var a in own)
                    {
                        var box = a.Box();
                        var moved = (box.min + delta, box.max + delta);
                        foreach (var b in colliders)
                            if (!b.isTrigger && b.attachedRigidbody != rb && !Apart(a, b) && !Overlap(box, b.Box()) && Overlap(moved, b.Box()))
                            {
                                blocked = true;
                                now.Add((a, b));
                            }
                    }
                    if (blocked) { var v = rb.linearVelocity; v[axis] = 0; rb.linearVelocity = v; }
                    else rb.transform.position += delta;
                }
                var w = rb.angularVelocity;
                if (w != Vector3.zero) rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * Mathf.Rad2Deg * dt, w) * rb.transform.rotation;
            }
            foreach (var agent in Engine.Live().SelectMany(go => go.components.OfType<AI.NavMeshAgent>()).ToList()) agent.Step(dt);

            // Only OnCollisionEnter is sent; no OnCollisionStay or OnCollisionExit follow, as they
            // do in Unity.
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)))
            {
                Notify(a, "OnCollisionEnter", new Collision { collider = b });
                Notify(b, "OnCollisionEnter", new Collision { collider = a });
            }
            contacts = now;

            var overlapping = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (ra || rb) && ra != rb && !Apart(a, b) && Overlap(a.Box(), b.Box()))
                        overlapping.Add((a, b));
                }
            // No OnTriggerStay is sent between enter and exit, unlike Unity.
            foreach (var (a, b) in overlapping.Where(p => !touching.Contains(p)).ToList())
            {
                Notify(a, "OnTriggerEnter", b);
                Notify(b, "OnTriggerEnter", a);
            }
            foreach (var (a, b) in touching.Where(p => !overlapping.Contains(p) && Live(p.Item1) && Live(p.Item2)).ToList())
            {
                Notify(a, "OnTriggerExit", b);
                Notify(b, "OnTriggerExit", a);
            }
            touching = overlapping;
        }

        static bool Live(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>Sent to every script on the collider's object and on its rigidbody's object, enabled or not.</summary>
        static void Notify(Collider c, string message, object other)
        {
            if (!Live(c)) return;
            var targets = c.gameObject.components.ToList();
            var body = c.attachedRigidbody;
            if (body && body.gameObject != c.gameObject) targets.AddRange(body.gameObject.components);
            foreach (var b in targets.OfType<MonoBehaviour>().Where(b => b.awoken)) Engine.Send(b, message, other);
        }

        internal static void Reset()
        {
            Array.Clear(ignored);
            touching = new HashSet<(Collider, Collider)>();
            contacts = new HashSet<(Collider, Collider)>();
        }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The whole ground is walkable, so every point is its own nearest one.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored and the call always succeeds, whereas Unity
            // snaps to the nearest mesh point and returns false if none lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasPath;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool autoBraking { get; set; } = true;
        public bool isStopped { get; set; }
        public bool pathPending => false;
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() => hasPath = false;

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            return true;
        }

        /// <summary>Walks straight at speed along the ground, stopping within stoppingDistance.</summary>
        internal void Step(float dt)
        {
            velocity = Vector3.zero;
            if (!isActiveAndEnabled || !hasPath || isStopped || dt <= 0) return;
            var to = target - transform.position;
            to.y = 0;
            float distance = to.magnitude;
            if (distance <= Math.Max(stoppingDistance, 1e-3f)) return;
            // The agent reaches full speed at once in a straight line, ignoring acceleration,
            // autoBraking and obstacles, whereas a Unity agent follows a computed path and eases
            // in and out.
            var step = to / distance * Math.Min(speed * dt, distance);
            transform.position += step;
            velocity = step / dt;
            // Facing snaps straight towards the target; angularSpeed, which limits turning in
            // Unity, is not used.
            if (updateRotation) transform.rotation = Quaternion.LookRotation(to);
        }
    }
}
