/*
 * Handles in-app purchases through the Unity activity itself. OnInit looks up the current
 * activity, registers TJYYBao_OnCallback, initializes with midasAppkey and logs in as a guest.
 * Purchase stores one pending callback and calls pay. The first '|' field of the reply selects
 * 发放奖励 for "0" or 不发奖励 for "1" and "-1". Other codes are ignored.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;

namespace VELMENEX.SDK.TJYYBao
{
    using EventType = VELMENEX.DevKit.EventType;
    public class Manager : TJIap.Api
    {
        public string midasAppkey;

        AndroidJavaObject jo;

        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // The using block disposes only the class handle, while the activity object stays
                // in jo.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("setCallBack", "TJDK", "TJYYBao_OnCallback");
                jo.Call("init", midasAppkey, new UnityScreenCaptureHelper());
                jo.Call("login_guest");
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            DoInit();
        }

        public void TJYYBao_OnCallback(string str)
        {
            Debug.Log("TJYYBao_OnCallback = " + str);

            string res = str.Split('|')[0];
            switch (res)
            {
                case "0":
                    {
                        if (purchaseCallback != null)
                            purchaseCallback.Run(EventType.发放奖励);
                    }
                    break;
                case "1":
                case "-1":
                    {
                        if (purchaseCallback != null)
                            purchaseCallback.Run(EventType.不发奖励);
                    }
                    break;
            }
        }

        public override void Purchase(TJIap.Param param)
        {
            purchaseCallback = param.cbi;
            // The price is multiplied by 10, truncated and sent as text. A price of 6 becomes
            // "60", and 0.99 becomes 9.9 and then "9".
            jo.Call("pay", $"{(int)(param.product.price * 10)}", param.product.name, param.product.description);
        }
    }
}
