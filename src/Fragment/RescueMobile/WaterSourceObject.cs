/*
 * Base for objects with a pipe connection point: subclasses supply WaterSource, call
 * RegisterEventHandlers once it exists, and override OnConnectionStatusChanged to react when a
 * pipe connects or disconnects.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// Something that has a water pipe attached to it.
    /// </summary>
    public abstract class WaterSourceObject : GuiHighlightableObject
    {
        protected virtual void OnConnectionStatusChanged()
        {}

        protected virtual void OnDestroy()
        {
            UnregisterEventHandlers();
        }

        protected virtual void RegisterEventHandlers()
        {
            // Unsubscribing first means calling this again does not double the handlers.
            UnregisterEventHandlers();
            WaterSource.Connected += OnConnectionStatusChanged;
            WaterSource.Disconnected += OnConnectionStatusChanged;
        }

        protected virtual void UnregisterEventHandlers()
        {
            if (WaterSource != null)
            {
                WaterSource.Connected -= OnConnectionStatusChanged;
                WaterSource.Disconnected -= OnConnectionStatusChanged;
            }
        }

        public abstract ExtinguishantConnectionPoint WaterSource
        {
            get;
        }
    }
}
