/*
 * Wraps the Android telephony system service, fetched from the Unity player's current activity, to
 * read the device ID.
 */
using UnityEngine;

public class TelephonyManager
{
    private AndroidJavaObject telephonyManager;

    private AndroidJavaObject currentActivity => UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

    private AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

    /// <summary>
    /// Field initializers run before this body, so UnityPlayerClass is already set when
    /// currentActivity is read.
    /// </summary>
    public TelephonyManager()
    {
        telephonyManager = currentActivity.Call<AndroidJavaObject>("getSystemService", "phone");
    }

    public string getDeviceId()
    {
        return telephonyManager.Call<string>("getDeviceId");
    }
}
