/*
 * Accepts every tracking call and discards it, so callers can use a tracker even when nothing
 * should be recorded.
 */
using System.Collections.Generic;

namespace Fragment.RescueMobile.Tracking
{
    public class NullTracker : ITracker
    {
        public void StartSession(string key)
        {
        }

        public void LogEvent(string name, bool isTimed = false)
        {
        }

        /// <summary>
        /// The dictionary is never read.
        /// </summary>
        public void LogEvent(string name, Dictionary<string, string> parameters, bool isTimed = false)
        {   
        }

        public void EndTimedEvent(string eventName)
        {
        }

        public void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
        {
        }
    }
}
