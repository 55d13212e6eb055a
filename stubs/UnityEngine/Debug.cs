// Stand-in for Unity's Debug: Log to standard output, warnings and errors to standard error; a release build.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            // Fixed at false; Unity gives true in the Editor and in development builds.
            get { return false; }
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        /// <summary>
        /// The context is ignored; Unity links the message to it in the Console.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogWarning(object message, Object context)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
