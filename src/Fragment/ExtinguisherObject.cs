using Fragment.RescueMobile.CarrySystem;

namespace Fragment
{
    /// <summary>
    /// Object wrapper for extinguishers.
    /// Connects a carried extingusher to an extinguisher.
    /// </summary>
    public class ExtinguisherObject : CarriedObject
    {
        /// <summary>
        /// Carried wrapper that links to its Extinguisher.
        /// </summary>
        public Extinguisher Extinguisher { get; set; }
    }
}
