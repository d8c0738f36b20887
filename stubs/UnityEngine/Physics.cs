// Stand-in for Unity's physics: ray, sphere and overlap queries against the world bounds of the active colliders, and a plain step (Physics.Simulate) that moves bodies by their velocity and reports where colliders' bounds begin or stop to overlap; no solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The world box of the collider's local box (center, size).</summary>
        public Bounds bounds
        {
            // The queries and the step below test only this axis-aligned world box, so a sphere,
            // capsule or rotated box is handled as its enclosing box, unlike Unity, which tests
            // each collider's true shape.
            get
            {
                Vector3 center, size;
                LocalBox(out center, out size);
                Quaternion r = transform.rotation;
                Vector3 half = Vector3.Scale(transform.lossyScale, size) * 0.5f;
                Vector3 x = r * new Vector3(half.x, 0f, 0f), y = r * new Vector3(0f, half.y, 0f), z = r * new Vector3(0f, 0f, half.z);
                Vector3 ext = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
                return new Bounds(transform.TransformPoint(center), ext * 2f);
            }
        }

        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * radius * 2f; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>0 x, 1 y, 2 z.</summary>
        public int direction { get; set; } = 1;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = Vector3.one * radius * 2f;
            s[direction] = Math.Max(height, radius * 2f);
        }
    }

    /// <summary>
    /// A MeshCollider keeps the base unit box at its transform in this stub, unlike Unity, which
    /// collides with the assigned mesh's shape.
    /// </summary>
    public class MeshCollider : Collider { }

    public class WheelCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public JointSpring suspensionSpring { get; set; }

        /// <summary>True while something lies under the wheel within its radius and suspension.</summary>
        public bool isGrounded
        {
            get
            {
                RaycastHit hit;
                Vector3 origin = transform.TransformPoint(center);
                return Physics.Raycast(origin, -transform.up, out hit, radius + suspensionDistance)
                    && hit.collider.attachedRigidbody != attachedRigidbody;
            }
        }

        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(0f, radius * 2f, radius * 2f); }
    }

    public struct JointSpring
    {
        public float spring, damper, targetPosition;
    }

    public class CharacterJoint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 connectedAnchor { get; set; }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    /// <summary>Holds velocity; forces change it by Newton's law over one fixed step, and each fixed step moves a non-kinematic body by it.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        /// <summary>
        /// The step in this stub never applies angular velocity, so bodies do not turn, unlike
        /// Unity, which rotates them by it.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        /// <summary>
        /// Constraints and freezeRotation are stored but never read by the step in this stub,
        /// unlike Unity, which freezes the listed axes.
        /// </summary>
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 centerOfMass { get; set; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        static Vector3 Change(Vector3 f, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return f / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }

        /// <summary>
        /// Velocity changes at once in this stub, while Unity gathers forces and applies them in
        /// the next physics step, so velocity read right after the call differs.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Change(force, mode, mass);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            if (!isKinematic) angularVelocity += Change(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode, mass);
        }

        /// <summary>
        /// Torque is divided by mass in this stub, unlike Unity, which uses the body's inertia
        /// tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += Change(torque, mode, mass);
        }

        /// <summary>A push away from the centre, falling off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - explosionPosition + Vector3.down * upwardsModifier;
            float dist = d.magnitude;
            if (radius > 0f && dist > radius) return;
            float falloff = radius > 0f ? 1f - dist / radius : 1f;
            AddForce(d.normalized * force * falloff, mode);
        }

        /// <summary>
        /// The transform jumps at once in this stub, while Unity applies MovePosition during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion q) { transform.rotation = q; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
    }

    /// <summary>What OnCollisionEnter gets: the other collider; its object is that of its body, if it has one, as in Unity.</summary>
    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Vector3 relativeVelocity { get; set; }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider == null ? null : collider.gameObject; } }
        public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>Every collider and rigidbody made outside a prefab; destroyed ones are dropped as they are met.</summary>
        static readonly List<Component> s_parts = new List<Component>();

        internal static void Track(Component c)
        {
            if ((c is Collider || c is Rigidbody) && !c.m_gameObject.m_isAsset) s_parts.Add(c);
        }

        /// <summary>The live parts of the kind, on the mask's layers, of the active scene objects.</summary>
        static List<T> Parts<T>(int mask) where T : Component
        {
            s_parts.RemoveAll(c => c.m_destroyed);
            var list = new List<T>();
            foreach (Component c in s_parts)
            {
                var part = c as T;
                var col = c as Collider;
                GameObject go = c.m_gameObject;
                if (part != null && (col == null || col.enabled) && (mask & (1 << go.layer)) != 0 && go.activeInHierarchy && go.inScene) list.Add(part);
            }
            return list;
        }

        /// <summary>The enabled colliders of the active scene objects on the mask's layers.</summary>
        internal static List<Collider> Colliders(int mask)
        {
            return Parts<Collider>(mask);
        }

        /// <summary>Every collider the sphere (radius 0 for a ray) meets along the way, nearest first.</summary>
        static List<RaycastHit> Sweep(Vector3 origin, float radius, Vector3 direction, float maxDistance, int mask)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (Collider c in Colliders(mask))
            {
                // Wheel colliders answer no ray or sphere cast, as in Unity.
                if (c is WheelCollider) continue;
                Bounds b = c.bounds;
                Vector3 lo = b.min - Vector3.one * radius, hi = b.max + Vector3.one * radius;
                float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
                int axis = 0;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(dir[i]) < 1e-8f)
                    {
                        miss = origin[i] < lo[i] || origin[i] > hi[i];
                        continue;
                    }
                    float t1 = (lo[i] - origin[i]) / dir[i], t2 = (hi[i] - origin[i]) / dir[i];
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > tEnter) { tEnter = t1; axis = i; }
                    tExit = Math.Min(tExit, t2);
                    miss = tEnter > tExit;
                }
                // A collider around the start point is not hit, as in Unity.
                if (miss || tEnter < 0f || tEnter > maxDistance) continue;
                Vector3 normal = Vector3.zero;
                // The normal is the face of the axis-aligned box that was entered, unlike Unity,
                // which gives the surface normal of the shape that was hit.
                normal[axis] = dir[axis] > 0f ? -1f : 1f;
                // The point of the collider's box nearest to where the sphere's centre is then.
                Vector3 centre = origin + dir * tEnter;
                hits.Add(new RaycastHit { point = b.ClosestPoint(centre), normal = normal, distance = tEnter, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Sweep(origin, 0f, direction, maxDistance, layerMask), out hit);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Sweep(ray.origin, 0f, ray.direction, maxDistance, layerMask).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, out hit, (end - start).magnitude, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Sweep(origin, radius, direction, maxDistance, layerMask), out hit);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Sweep(origin, radius, direction, maxDistance, layerMask).ToArray();
        }

        /// <summary>The nearer of the sweeps of the capsule's two end spheres.</summary>
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Sweep(point1, radius, direction, maxDistance, layerMask);
            hits.AddRange(Sweep(point2, radius, direction, maxDistance, layerMask));
            return First(hits.OrderBy(h => h.distance).ToList(), out hit);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            // Each collider's world box is tested, so a collider whose real shape lies beyond the
            // radius can still be returned, unlike Unity.
            return Colliders(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        // ---- the step the engine runs after each FixedUpdate ----

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly bool[,] s_ignored = new bool[32, 32];
        static Dictionary<long, Collider[]> s_touching = new Dictionary<long, Collider[]>();

        /// <summary>Colliders on these two layers pass through each other, as the project's collision matrix says.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_ignored[layer1, layer2] = s_ignored[layer2, layer1] = ignore;
        }

        internal static void Reset()
        {
            s_parts.Clear();
            Array.Clear(s_ignored, 0, s_ignored.Length);
            s_touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        /// <summary>
        /// One fixed step: each non-kinematic body moves by its velocity (gravity and drag change
        /// it first; a body with gravity comes to rest on the still colliders under it), then every
        /// pair of colliders with a body on one side whose bounds began to overlap is told so
        /// (OnTriggerEnter if one is a trigger, else OnCollisionEnter if a side is non-kinematic),
        /// and every pair with a trigger that stopped to overlap gets OnTriggerExit. A wheel collider
        /// only casts its ray; faces that just touch do not overlap.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Collider> colliders = Colliders(~0);
            colliders.RemoveAll(c => c is WheelCollider);
            List<Rigidbody> moving = Parts<Rigidbody>(~0);
            moving.RemoveAll(b => b.isKinematic);
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var ground = new List<Bounds>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (bodies[i] == null && !colliders[i].isTrigger) ground.Add(colliders[i].bounds);
            }
            // Only solid colliders without a body count as ground, so a falling body passes
            // through kinematic platforms and other bodies, which Unity's solver would stop.
            foreach (Rigidbody body in moving) Move(body, dt, ground);

            var shapes = colliders.Select(c => new KeyValuePair<Collider, Bounds>(c, c.bounds)).ToList();
            var now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Collider a = shapes[i].Key, b = shapes[j].Key;
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || ra == rb || s_ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    if (!a.isTrigger && !b.isTrigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (Overlap(shapes[i].Value, shapes[j].Value)) now[Key(a, b)] = new[] { a, b };
                }
            }
            Dictionary<long, Collider[]> before = s_touching;
            s_touching = now;
            // Only beginning contacts and trigger exits are sent; this stub never sends
            // OnCollisionStay, OnCollisionExit or OnTriggerStay, unlike Unity.
            foreach (var pair in now)
            {
                if (!before.ContainsKey(pair.Key)) Begin(pair.Value[0], pair.Value[1]);
            }
            foreach (var pair in before)
            {
                Collider a = pair.Value[0], b = pair.Value[1];
                if (!now.ContainsKey(pair.Key) && (a.isTrigger || b.isTrigger) && Live(a) && Live(b))
                {
                    Tell(a, "OnTriggerExit", b);
                    Tell(b, "OnTriggerExit", a);
                }
            }
        }

        static void Move(Rigidbody body, float dt, List<Bounds> ground)
        {
            if (body.useGravity) body.velocity += gravity * dt;
            body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
            if (!body.useGravity)
            {
                body.transform.position += body.velocity * dt;
                return;
            }
            float before = Extent(body).min.y;
            body.transform.position += body.velocity * dt;
            // It comes down onto the highest still collider under it, or stays up if there is none.
            Bounds at = Extent(body);
            float top = float.NegativeInfinity;
            foreach (Bounds b in ground)
            {
                if (at.min.x <= b.max.x && b.min.x <= at.max.x && at.min.z <= b.max.z && b.min.z <= at.max.z && b.max.y <= before + 0.01f) top = Math.Max(top, b.max.y);
            }
            if (float.IsNegativeInfinity(top)) top = before;
            if (at.min.y >= top) return;
            body.transform.position += Vector3.up * (top - at.min.y);
            if (body.velocity.y < 0f) body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
        }

        /// <summary>The box around the body's solid colliders, or its position if it has none.</summary>
        static Bounds Extent(Rigidbody body)
        {
            var box = new Bounds(body.transform.position, Vector3.zero);
            bool any = false;
            foreach (Collider c in body.GetComponentsInChildren<Collider>())
            {
                if (!c.enabled || c.isTrigger || c is WheelCollider || c.attachedRigidbody != body) continue;
                if (any) box.Encapsulate(c.bounds); else box = c.bounds;
                any = true;
            }
            return box;
        }

        const float Skin = 0.001f;

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
            return hi.x - lo.x > Skin && hi.y - lo.y > Skin && hi.z - lo.z > Skin;
        }

        static long Key(Collider a, Collider b)
        {
            long x = a.GetHashCode(), y = b.GetHashCode();
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        static bool Live(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        static void Begin(Collider a, Collider b)
        {
            if (!Live(a) || !Live(b)) return;
            if (a.isTrigger || b.isTrigger)
            {
                Tell(a, "OnTriggerEnter", b);
                Tell(b, "OnTriggerEnter", a);
                return;
            }
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 point = (Vector3.Max(ba.min, bb.min) + Vector3.Min(ba.max, bb.max)) * 0.5f;
            Collision toA = Contact(a, b, point), toB = Contact(b, a, point);
            Tell(a, "OnCollisionEnter", toA);
            Tell(b, "OnCollisionEnter", toB);
        }

        static Collision Contact(Collider self, Collider other, Vector3 point)
        {
            Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            // The contact normal is the direction between the two box centres, not the surface
            // normal Unity reports, and there is always exactly one contact point.
            return new Collision
            {
                collider = other,
                contacts = new[] { new ContactPoint { point = point, normal = (self.bounds.center - other.bounds.center).normalized, thisCollider = self, otherCollider = other } },
                relativeVelocity = (mine == null ? Vector3.zero : mine.velocity) - (theirs == null ? Vector3.zero : theirs.velocity)
            };
        }

        /// <summary>The message goes to the collider's object and to its body's, as in Unity.</summary>
        static void Tell(Collider c, string message, object arg)
        {
            c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
