// Stand-in for Unity's physics: no gravity, every collider a sphere, bodies moved by their velocity and slowed
// by their drag each fixed step; contacts push apart, bounce and send OnCollisionEnter / OnTriggerEnter / OnTriggerExit.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Step moves each body, then tests each pair of active colliders once, and keeps the pairs
    /// touching this step so that enter messages go only to new pairs and trigger exits to pairs
    /// that came apart.
    /// </summary>
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        /// <summary>
        /// angularVelocity is stored, but Step never turns a body by it, while Unity rotates bodies
        /// by their angular velocity.
        /// </summary>
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag;
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
    }

    public class PhysicMaterial : Object
    {
        public float bounciness;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial material;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();

        internal float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return ((this as SphereCollider)?.radius ?? 0.5f) * Mathf.Abs(System.Math.Max(s.x, System.Math.Max(s.y, s.z)));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        readonly ContactPoint contact;
        public GameObject gameObject { get; }
        internal Collision(GameObject other, Vector3 point)
        {
            gameObject = other;
            contact = new ContactPoint { point = point };
        }
        /// <summary>
        /// The index is ignored and the one contact comes back for any value; in Unity an index
        /// past the contact count is an error.
        /// </summary>
        public ContactPoint GetContact(int index) => contact;
    }

    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Engine.Active<Collider>().Where(c => Vector3.Distance(c.transform.position, position) < radius + c.WorldRadius).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (var c in Engine.Active<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                // Nearest crossing of the ray with the collider's sphere.
                var toCenter = c.transform.position - ray.origin;
                float along = Vector3.Dot(toCenter, ray.direction);
                float across = toCenter.sqrMagnitude - along * along, r = c.WorldRadius;
                if (across > r * r) continue;
                float distance = along - (float)System.Math.Sqrt(r * r - across);
                if (distance < 0 || distance >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { distance = distance, collider = c };
            }
            return hitInfo.collider != null;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var body in Engine.Active<Rigidbody>())
            {
                body.position += body.velocity * dt;
                body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
            }

            var colliders = Engine.Active<Collider>();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    // Two triggers never signal each other here; Unity sends OnTriggerEnter
                    // between two triggers when at least one has a Rigidbody.
                    if (bodyA == null && bodyB == null || a.isTrigger && b.isTrigger || a.destroyed || b.destroyed) continue;
                    var delta = b.transform.position - a.transform.position;
                    float distance = delta.magnitude, overlap = a.WorldRadius + b.WorldRadius - distance;
                    if (overlap <= 0) continue;
                    bool isNew = !contacts.Contains((a, b));
                    touching.Add((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (!isNew) continue;
                        Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
                        continue;
                    }
                    float angle = Random.Range(0f, 2 * Mathf.PI);
                    var normal = distance > 1e-5f ? delta / distance : new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
                    Resolve(bodyA, bodyB, normal, overlap, (Bounciness(a) + Bounciness(b)) / 2);
                    if (!isNew) continue;
                    var point = a.transform.position + normal * a.WorldRadius;
                    Engine.SendAll(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject, point));
                    Engine.SendAll(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject, point));
                }

            foreach (var (a, b) in contacts.Where(pair => !touching.Contains(pair)).ToArray())
                if ((a.isTrigger || b.isTrigger) && a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Engine.SendAll(a.gameObject, "OnTriggerExit", b);
                    Engine.SendAll(b.gameObject, "OnTriggerExit", a);
                }
            contacts = touching;
        }

        static float Bounciness(Collider c) => c.material ? c.material.bounciness : 0;

        // Pushes the two bodies apart along the normal and, when they close in, bounces them with the given restitution.
        static void Resolve(Rigidbody a, Rigidbody b, Vector3 normal, float overlap, float bounciness)
        {
            float inverseA = a ? 1 / a.mass : 0, inverseB = b ? 1 / b.mass : 0, inverse = inverseA + inverseB;
            if (a) a.position -= normal * (overlap * inverseA / inverse);
            if (b) b.position += normal * (overlap * inverseB / inverse);
            float closing = Vector3.Dot((b ? b.velocity : Vector3.zero) - (a ? a.velocity : Vector3.zero), normal);
            if (closing >= 0) return;
            float impulse = -(1 + bounciness) * closing / inverse;
            if (a) a.velocity -= normal * (impulse * inverseA);
            if (b) b.velocity += normal * (impulse * inverseB);
        }
    }
}
