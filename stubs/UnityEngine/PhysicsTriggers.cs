// Stand-in for Unity's physics step: trigger and collision enter/stay/exit messages found by overlap tests each fixed step.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class PhysicsTriggers
    {
        private sealed class Contact
        {
            public Collider a;
            public Collider b;
            public bool trigger;
        }

        private static Dictionary<long, Contact> s_Previous = new Dictionary<long, Contact>();

        [ModuleInitializer]
        internal static void Register()
        {
            UnityHost.FixedStep += Step;
        }

        internal static void Clear()
        {
            s_Previous = new Dictionary<long, Contact>();
        }

        /// <summary>A CharacterController moves like a kinematic body: it counts as a body for triggers.</summary>
        private static bool HasBody(Collider c)
        {
            return c is CharacterController || (object)c.attachedRigidbody != null;
        }

        private static long Key(Collider a, Collider b)
        {
            return ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID();
        }

        internal static void Step()
        {
            List<Collider> colliders = Physics.LiveColliders();
            Bounds[] bounds = new Bounds[colliders.Count];
            ColliderShape[] shapes = new ColliderShape[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                shapes[i] = colliders[i].GetWorldShape();
                bounds[i] = shapes[i].GetBounds();
            }

            Dictionary<long, Contact> current = new Dictionary<long, Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if ((object)a.gameObject == (object)b.gameObject)
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger)
                    {
                        if (!HasBody(a) && !HasBody(b))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Here any rigidbody on either side is enough for collision messages,
                        // kinematic or not. Unity sends OnCollision messages only when at least
                        // one of the two has a non-kinematic rigidbody, so a kinematic body
                        // touching a static or kinematic collider gets none there.
                        Rigidbody bodyA = a.attachedRigidbody;
                        Rigidbody bodyB = b.attachedRigidbody;
                        if (((object)bodyA == null && (object)bodyB == null) || ((object)bodyA != null && (object)bodyA == (object)bodyB))
                        {
                            continue;
                        }
                    }
                    if (!bounds[i].Intersects(bounds[j]) || !ColliderShape.Overlap(shapes[i], shapes[j]))
                    {
                        continue;
                    }
                    if (a.GetInstanceID() > b.GetInstanceID())
                    {
                        Collider swap = a;
                        a = b;
                        b = swap;
                    }
                    Contact contact = new Contact();
                    contact.a = a;
                    contact.b = b;
                    contact.trigger = trigger;
                    current[Key(a, b)] = contact;
                }
            }

            Dictionary<long, Contact> previous = s_Previous;
            s_Previous = current;
            foreach (KeyValuePair<long, Contact> pair in current)
            {
                Contact before;
                bool stays = previous.TryGetValue(pair.Key, out before) && before.trigger == pair.Value.trigger;
                Send(pair.Value, stays ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<long, Contact> pair in previous)
            {
                Contact contact = pair.Value;
                if (current.ContainsKey(pair.Key) && current[pair.Key].trigger == contact.trigger)
                {
                    continue;
                }
                // As in Unity, a destroyed, deactivated or disabled collider gets no exit message.
                if (contact.a.isDestroyed || contact.b.isDestroyed || contact.a.gameObject.isDestroyed || contact.b.gameObject.isDestroyed
                    || !contact.a.enabled || !contact.b.enabled
                    || !contact.a.gameObject.activeInHierarchy || !contact.b.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Send(contact, "Exit");
            }
        }

        private static void Send(Contact contact, string phase)
        {
            if (contact.trigger)
            {
                SendTo(contact.a, "OnTrigger" + phase, contact.b);
                SendTo(contact.b, "OnTrigger" + phase, contact.a);
            }
            else
            {
                SendTo(contact.a, "OnCollision" + phase, new Collision(contact.b));
                SendTo(contact.b, "OnCollision" + phase, new Collision(contact.a));
            }
        }

        /// <summary>To the collider's object, and to its rigidbody's object when that is another one.</summary>
        private static void SendTo(Collider receiver, string message, object argument)
        {
            if (receiver.isDestroyed || (object)receiver.gameObject == null || receiver.gameObject.isDestroyed)
            {
                return;
            }
            SendSafely(receiver.gameObject, message, argument);
            Rigidbody body = receiver.attachedRigidbody;
            if ((object)body != null && (object)body.gameObject != (object)receiver.gameObject && !body.gameObject.isDestroyed)
            {
                SendSafely(body.gameObject, message, argument);
            }
        }

        private static void SendSafely(GameObject target, string message, object argument)
        {
            try
            {
                target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }
}
