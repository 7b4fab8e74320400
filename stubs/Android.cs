// Stand-in for Unity's Android bridge and the host Android activity com.asc.sdk.test.MainActivity (also the ad service).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Dispose releases nothing here: the stand-in holds no native references.
    public class AndroidJavaObject : IDisposable
    {
        public void Dispose() { }

        public void Call(string methodName, params object[] args) => AndroidHostActivity.Call(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => As<T>(AndroidHostActivity.Call(methodName, args));

        static T As<T>(object value) => value is T t ? t : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }

    // Every call is printed to stdout as "[activity] name(args)" and kept in calls as "name(args)".
    public static class AndroidHostActivity
    {
        public static bool videoReady = true;
        public static List<string> calls = new List<string>();

        static readonly AndroidJavaObject instance = new AndroidJavaObject();

        public static object Call(string name, object[] args)
        {
            string call = name + "(" + string.Join(", ", args) + ")";
            calls.Add(call);
            Console.WriteLine("[activity] " + call);
            switch (name)
            {
                case "GetInstance":
                    return instance;
                case "hasVideo":
                    return videoReady;
                case "showRewardedVideo":
                    string target = (string)args[0], method = (string)args[1];
                    Engine.Post(() => GameObject.Find(target)?.SendMessage(method, "finished"));
                    return null;
                default:
                    return null;
            }
        }
    }
}
