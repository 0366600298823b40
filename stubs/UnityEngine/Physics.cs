// Stand-in for Unity's physics, plain: colliders have world bounds (axis-aligned boxes), raycasts
// return the nearest hit, trigger and collision messages are sent when overlaps begin or end,
// rigidbodies move by their velocity and fall until they rest on a collider under them, wheels push,
// brake and steer their body. No other contact solving.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
        FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 centerOfMass;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force)
        {
            // Velocity changes at once here; Unity stores the force and applies it in the next
            // physics step, so velocity read just after the call is still the old value.
            if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime;
        }

        public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }

        public void AddTorque(Vector3 torque)
        {
            // Torque is divided by mass here, where Unity divides it by the body's inertia tensor,
            // so spin rates differ from Unity's.
            if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime;
        }
    }

    public class Collider : Component
    {
        [SerializeField] private bool _enabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (!value) Physics.Forget(this);
                _enabled = value;
            }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        // What a ray's hit or a collision on it names, as in Unity: its rigidbody's object when it has one.
        internal Transform hitTransform
        {
            get
            {
                Rigidbody r = attachedRigidbody;
                return r != null ? r.transform : transform;
            }
        }

        // Local box that the collider fills, in its object's space.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }

        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            LocalBox(out Vector3 c, out Vector3 s);
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                Vector3 p = transform.TransformPoint(c + Vector3.Scale(corner, s));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        /// <summary>
        /// The capsule is treated as its bounding box, so rays and overlaps meet its corners, which
        /// a Unity capsule with rounded ends does not.
        /// </summary>
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = Vector3.one * radius * 2f;
            s[direction] = Mathf.Max(height, radius * 2f);
        }
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;

        public float rpm { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

        public Transform transform
        {
            get { return collider == null ? null : collider.hitTransform; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;

        public GameObject gameObject { get { return transform.gameObject; } }

        public Transform transform { get { return collider.hitTransform; } }
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(), now = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); }

        // A collider hidden or switched off leaves its overlaps: shown again, it enters anew.
        internal static void Forget(Collider c)
        {
            touching.RemoveWhere(pair => pair.Item1 == c || pair.Item2 == c);
            now.RemoveWhere(pair => pair.Item1 == c || pair.Item2 == c);
        }

        private static Collider[] Colliders()
        {
            return Engine.Active<Collider>().Where(c => c.enabled && !(c is WheelCollider)).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                // A rotated collider is tested as the world axis-aligned box around its eight
                // corners, which is larger than Unity's oriented shape, and the hit normal is a
                // face of that box.
                c.WorldBox(out Vector3 min, out Vector3 max);
                if (!RayBox(origin, dir, min, max, out float enter, out int axis) || enter > best) continue;
                best = enter;
                var normal = new Vector3();
                normal[axis] = dir[axis] > 0f ? -1f : 1f;
                hitInfo = new RaycastHit { collider = c, distance = enter, point = origin + dir * enter, normal = normal };
            }
            return hitInfo.collider != null;
        }

        // Slab test; a ray that starts inside the box does not hit it, as in Unity.
        private static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter, out int axis)
        {
            enter = 0f;
            axis = 0;
            float exit = float.PositiveInfinity;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                if (o[i] < min[i] || o[i] > max[i]) inside = false;
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > enter) { enter = t1; axis = i; }
                exit = Mathf.Min(exit, t2);
                if (enter > exit) return false;
            }
            return !inside;
        }

        internal static void Simulate(float dt)
        {
            var solid = Colliders().Where(c => !c.isTrigger).Select(c => { c.WorldBox(out Vector3 min, out Vector3 max); return (c, c.attachedRigidbody, min, max); }).ToArray();
            foreach (Rigidbody body in Engine.Active<Rigidbody>())
            {
                if (body.isKinematic) continue;
                // Root motion sets the body's velocity from its clip, which here moves nothing.
                Animator clip = body.GetComponent<Animator>();
                if (clip != null && clip.enabled && clip.applyRootMotion)
                {
                    body.velocity = Vector3.zero;
                    continue;
                }
                // Gravity is a fixed 9.81 down here; Unity uses Physics.gravity, which scripts can
                // change.
                if (body.useGravity) body.velocity += Vector3.down * (9.81f * dt);
                Drive(body, dt);
                body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
                body.angularVelocity *= Mathf.Clamp01(1f - body.angularDrag * dt);
                // Only the full FreezeRotation and FreezePositionY take effect here; Unity also
                // honours single frozen rotation axes and frozen X and Z positions.
                if ((body.constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation) body.angularVelocity = Vector3.zero;
                Vector3 v = body.velocity;
                if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
                body.transform.position += v * dt;
                if (body.angularVelocity.sqrMagnitude > 0f)
                    body.transform.rotation = Quaternion.Euler(body.angularVelocity * Mathf.Rad2Deg * dt) * body.transform.rotation;
                if (body.useGravity) Rest(body, solid);
            }
            Contacts();
        }

        // A falling body stops on the highest solid collider of another body, or none, whose top lay
        // under the body's bottom as the step began (the boxes in solid); a body that began the step
        // sunk into a collider of none from above, less deep than it is wide there, is pushed up onto
        // it, as in Unity. Landed on its side or roof, it slides and spins no more.
        private static void Rest(Rigidbody body, (Collider collider, Rigidbody body, Vector3 min, Vector3 max)[] solid)
        {
            var own = solid.Where(s => s.body == body).ToArray();
            if (own.Length == 0) return;
            float floor = float.NegativeInfinity;
            Vector3 min = Vector3.one * float.MaxValue, max = -min, from = min, to = max;
            foreach (var s in own)
            {
                s.collider.WorldBox(out Vector3 omin, out Vector3 omax);
                min = Vector3.Min(min, omin);
                max = Vector3.Max(max, omax);
                from = Vector3.Min(from, s.min);
                to = Vector3.Max(to, s.max);
            }
            foreach (var s in solid)
            {
                if (s.body == body || s.max.y <= floor || s.min.x >= max.x || min.x >= s.max.x || s.min.z >= max.z || min.z >= s.max.z) continue;
                float depth = s.max.y - from.y;
                bool sunk = s.body == null && s.min.y < to.y
                    && depth < Mathf.Min(Mathf.Min(s.max.x, to.x) - Mathf.Max(s.min.x, from.x), Mathf.Min(s.max.z, to.z) - Mathf.Max(s.min.z, from.z));
                if (depth <= 0.01f || sunk) floor = s.max.y;
            }
            if (min.y > floor) return;
            body.transform.position += Vector3.up * (floor - min.y);
            if (body.velocity.y < 0f) body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
            if (body.transform.up.y > 0.5f) return;
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }

        // The body's wheels: motor torque over radius pushes along the body's forward, brake
        // torque slows it, the mean steer angle turns it as it moves, rpm follows the speed.
        private static void Drive(Rigidbody body, float dt)
        {
            WheelCollider[] wheels = body.GetComponentsInChildren<WheelCollider>().Where(w => w.attachedRigidbody == body).ToArray();
            if (wheels.Length == 0) return;
            Transform t = body.transform;
            float speed = Vector3.Dot(body.velocity, t.forward);
            float push = 0f, brake = 0f, steer = 0f;
            int steered = 0;
            foreach (WheelCollider w in wheels)
            {
                push += w.motorTorque / w.radius;
                brake += Mathf.Abs(w.brakeTorque) / w.radius;
                if (w.steerAngle != 0f) { steer += w.steerAngle; steered++; }
            }
            speed += push / body.mass * dt;
            speed = Mathf.MoveTowards(speed, 0f, brake / body.mass * dt);
            if (steered > 0)
            {
                float[] z = wheels.Select(w => t.InverseTransformPoint(w.transform.position).z).ToArray();
                float zs = z.Max() - z.Min();
                float wheelBase = zs > 0.1f ? zs : 2.5f;
                float yaw = speed * dt * Mathf.Tan(steer / steered * Mathf.Deg2Rad) / wheelBase * Mathf.Rad2Deg;
                t.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * t.rotation;
            }
            body.velocity = t.forward * speed + Vector3.up * body.velocity.y;
            // Here rpm follows the body's forward speed alone; in Unity it is the wheel's own
            // spin, which can differ from the body's speed, as when a braked wheel locks.
            foreach (WheelCollider w in wheels) w.rpm = speed / (2f * Mathf.PI * w.radius) * 60f;
        }

        /// <summary>
        /// Only enter messages and trigger exits are sent; Unity also sends OnTriggerStay,
        /// OnCollisionStay and OnCollisionExit.
        /// </summary>
        private static void Contacts()
        {
            Collider[] all = Colliders();
            now = new HashSet<(Collider, Collider)>();
            var boxes = all.ToDictionary(c => c, c => { c.WorldBox(out Vector3 min, out Vector3 max); return (min, max); });
            var bodies = all.ToDictionary(c => c, c => c.attachedRigidbody);
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = bodies[a], rb = bodies[b];
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    var (amin, amax) = boxes[a];
                    var (bmin, bmax) = boxes[b];
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else if ((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))
                    {
                        Vector3 point = (Vector3.Max(amin, bmin) + Vector3.Min(amax, bmax)) / 2f;
                        // The normal runs between the two box centres, not along the touching face
                        // as Unity's contact normal does.
                        Vector3 n = ((amin + amax) - (bmin + bmax)).normalized;
                        Send(a, "OnCollisionEnter", new Collision { collider = b, contacts = new[] { new ContactPoint { point = point, normal = n } } });
                        Send(b, "OnCollisionEnter", new Collision { collider = a, contacts = new[] { new ContactPoint { point = point, normal = -n } } });
                    }
                }
            // As in Unity, a collider disabled, deactivated or destroyed inside a trigger sends no exit.
            foreach (var pair in touching)
                if (!now.Contains(pair) && boxes.ContainsKey(pair.Item1) && boxes.ContainsKey(pair.Item2) && (pair.Item1.isTrigger || pair.Item2.isTrigger))
                {
                    Send(pair.Item1, "OnTriggerExit", pair.Item2);
                    Send(pair.Item2, "OnTriggerExit", pair.Item1);
                }
            touching = now;
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        private static void Send(Collider to, string message, object arg)
        {
            if (to.destroyed) return;
            var targets = new List<GameObject> { to.gameObject };
            Rigidbody r = to.attachedRigidbody;
            if (r != null && r.gameObject != to.gameObject) targets.Add(r.gameObject);
            foreach (GameObject go in targets)
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                        Engine.CallMethod(mb, message, arg, true);
        }
    }
}
