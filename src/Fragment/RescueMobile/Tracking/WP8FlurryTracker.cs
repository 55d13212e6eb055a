/*
 * Implements every tracker call as an empty method, so none of these calls logs or sends anything.
 */
using System.Collections.Generic;

namespace Fragment.RescueMobile.Tracking
{
    public class WP8FlurryTracker : ITracker
    {
        public void StartSession(string key)
        {
        }

        public void LogEvent(string name, bool isTimed = false)
        {
        }

        /// <summary>
        /// The parameters and the timed flag are accepted and ignored.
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
