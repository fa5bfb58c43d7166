/*
 * Bridges in-app purchases to a native Android payment object. OnInit creates the object,
 * registers TJXiaomiGamecenter_OnCallback and logs in. Purchase stores the request's callback and
 * calls pay. The callback maps the first '|' field of the reply to a reward event. Quit forwards
 * to the native exit call.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;

namespace VELMENEX.SDK.TJXiaomiGamecenter
{
    using EventType = VELMENEX.DevKit.EventType;
    public class Manager : TJIap.Api, TJApp.IQuit
    {
        public string AppId;
        public string AppKey;

        AndroidJavaObject jo;

        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            // jo is assigned only here on Android. Purchase and Quit call it without a null check.
            if (Application.platform == RuntimePlatform.Android)
            {
                jo = new AndroidJavaObject("com.mi.pay.Main");
                jo.Call("init", AppId, AppKey);
                jo.Call("setCallBack", "TJDK", "TJXiaomiGamecenter_OnCallback");
                jo.Call("login");
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            DoInit();
        }

        public void TJXiaomiGamecenter_OnCallback(string str)
        {
            Debug.Log("TJXiaomiGamecenter_OnCallback = " + str);

            string res = str.Split('|')[0];
            // "0" runs 发放奖励, "1" and "-1" run 不发奖励, and any other code is ignored. For example,
            // "0|..." grants the reward.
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
            // The cast truncates, so a price of 6.9 is sent as 6.
            jo.Call("pay", (int)param.product.price);
        }

        public void Quit()
        {
            jo.Call("onExitGame");
        }
    }
}
