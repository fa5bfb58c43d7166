/*
 * Converts a native millisecond count into seconds and calls TJAds.OnWakeUp when the result
 * exceeds threshold.
 */
using VELMENEX.DevKit;
using UnityEngine;

namespace VELMENEX.SDK.TJWakeUp
{
    public class Manager : Singleton<Manager>
    {
        public float threshold;

        public void TJWakeUp_OnCallback(string str)
        {
            Debug.Log("TJWakeUp_OnCallback = " + str);

            // For example, "4500" becomes 4.5 seconds, and with a threshold of 3 this wakes. Input
            // that is not an integer makes int.Parse throw.
            float offTime = int.Parse(str) / 1000f;
            if (offTime > threshold)
            {
                Debug.Log("唤醒!");
                TJAds.OnWakeUp();
            }
        }
    }
}
