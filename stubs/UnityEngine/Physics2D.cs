// Stands in for Unity's 2D physics: bodies move under forces and damping, and overlapping colliders
// get trigger and collision messages. There is no collision response: bodies pass through.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float linearDamping;
        private Vector2 force;

        public float linearVelocityX
        {
            get => linearVelocity.x;
            set => linearVelocity.x = value;
        }

        public float linearVelocityY
        {
            get => linearVelocity.y;
            set => linearVelocity.y = value;
        }

        /// <summary>
        /// The force is added up for the next step; the mass is 1.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            this.force += force;
        }

        internal void Step(float dt)
        {
            linearVelocity += force * dt;
            linearVelocity *= 1 / (1 + dt * linearDamping);
            force = Vector2.zero;
            transform.position += (Vector3)(linearVelocity * dt);
        }
    }

    /// <summary>
    /// An axis-aligned shape centred on the object's position plus the offset.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        internal Vector2 center => (Vector2)transform.position + offset;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct ContactPoint2D
    {
        public Collider2D otherCollider { get; internal set; }
    }

    internal static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Moves every body, then tests each pair of enabled colliders of which at least one
        /// object has a body: a trigger pair gets OnTriggerEnter2D as the overlap begins and
        /// OnTriggerStay2D while it lasts, any other pair OnCollisionEnter2D as the contact begins, whose contact's otherCollider is the receiver's own.
        /// </summary>
        internal static void Step()
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject gameObject in Engine.objects.ToArray())
            {
                if (gameObject.active)
                {
                    gameObject.GetComponent<Rigidbody2D>()?.Step(Time.deltaTime);
                    colliders.AddRange(gameObject.GetComponents<Collider2D>());
                }
            }
            var touching = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    bool body = a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null;
                    if (a.enabled && b.enabled && a.gameObject != b.gameObject && body && Overlap(a, b))
                    {
                        touching.Add((a, b));
                    }
                }
            }
            var previous = contacts;
            contacts = new HashSet<(Collider2D, Collider2D)>(touching);
            foreach (var (a, b) in touching)
            {
                if (!a.enabled || !b.enabled || !a.gameObject.active || !b.gameObject.active)
                {
                    continue;
                }
                bool begins = !previous.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    string message = begins ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                    Engine.Send(a.gameObject, message, b);
                    Engine.Send(b.gameObject, message, a);
                }
                else if (begins)
                {
                    Engine.Send(a.gameObject, "OnCollisionEnter2D", Contact(a));
                    Engine.Send(b.gameObject, "OnCollisionEnter2D", Contact(b));
                }
            }
        }

        private static Collision2D Contact(Collider2D own)
        {
            return new Collision2D { contacts = new[] { new ContactPoint2D { otherCollider = own } } };
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                (a, b) = (b, a);
            }
            Vector2 d = b.center - a.center;
            if (a is CircleCollider2D circle)
            {
                if (b is CircleCollider2D other)
                {
                    return d.magnitude < circle.radius + other.radius;
                }
                Vector2 half = ((BoxCollider2D)b).size * 0.5f;
                var nearest = new Vector2(Math.Clamp(-d.x, -half.x, half.x), Math.Clamp(-d.y, -half.y, half.y));
                return (nearest + d).magnitude < circle.radius;
            }
            Vector2 reach = (((BoxCollider2D)a).size + ((BoxCollider2D)b).size) * 0.5f;
            return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y;
        }
    }
}
