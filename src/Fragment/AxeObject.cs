using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.CarrySystem;
using UnityEngine;

namespace Fragment
{
    /// <summary>
    /// Object wrapper for axes.
    /// Connects a carried axe to an axe.
    /// </summary>
    public class AxeObject : CarriedObject
    {
        public AudioBase axeAudio;

        void Awake()
        {
            // Carrying an axe ends as soon as the carrier moves.
            DropOnMove = true;
        }

        public Axe Axe { get; set; }

        public override bool Drop()
        {
            // When the base refuses the drop the axe stays carried. A dropped axe is destroyed,
            // not left in the world.
            if(!base.Drop())
            {
                return false;
            }

            Destroy(gameObject);

            return true;
        }
    }
}
