/*
 * Implements the tracker by writing each call to the Unity console as rich text. Each entry has a
 * bold green prefix, event names appear in green, and parameters are appended as key-value pairs.
 */
using System.Collections.Generic;
using System.Text;
using Fragment.Utility.RichTextExtensions;
using UnityEngine;

namespace Fragment.RescueMobile.Tracking
{
    public class DummyTracker : ITracker
    {
        private const TextColor EventColor = TextColor.Green;
        /// <summary>
        /// Built once for all instances, since the prefix never changes.
        /// </summary>
        private static readonly string LogPrefix = RichText.Color(RichText.Bold("TRACKING: "), TextColor.Green);

        public void StartSession(string key)
        {
            LogTracking("Session started (" + key + ")");
        }

        public void LogEvent(string name, bool isTimed = false)
        {
            // The isTimed flag only changes the wording; nothing records that the event is open.
            if (isTimed) LogTracking("Started timed event " + RichText.Color(name, TextColor.Green));
            else LogTracking("Logged event " + RichText.Color(name, TextColor.Green));
        }

        public void LogEvent(string name, Dictionary<string, string> parameters, bool isTimed = false)
        {
            var logText = isTimed ? "Started timed event " : "Logged event ";
            logText += RichText.Color(name, TextColor.Green);
            logText = AddParameters(logText, parameters);
            LogTracking(logText);
        }

        public void EndTimedEvent(string eventName)
        {
            // Ending an event that was never started is logged the same way.
            LogTracking("Ended timed event " + RichText.Color(eventName, TextColor.Green));
        }

        public void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
        {
            var logText = "Ended timed event " + RichText.Color(eventName, TextColor.Green);
            logText = AddParameters(logText, parameters);
            LogTracking(logText);
        }

        private static void LogTracking(string logEntry)
        {
            Debug.Log(LogPrefix + logEntry);
        }

        /// <summary>
        /// Parameters {a: 1, b: 2} turn "Logged event X" into "Logged event X ( a: 1, b: 2 )". An
        /// empty dictionary leaves "X (  )", and a null dictionary throws in the foreach.
        /// </summary>
        private static string AddParameters(string orig, Dictionary<string, string> parameters)
        {
            var strBldr = new StringBuilder(orig);
            strBldr.Append(" ( ");
            var first = true;
            foreach (var pair in parameters)
            {
                if (!first) { strBldr.Append(", "); }

                strBldr.Append(pair.Key + ": " + pair.Value);
                first = false;
            }
            strBldr.Append(" )");
            return strBldr.ToString();
        }
    }
}
