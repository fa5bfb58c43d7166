/*
 * Connects a native Android ad object to the TJAds.Api interface for banner, insert and splash
 * ads. Start calls DoInit. OnInit builds the Java object, registers TJXiaomiAd_OnCallback as the
 * target for its messages, and passes in the configured ID strings. ShowAD clones the request's
 * callback, may attach a reward handler, and stores the clone in insertCallback or splashCallback
 * before asking the native side to show. Native events come back as strings to
 * TJXiaomiAd_OnCallback, which runs events on whichever callback was stored last. Only one pending
 * insert and one pending splash are tracked at a time.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;

namespace VELMENEX.SDK.TJXiaomiAd
{
    using EventType = VELMENEX.DevKit.EventType;
    public class Manager : TJAds.Api
    {
        public string appID;
        public string banner;
        public string 插屏;
        public string 开屏;

        /// <summary>
        /// This is assigned only in OnInit. ADReady, ShowAD and RemoveAD call through it without a
        /// null check, so they rely on OnInit having already run.
        /// </summary>
        AndroidJavaObject jo;

        CallbackInfo insertCallback;
        CallbackInfo splashCallback;

        public override void OnInit()
        {
            jo = new AndroidJavaObject("com.mi.ads.Main");
            // The method name passed here matches TJXiaomiAd_OnCallback, so the two must be
            // renamed together.
            jo.Call("setCallBack", "TJDK", "TJXiaomiAd_OnCallback");
            jo.Call("init", appID);
            jo.Call("initBanner", banner, 0, 0);
            jo.Call("initInsert", 插屏);
            jo.Call("initSplash", 开屏);
        }
        // Start is called before the first frame update
        void Start()
        {
            DoInit();
        }

        public void TJXiaomiAd_OnCallback(string str)
        {
            Debug.Log("TJXiaomiAd_OnCallback = " + str);

            // IndexOf returns -1 when there is no '=', which makes valueStart 0 and keeps the text
            // whole. "x=Insert|onNoAD" becomes "Insert|onNoAD". A trailing '=' gives valueStart
            // equal to Length and also leaves the text unchanged.
            int valueStart = str.IndexOf('=') + 1;
            if (valueStart > 0 && valueStart < str.Length)
            {
                str = str.Substring(valueStart);
            }

            // Every known kind reads ss[1], so a message such as "Insert" with no '|' throws
            // IndexOutOfRangeException. Unknown kinds fall through untouched.
            string[] ss = str.Split('|');

            string type = ss[0];
            switch (type)
            {
                // Banner events are matched but ignored, because ShowBanner reports the banner's
                // 曝光 itself.
                case "Banner":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onADReceive":
                            case "onNoAD":
                            case "onADExposure":
                                {
                                }
                                break;
                        }
                    }
                    break;
                case "Insert":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onADReceive":
                                {
                                }
                                break;
                            case "onNoAD":
                                {
                                    // insertCallback is null until the first insert show, so
                                    // insert events that arrive before then do nothing.
                                    if (insertCallback != null)
                                    {
                                        insertCallback.Run(EventType.没有广告);
                                    }
                                }
                                break;
                            case "onADExposure":
                                {
                                    if (insertCallback != null)
                                    {
                                        // After 曝光 runs, Set replaces that entry with null, so a
                                        // repeated exposure report for the same show does not run
                                        // it again.
                                        insertCallback.Run(EventType.曝光);
                                        insertCallback.Set(EventType.曝光, null);
                                    }
                                }
                                break;
                            case "onADClosed":
                                {
                                    if (insertCallback != null)
                                    {
                                        // For reward3, this 关闭 also runs the 发放奖励 handler that
                                        // ShowAD attached.
                                        insertCallback.Run(EventType.关闭);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case "Splash":
                    {
                        type = ss[1];
                        // Splash has no close branch here, which is why reward1 grants its reward
                        // on exposure instead.
                        switch (type)
                        {
                            case "onADReceive":
                                {
                                }
                                break;
                            case "onNoAD":
                                {
                                    if (splashCallback != null)
                                    {
                                        splashCallback.Run(EventType.没有广告);
                                    }
                                }
                                break;
                            case "onADExposure":
                                {
                                    if (splashCallback != null)
                                    {
                                        splashCallback.Run(EventType.曝光);
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only the insert check asks the native object. Banner and reward1 report true
        /// unconditionally, while reward2 and unknown types report false. reward3 shares insert
        /// readiness because ShowAD plays it as an insert.
        /// </summary>
        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        return BannerReady();
                    }
                case TJAds.Type.normal:
                    {
                        return InsertReady();
                    }
                case TJAds.Type.reward1:
                    {
                        return true;
                    }
                case TJAds.Type.reward2:
                    {
                        return false;
                    }
                case TJAds.Type.reward3:
                    {
                        return InsertReady();
                    }
                default:
                    return false;
            }
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // Handlers below are added to this clone. The lambdas capture it, so 发放奖励 runs on the
            // same object that native events later reach.
            var callback = param.cbi.Clone();
            // reward2 and other types have no case, so nothing is shown and no callback is stored.
            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        ShowBanner(callback);
                    }
                    break;
                case TJAds.Type.normal:
                    {
                        ShowInsert(callback);
                    }
                    break;
                case TJAds.Type.reward1:
                    {
                        // The reward is tied to splash exposure, so it fires as soon as the splash
                        // is reported shown.
                        callback.Add(EventType.曝光, () =>
                        {
                            callback.Run(EventType.发放奖励);
                        });
                        ShowSplash(callback);
                    }
                    break;
                case TJAds.Type.reward3:
                    {
                        // Here the reward waits until the insert is closed.
                        callback.Add(EventType.关闭, () =>
                        {
                            callback.Run(EventType.发放奖励);
                        });
                        ShowInsert(callback);
                    }
                    break;
            }
        }

        public override void RemoveAD(TJAds.Param param, TJAds.Type type)
        {
            // Only banners can be removed. Other types are ignored.
            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        RemoveBanner();
                    }
                    break;
            }
        }

        bool BannerReady()
        {
            return true;
        }

        void RemoveBanner()
        {
            jo.Call("closeBanner");
        }

        void ShowBanner(CallbackInfo cbi)
        {
            jo.Call("showBanner");

            // Banner 曝光 is raised right after the native call rather than from a native event.
            if (cbi != null)
                cbi.Run(EventType.曝光);
        }

        bool InsertReady()
        {
            // Insert readiness is asked of the native object fresh on every call.
            return jo.Call<bool>("isInsertReady");
        }

        void ShowInsert(CallbackInfo cbi)
        {
            // The callback is stored before the native call so that events raised by showInsert
            // find it. A new show replaces the previous callback.
            insertCallback = cbi;

            jo.Call("showInsert");
        }

        void ShowSplash(CallbackInfo cbi)
        {
            splashCallback = cbi;

            jo.Call("showSplash");
        }
    }
}
