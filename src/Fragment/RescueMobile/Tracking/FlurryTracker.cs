using System.Collections.Generic;

namespace Fragment.RescueMobile.Tracking
{
    /// <summary>
    /// The game's analytics entry point. Each event is handed on to the service's tracker while
    /// tracking is enabled, and to a NullTracker while the player has switched it off. No analytics
    /// service is built in here, so the service's tracker is the DummyTracker, which writes to the log.
    /// </summary>
    public static class FlurryTracker
    {
        private const string SessionKey = "RescueMobile";

        private static readonly ITracker serviceTracker = new DummyTracker();
        private static readonly ITracker disabledTracker = new NullTracker();
        private static bool sessionStarted;

        static FlurryTracker()
        {
            TrackingEnabled = true;
        }

        public static bool TrackingEnabled { get; set; }

        private static ITracker Tracker
        {
            get { return TrackingEnabled ? serviceTracker : disabledTracker; }
        }

        /// <summary>
        /// Starts the session once, while tracking is enabled; the menu calls this each time it loads.
        /// </summary>
        public static void Init()
        {
            if (!sessionStarted && TrackingEnabled)
            {
                sessionStarted = true;
                serviceTracker.StartSession(SessionKey);
            }
        }

        public static void LogEvent(string name, bool isTimed = false)
        {
            Tracker.LogEvent(name, isTimed);
        }

        public static void LogEvent(string name, Dictionary<string, string> parameters, bool isTimed = false)
        {
            Tracker.LogEvent(name, parameters, isTimed);
        }
    }
}
