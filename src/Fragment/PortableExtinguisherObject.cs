/*
 * An ExtinguisherObject that sets DropOnMove in Awake and destroys its game object whenever a base
 * drop succeeds.
 */
using UnityEngine;

namespace Fragment
{
    public class PortableExtinguisherObject : ExtinguisherObject
    {
        void Awake()
        {
            DropOnMove = true;
        }

        public override bool Drop()
        {
            if (!base.Drop()) return false;

            Destroy(gameObject);

            return true;
        }
    }
}
