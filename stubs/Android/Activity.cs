// Stands in for the Android side: AndroidJavaClass/AndroidJavaObject and the activity, which records calls and answers via Host.QueueMessage.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    public static class Activity
    {
        // the GameObject that Komunikacija's scripts are on
        const string Receiver = "Komunikacija";

        public static string NetStatus = "NEMA";
        public static List<string> Calls = new List<string>();

        internal static void Call(string method, object[] args)
        {
            string line = method + "(" + string.Join(", ", args ?? new object[0]) + ")";
            Calls.Add(line);
            Console.WriteLine("Activity: " + line);
            if (method == "UnityStartedAndroidStudio")
            {
                Host.QueueMessage(Receiver, "Ima_Net", NetStatus);
            }
            else if (method == "Reklame")
            {
                // no interstitial exists here: it closes at once and the game goes on
                Host.QueueMessage(Receiver, "InterstitialClosed", "");
                Host.QueueMessage(Receiver, "ContinueExecution", args.Length > 1 ? Convert.ToString(args[1]) ?? "" : "");
            }
        }
    }
}

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected string className;

        /// <summary>
        /// Creates no Java object and ignores args, unlike Unity, which constructs the named Java
        /// class with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            if (className == "currentActivity")
            {
                Android.Activity.Call(methodName, args);
            }
            else
            {
                Android.Activity.Call(className + "." + methodName, args);
            }
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("currentActivity");
            }
            // Any other static field gives default(T) here, unlike Unity, which reads the Java
            // field.
            return default(T);
        }
    }
}
