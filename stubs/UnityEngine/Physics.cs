// Part of the plain stand-in for the Unity engine: plain physics. Rigidbodies are integrated each
// fixed step and land (by the pivot) on a floor at y = 0 or on the top of a solid box under them,
// colliders are world axis-aligned boxes, overlaps send trigger and collision messages as Unity
// does, and raycasts test those boxes.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, every collider acts as a world axis-aligned box whatever its shape or
    /// rotation. Nothing rotates, and overlapping bodies are never pushed apart. The only solid
    /// response is a body landing on y = 0 or on a box top under its pivot.
    /// </summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;

        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        internal static void Reset()
        {
            contacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        internal static void Simulate(float dt)
        {
            // Unity also applies drag and angular motion. Here a body's velocity changes only
            // through gravity, constraints and landing.
            foreach (Rigidbody rb in Host.Live<Rigidbody>())
            {
                if (rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity = rb.Constrain(rb.velocity);
                Vector3 p = rb.transform.position + rb.velocity * dt;
                // Unity has no built-in ground, but here a body never goes below y = 0. Example
                // with gravity on: a body at y 0.05 falling at -5 with dt 0.02 reaches velocity
                // about -5.196 and p.y about -0.054. It is set to y 0 and its vertical velocity to
                // 0.
                float floor = Floor(rb, p);
                if (p.y < floor)
                {
                    p.y = floor;
                    if (rb.velocity.y < 0f) rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
                }
                rb.transform.position = p;
            }

            List<Collider> colliders = new List<Collider>(Active());
            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Component bodyA = Body(a), bodyB = Body(b);
                    if (bodyA == null && bodyB == null) continue;
                    if (bodyA != null && (object)bodyA == bodyB) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(bodyA) && !Dynamic(bodyB)) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    long key = Key(a, b);
                    now[key] = new Contact { a = a, b = b, trigger = trigger };
                }
            }
            Dictionary<long, Contact> before = contacts;
            contacts = now;
            foreach (KeyValuePair<long, Contact> entry in now)
            {
                Send(entry.Value, before.ContainsKey(entry.Key) ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<long, Contact> entry in before)
            {
                Contact c = entry.Value;
                if (!now.ContainsKey(entry.Key) && c.a && c.b && c.a.gameObject.activeInHierarchy && c.b.gameObject.activeInHierarchy)
                {
                    Send(c, "Exit");
                }
            }
        }

        /// <summary>The floor at y = 0, or the top of a solid box under the pivot that it has
        /// not sunk below.</summary>
        static float Floor(Rigidbody rb, Vector3 p)
        {
            float floor = 0f, y = rb.transform.position.y + 1e-3f;
            foreach (Collider c in Active())
            {
                Bounds b = c.bounds;
                if (!c.isTrigger && b.max.y > floor && b.max.y <= y && p.x >= b.min.x && p.x <= b.max.x
                    && p.z >= b.min.z && p.z <= b.max.z && c.attachedRigidbody != rb) floor = b.max.y;
            }
            return floor;
        }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        static IEnumerable<Collider> Active()
        {
            foreach (Collider c in Host.Live<Collider>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy) yield return c;
            }
        }

        static Component Body(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null) return rb;
            return c.GetComponentInParent<CharacterController>();
        }

        static bool Dynamic(Component body)
        {
            Rigidbody rb = body as Rigidbody;
            return rb != null && !rb.isKinematic;
        }

        static void Send(Contact c, string phase)
        {
            if (!c.a || !c.b) return;
            if (c.trigger)
            {
                SendTo(c.a, "OnTrigger" + phase, c.b);
                if (c.a && c.b) SendTo(c.b, "OnTrigger" + phase, c.a);
            }
            else
            {
                SendTo(c.a, "OnCollision" + phase, new Collision(c.a, c.b));
                if (c.a && c.b) SendTo(c.b, "OnCollision" + phase, new Collision(c.b, c.a));
            }
        }

        /// <summary>To the collider's object and to its rigidbody's object.</summary>
        static void SendTo(Collider receiver, string message, object arg)
        {
            GameObject own = receiver.gameObject;
            Rigidbody rb = receiver.attachedRigidbody;
            Host.SendToObject(own, message, arg);
            if (rb != null && rb.gameObject != own && !rb.destroyed) Host.SendToObject(rb.gameObject, message, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Hits(ray, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit hit in Hits(ray, radius, maxDistance, layerMask, query))
            {
                if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
                found = true;
            }
            return found;
        }

        /// <summary>Colliders whose box the ray (swept by radius) enters within maxDistance; a box
        /// holding the origin is not hit, as in Unity.</summary>
        static List<RaycastHit> Hits(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            bool hitTriggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !hitTriggers)) continue;
                Bounds box = c.bounds;
                Bounds swept = box;
                // The box grows by radius on every side, so a sphere sweep passing near a box
                // corner can hit where Unity's rounded sweep would miss. The reported point is the
                // nearest box point, not a sphere contact.
                swept.Expand(radius * 2f);
                float distance;
                if (!swept.IntersectRay(ray, out distance) || distance <= 0f || distance > maxDistance) continue;
                Vector3 center = ray.GetPoint(distance);
                Vector3 point = box.ClosestPoint(center);
                hits.Add(new RaycastHit { point = point, distance = distance, collider = c, normal = Normal(box, point, ray.direction) });
            }
            return hits;
        }

        static Vector3 Normal(Bounds box, Vector3 p, Vector3 direction)
        {
            const float e = 1e-3f;
            if (Mathf.Abs(p.y - box.max.y) < e) return Vector3.up;
            if (Mathf.Abs(p.y - box.min.y) < e) return Vector3.down;
            if (Mathf.Abs(p.x - box.max.x) < e) return Vector3.right;
            if (Mathf.Abs(p.x - box.min.x) < e) return Vector3.left;
            if (Mathf.Abs(p.z - box.max.z) < e) return Vector3.forward;
            if (Mathf.Abs(p.z - box.min.z) < e) return Vector3.back;
            return -direction;
        }

        /// <summary>Non-trigger colliders overlapping a character controller after it moved.</summary>
        internal static void ControllerHits(CharacterController controller, Vector3 motion)
        {
            // Unity sends OnControllerColliderHit when Move is blocked. Here nothing blocks the
            // controller, and each non-trigger box it overlaps after moving gets one message.
            Bounds own = controller.bounds;
            foreach (Collider c in Active())
            {
                if (c.isTrigger || c == controller || c.GetComponentInParent<CharacterController>() == controller) continue;
                if (!own.Intersects(c.bounds)) continue;
                Vector3 point = c.bounds.ClosestPoint(own.center);
                ControllerColliderHit hit = new ControllerColliderHit
                {
                    controller = controller,
                    collider = c,
                    point = point,
                    normal = (own.center - point).normalized,
                    moveDirection = motion.normalized
                };
                Host.SendToObject(controller.gameObject, "OnControllerColliderHit", hit);
                if (!controller) return;
            }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    /// <summary>A contact as one side sees it: collider is the other side.</summary>
    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }

        internal Collision(Collider self, Collider other)
        {
            collider = other;
            Vector3 own = self.attachedRigidbody != null ? self.attachedRigidbody.velocity : Vector3.zero;
            Vector3 theirs = other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero;
            relativeVelocity = own - theirs;
            // Unity can report several contact points. This gives just one: the other box's point
            // nearest this box's centre.
            Vector3 point = other.bounds.ClosestPoint(self.bounds.center);
            Vector3 normal = (self.bounds.center - point).normalized;
            contacts = new[] { new ContactPoint { point = point, normal = normal == Vector3.zero ? Vector3.up : normal } };
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller;
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public Vector3 moveDirection;
        public GameObject gameObject { get { return collider.gameObject; } }
    }
}
