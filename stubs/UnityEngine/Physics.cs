// A plain stand-in for the Unity engine: 2D bodies, axis-aligned boxes and circles, rays, overlaps and triggers.
namespace UnityEngine
{
    public enum ForceMode2D { Force }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        Vector2 force;
        Vector2? moveTo;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => this.force += force;

        public void MovePosition(Vector2 position) => moveTo = position;

        /// <summary>One fixed step: forces and gravity, frozen axes, a pending MovePosition, then a dynamic
        /// body's solid colliders are pushed out of the other solid colliders.</summary>
        internal void Step(List<Collider2D> colliders)
        {
            var free = new Vector2(constraints.HasFlag(RigidbodyConstraints2D.FreezePositionX) ? 0 : 1,
                                   constraints.HasFlag(RigidbodyConstraints2D.FreezePositionY) ? 0 : 1);
            if (!isKinematic) velocity += (Physics2D.gravity * gravityScale + force / mass) * Time.deltaTime;
            velocity = Vector2.Scale(velocity, free);
            force = Vector2.zero;
            // A kinematic body moves here only through MovePosition; Unity's kinematic Rigidbody2D
            // also moves by its velocity.
            if (moveTo is Vector2 to) position = to;
            else if (!isKinematic) position += velocity * Time.deltaTime;
            moveTo = null;
            if (isKinematic) return;
            foreach (var own in gameObject.components.OfType<Collider2D>().Where(c => c.enabled && !c.isTrigger))
                foreach (var other in colliders.Where(c => c.gameObject != gameObject && !c.isTrigger))
                    if (Physics2D.Push(own, other) is Vector2 push)
                    {
                        position += Vector2.Scale(push, free);
                        Vector2 normal = push.normalized;
                        float into = Vector2.Dot(velocity, normal);
                        if (into < 0) velocity -= normal * into;
                    }
        }
    }

    public abstract class Collider2D : Component
    {
        public bool enabled = true, isTrigger;

        internal Vector2 center => transform.position;
        internal abstract bool Contains(Vector2 point);
        /// <summary>Distance along the unit direction to the shape, 0 from inside, infinity for a miss.</summary>
        internal abstract float Ray(Vector2 origin, Vector2 direction, float distance);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Size follows the scale but not the rotation, so boxes stay axis-aligned here, while
        /// Unity turns a BoxCollider2D with its transform.
        /// </summary>
        internal Vector2 half => new Vector2(Math.Abs(size.x * transform.lossyScale.x), Math.Abs(size.y * transform.lossyScale.y)) / 2;

        internal override bool Contains(Vector2 point) =>
            Math.Abs(point.x - center.x) <= half.x && Math.Abs(point.y - center.y) <= half.y;

        internal override float Ray(Vector2 origin, Vector2 direction, float distance)
        {
            if (Contains(origin)) return 0;
            float near = 0, far = distance;
            return Slab(origin.x, direction.x, center.x, half.x, ref near, ref far)
                && Slab(origin.y, direction.y, center.y, half.y, ref near, ref far) ? near : float.PositiveInfinity;
        }

        static bool Slab(float origin, float direction, float center, float half, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1e-6f) return Math.Abs(origin - center) <= half;
            float t1 = (center - half - origin) / direction, t2 = (center + half - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float r => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

        internal override bool Contains(Vector2 point) => Vector2.Distance(point, center) <= r;

        internal override float Ray(Vector2 origin, Vector2 direction, float distance)
        {
            if (Contains(origin)) return 0;
            Vector2 m = origin - center;
            float b = Vector2.Dot(m, direction), disc = b * b - (Vector2.Dot(m, m) - r * r);
            if (b > 0 || disc < 0) return float.PositiveInfinity;
            float t = -b - MathF.Sqrt(disc);
            return t <= distance ? t : float.PositiveInfinity;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> touching = new();

        static List<Collider2D> Colliders() =>
            Engine.scene.Where(Engine.Alive).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>The nearest collider on the mask's layers, triggers included.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 unit = direction.normalized;
            foreach (var c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float t = c.Ray(origin, unit, distance);
                if (t < hit.distance) hit = new RaycastHit2D { collider = c, distance = t };
            }
            return hit;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point) => Colliders().Where(c => c.Contains(point)).ToArray();

        /// <summary>The shortest move that takes a out of b, or null where they don't overlap.</summary>
        internal static Vector2? Push(Collider2D a, Collider2D b) => (a, b) switch
        {
            (CircleCollider2D x, CircleCollider2D y) => Circles(x.center - y.center, x.r + y.r),
            (CircleCollider2D x, BoxCollider2D y) => CircleBox(x.center - y.center, x.r, y.half),
            (BoxCollider2D x, CircleCollider2D y) => -CircleBox(y.center - x.center, y.r, x.half),
            (BoxCollider2D x, BoxCollider2D y) => Boxes(x.center - y.center, x.half + y.half),
            _ => null,
        };

        static Vector2? Circles(Vector2 d, float reach)
        {
            float m = d.magnitude;
            if (m >= reach) return null;
            return m == 0 ? new Vector2(0, reach) : d / m * (reach - m);
        }

        static Vector2? Boxes(Vector2 d, Vector2 reach)
        {
            float ox = reach.x - Math.Abs(d.x), oy = reach.y - Math.Abs(d.y);
            if (ox <= 0 || oy <= 0) return null;
            return ox < oy ? new Vector2(d.x < 0 ? -ox : ox, 0) : new Vector2(0, d.y < 0 ? -oy : oy);
        }

        static Vector2? CircleBox(Vector2 d, float r, Vector2 half)
        {
            if (Math.Abs(d.x) < half.x && Math.Abs(d.y) < half.y) return Boxes(d, half + new Vector2(r, r));
            var outside = d - new Vector2(Math.Clamp(d.x, -half.x, half.x), Math.Clamp(d.y, -half.y, half.y));
            return Circles(outside, r);
        }

        /// <summary>One physics step: the bodies move, then OnTriggerEnter2D, Stay2D and Exit2D go to both objects
        /// of each overlapping pair where one is a trigger and one has a Rigidbody2D.</summary>
        internal static void Step()
        {
            // Only trigger messages are sent; Unity also sends OnCollisionEnter2D, Stay2D and
            // Exit2D for solid contacts, which never reach a script in this stub.
            var colliders = Colliders();
            foreach (var body in Engine.scene.Where(Engine.Alive).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
                body.Step(colliders);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // A Rigidbody2D counts only on the collider's own object; in Unity a body on a
                    // parent also owns the colliders below it.
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger)
                        && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && Push(a, b) != null)
                        now.Add((a, b));
                }
            foreach (var pair in now) Tell(touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D", pair);
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Tell("OnTriggerExit2D", pair);
            touching = now;
        }

        static void Tell(string message, (Collider2D a, Collider2D b) pair)
        {
            Engine.Send(pair.a.gameObject, message, pair.b);
            Engine.Send(pair.b.gameObject, message, pair.a);
        }
    }
}
