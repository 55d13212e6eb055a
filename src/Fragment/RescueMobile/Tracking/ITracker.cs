/*
 * Session and event logging contract; events take a name, optional string parameters and an
 * isTimed flag, and timed events are ended by name with optional parameters.
 */
using System.Collections.Generic;


namespace Fragment.RescueMobile.Tracking
{
    public interface ITracker
    {
        void StartSession( string key );

        void LogEvent( string name, bool isTimed = false );

        void LogEvent( string name, Dictionary<string, string> parameters, 
                       bool isTimed = false );
        
        void EndTimedEvent( string eventName );
        
        void EndTimedEvent( string eventName, Dictionary<string, string> parameters );
    }
}
