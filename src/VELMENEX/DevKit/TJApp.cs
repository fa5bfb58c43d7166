/*
 * Shows text as a short toast on Android or logs it on other platforms. It quits through a
 * registered IQuit, or through Application.Quit when there is none.
 */
using UnityEngine;

namespace VELMENEX.DevKit
{
    public static class TJApp
    {
        public interface IQuit
        {
            void Quit();
        }

        public static string channel = "unknown";

        // Set by VELMENEX.DevKit.TJIap.Api when the store is an IQuit (the Xiaomi game center).
        internal static IQuit quit;

        public static void ShowToast(string text)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                    // Toast 只能在界面线程上建
                    activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {
                        using (var toast = new AndroidJavaClass("android.widget.Toast"))
                            toast.CallStatic<AndroidJavaObject>("makeText", activity, text, 0)?.Call("show");
                    }));
                }
            }
            else
            {
                Debug.Log("Toast: " + text);
            }
        }

        public static void Quit()
        {
            // Casting to Unity's Object brings in its null check, so an IQuit that is destroyed,
            // or is not a Unity Object, falls back to Application.Quit.
            if (quit as Object != null)
                quit.Quit();
            else
                Application.Quit();
        }
    }
}
