// Stand-in for the Unity engine: Debug logging (to standard error).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(object message) => Console.Error.WriteLine(message == null ? "Null" : message.ToString());
        public static void Log(object message) => Write(message);
        public static void LogError(object message) => Write(message);
        // As Unity prints it: "Type: message" then the stack.
        public static void LogException(Exception e)
        {
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
    }
}
