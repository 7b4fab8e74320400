// Stand-in for the Unity engine: Debug logging (to standard error).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(object message) => Console.Error.WriteLine(message == null ? "Null" : message.ToString());
        public static void Log(object message) => Write(message);
        public static void Log(object message, Object context) => Write(message);
        public static void LogWarning(object message) => Write(message);
        public static void LogWarning(object message, Object context) => Write(message);
        public static void LogError(object message) => Write(message);
        public static void LogError(object message, Object context) => Write(message);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(string.Format(format, args));
        // As Unity prints it: "Type: message" then the stack.
        public static void LogException(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
        public static void LogException(Exception e, Object context) => LogException(e);
    }
}
