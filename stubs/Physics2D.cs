// Stand-in for the Unity engine: 2D bodies, box colliders, their contacts and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box ignores the transform's scale and rotation, unlike Unity, whose BoxCollider2D
        /// bounds follow both.
        /// </summary>
        internal Vector2 min { get { return (Vector2)transform.position + offset - size / 2; } }
        internal Vector2 max { get { return (Vector2)transform.position + offset + size / 2; } }
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody, otherRigidbody;
        public Vector2 relativeVelocity;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static BoxCollider2D[] colliders()
        {
            return Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToArray();
        }

        /// <summary>
        /// Moves each dynamic body that is not frozen, then sends the contacts that began or ended; a
        /// collider destroyed earlier in the step gets and causes no more messages.
        /// </summary>
        internal static void step(float delta_time)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.bodyType != RigidbodyType2D.Dynamic)
                    continue;
                // Bodies move only by their velocity: no gravity, drag or collision response,
                // unlike Unity, which pulls dynamic bodies down and pushes overlapping colliders
                // apart.
                Vector2 move = body.velocity * delta_time;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) move.x = 0;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) move.y = 0;
                body.transform.position += (Vector3)move;
            }
            BoxCollider2D[] all = colliders();
            HashSet<BoxCollider2D> stepping = new HashSet<BoxCollider2D>(all, ReferenceEqualityComparer.Instance);
            Func<BoxCollider2D, bool> gone = collider => !collider && stepping.Contains(collider);
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    BoxCollider2D a = all[i], b = all[j];
                    Rigidbody2D body_a = a.attachedRigidbody, body_b = b.attachedRigidbody;
                    if (a.gameObject == b.gameObject || !body_a && !body_b || body_a == body_b)
                        continue;
                    if (a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y)
                        now.Add((a, b));
                }
            }
            foreach (var (a, b) in now.Where(pair => !contacts.Contains(pair)).ToArray())
            {
                if (gone(a) || gone(b))
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    send(a, "OnTriggerEnter2D", b);
                    send(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    send(a, "OnCollisionEnter2D", collision(a, b));
                    send(b, "OnCollisionEnter2D", collision(b, a));
                }
            }
            foreach (var (a, b) in contacts.Where(pair => !now.Contains(pair)).ToArray())
            {
                if (gone(a) || gone(b))
                    continue;
                // Exit messages go only to triggers; OnCollisionExit2D and the Stay messages are
                // never sent, unlike Unity, which sends all of them.
                if (a.isTrigger || b.isTrigger)
                {
                    send(a, "OnTriggerExit2D", b);
                    send(b, "OnTriggerExit2D", a);
                }
            }
            contacts = now;
        }

        static Collision2D collision(BoxCollider2D own, BoxCollider2D other)
        {
            Rigidbody2D own_body = own.attachedRigidbody, other_body = other.attachedRigidbody;
            return new Collision2D
            {
                collider = other, otherCollider = own, rigidbody = other_body, otherRigidbody = own_body,
                relativeVelocity = (other_body ? other_body.velocity : Vector2.zero) - (own_body ? own_body.velocity : Vector2.zero)
            };
        }

        static void send(Collider2D target, string message, object argument)
        {
            if (!target || !target.gameObject.activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in target.gameObject.components.OfType<MonoBehaviour>().ToArray())
                behaviour.send(message, argument);
        }

        /// <summary>
        /// The box colliders the ray crosses within distance, nearest first; one that holds the
        /// origin is hit at distance 0.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            direction = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (BoxCollider2D box in colliders())
            {
                float near = 0, far = distance;
                bool crossed = slab(origin.x, direction.x, box.min.x, box.max.x, ref near, ref far)
                               && slab(origin.y, direction.y, box.min.y, box.max.y, ref near, ref far);
                if (crossed)
                    hits.Add(new RaycastHit2D { collider = box, distance = near, point = origin + direction * near });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1e-6f)
                return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
