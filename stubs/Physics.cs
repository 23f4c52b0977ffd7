// Stand-in for the Unity engine's 2D physics: a velocity step and overlap tests between circles and
// axis-aligned boxes, with the trigger and collision messages. Only what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float angularVelocity;
        public bool freezeRotation;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask mask) => layerMask = mask;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Vector2 center => transform.position;
        internal Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal bool live => enabled && !destroyed && gameObject.activeInHierarchy;

        /// <summary>Whether the two can touch: not parts of one body, and at least one has a body.</summary>
        internal bool Meets(Collider2D other)
        {
            var body = attachedRigidbody;
            var otherBody = other.attachedRigidbody;
            return other != this && (body != null || otherBody != null) && body != otherBody && Overlaps(other);
        }

        bool Overlaps(Collider2D other)
        {
            if (this is BoxCollider2D a && other is BoxCollider2D b)
                return Math.Abs(a.center.x - b.center.x) * 2 < a.size.x + b.size.x && Math.Abs(a.center.y - b.center.y) * 2 < a.size.y + b.size.y;
            if (this is CircleCollider2D c && other is CircleCollider2D d)
                return Vector2.Distance(c.center, d.center) < c.radius + d.radius;
            var circle = this as CircleCollider2D ?? (CircleCollider2D)other;
            var box = this as BoxCollider2D ?? (BoxCollider2D)other;
            var nearest = new Vector2(Math.Clamp(circle.center.x, box.center.x - box.size.x / 2, box.center.x + box.size.x / 2),
                Math.Clamp(circle.center.y, box.center.y - box.size.y / 2, box.center.y + box.size.y / 2));
            return Vector2.Distance(nearest, circle.center) < circle.radius;
        }

        IEnumerable<Collider2D> Touching(int layerMask) =>
            Physics2D.Colliders().Where(c => (1 << c.gameObject.layer & layerMask) != 0 && Meets(c));

        public bool IsTouchingLayers(int layerMask = -1) => live && Touching(layerMask).Any();

        public int Overlap(ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            results.AddRange(Touching(contactFilter.useLayerMask ? contactFilter.layerMask : -1));
            return results.Count;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static List<Collider2D> Colliders() =>
            Engine.scene.SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.live).ToList();

        /// <summary>Moves each body by its velocity, then tells both colliders of each overlapping pair.</summary>
        internal static void Step()
        {
            foreach (var body in Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>().ToList())
                body.transform.position += (Vector3)(body.linearVelocity * Time.deltaTime);
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.Meets(b)) continue;
                    now.Add((a, b));
                    bool entered = !contacts.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (entered) Tell(a, b, "OnTriggerEnter2D", b, a);
                        Tell(a, b, "OnTriggerStay2D", b, a);
                    }
                    else if (entered)
                        Tell(a, b, "OnCollisionEnter2D", new Collision2D { collider = b }, new Collision2D { collider = a });
                }
            contacts = now;
        }

        static void Tell(Collider2D a, Collider2D b, string message, object toA, object toB)
        {
            a.gameObject.SendMessage(message, toA);
            b.gameObject.SendMessage(message, toB);
        }
    }
}
