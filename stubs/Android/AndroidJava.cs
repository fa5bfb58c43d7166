// Stand-in for Unity's Android bridge (AndroidJavaObject/Class/Proxy): no device or Android SDKs here; every call is recorded in AndroidJavaObject.calls and answers the default (false, 0, null; a returned Java object is another recording object) unless a test puts an answer in AndroidJavaObject.answers; a Runnable handed over (runOnUiThread) runs at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // "new com.mi.ads.Main()", "com.yumi.Main.showBanner()", "com.unity3d.player.UnityPlayer.currentActivity", ...
        public static readonly List<string> calls = new List<string>();

        // Answers by "class.method" or "class.field", e.g. answers["tj.sdk.TTAd.Act.VideoReady"] = true.
        public static readonly Dictionary<string, object> answers = new Dictionary<string, object>();

        protected string className;

        protected AndroidJavaObject()
        {
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            calls.Add("new " + Args(className, args));
        }

        T Answer<T>(string member, string call)
        {
            calls.Add(className + "." + call);
            if (answers.TryGetValue(className + "." + member, out var answer)) return (T)answer;
            // 设备返回的 Java 对象（Activity、Vibrator…）：同样只记录调用
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { className = className + "." + member } : default;
        }

        static string Args(string name, object[] args)
        {
            return name + "(" + string.Join(", ", args.Select(arg => arg ?? "null")) + ")";
        }

        public void Call(string methodName, params object[] args)
        {
            Answer<object>(methodName, Args(methodName, args));
            foreach (var run in args.OfType<AndroidJavaRunnable>()) run();
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, Args(methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Answer<object>(methodName, Args(methodName, args));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, Args(methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>(fieldName, fieldName);
        }

        /// <summary>
        /// Dispose releases nothing here, while Unity's Dispose frees the Java reference.
        /// </summary>
        public void Dispose()
        {
        }

        // The Android side's UnityPlayer.UnitySendMessage: an SDK calls back into the game by object name.
        public static void UnitySendMessage(string objectName, string methodName, string message) =>
            GameObject.all.Find(g => g.name == objectName && g.activeInHierarchy)?.SendMessage(methodName, message);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            this.className = className;
        }
    }

    // Unity 交给 Java 端的 java.lang.Runnable
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaProxy
    {
        /// <summary>
        /// javaInterface is ignored here, while in Unity the proxy implements that Java interface.
        /// </summary>
        public AndroidJavaProxy(string javaInterface)
        {
        }
    }
}
