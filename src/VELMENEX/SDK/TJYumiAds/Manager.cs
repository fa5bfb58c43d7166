/*
 * Connects a static native Android ad class to TJAds.Api for banner, insert and splash ads. Setup
 * runs directly in Start: the class handle is created, TJYumiAds_OnCallback is registered, and
 * each format is initialized with its key. ShowAD clones the request's callback, attaches reward
 * handlers for reward types, and stores the clone per format. Native event strings then run events
 * on the stored insert or splash callback. Readiness is decided locally rather than asked of the
 * native side.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;

namespace VELMENEX.SDK.TJYumiAds
{
    using EventType = VELMENEX.DevKit.EventType;
    public class Manager : TJAds.Api
    {
        public string BannerKey;
        public string SplashKey;
        public string InsertKey;

        /// <summary>
        /// jc is null until Start runs, and ADReady reports nothing ready before then.
        /// </summary>
        AndroidJavaClass jc;

        CallbackInfo insertCallback;
        CallbackInfo splashCallback;

        void Start()
        {
            jc = new AndroidJavaClass("com.yumi.Main");
            // The second string matches TJYumiAds_OnCallback, so the two must be renamed together.
            jc.CallStatic("setCallBack", "TJDK", "TJYumiAds_OnCallback");
            jc.CallStatic("initBanner", BannerKey, 0);
            jc.CallStatic("initInsert", InsertKey);
            jc.CallStatic("initSplash", SplashKey);
        }

        public void TJYumiAds_OnCallback(string str)
        {
            Debug.Log("TJYumiAds_OnCallback = " + str);

            // This strips any "name=" prefix, so "ad=Splash|onADClosed" becomes
            // "Splash|onADClosed". With no '=' or with a trailing '=', the text is kept as it is.
            int valueStart = str.IndexOf('=') + 1;
            if (valueStart > 0 && valueStart < str.Length)
            {
                str = str.Substring(valueStart);
            }

            // Every known kind reads ss[1], so a known kind with no '|' throws
            // IndexOutOfRangeException.
            string[] ss = str.Split('|');

            string type = ss[0];
            switch (type)
            {
                // Banner, IncentInsert and Native events are listed only to be ignored.
                case "Banner":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onADReceive":
                            case "onNoAD":
                            case "onADExposure":
                            case "onADClicked":
                            case "onADClosed":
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
                                    // insertCallback stays null until the first ShowInsert, so
                                    // earlier insert events do nothing.
                                    if (insertCallback != null)
                                    {
                                        insertCallback.Run(EventType.没有广告);
                                    }
                                }
                                break;
                            case "onADOpened":
                                {
                                }
                                break;
                            case "onADExposure":
                                {
                                    if (insertCallback != null)
                                    {
                                        insertCallback.Run(EventType.曝光);
                                        // This takes the same two steps as ShowInsert: 曝光 runs,
                                        // then Set replaces it with null.
                                        insertCallback.Set(EventType.曝光, null);
                                    }
                                }
                                break;
                            case "onADClicked":
                                {
                                }
                                break;
                            case "onADClosed":
                                {
                                    if (insertCallback != null)
                                    {
                                        // For reward3, this 关闭 also runs the attached 发放奖励
                                        // handler.
                                        insertCallback.Run(EventType.关闭);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case "IncentInsert":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onADReceive":
                            case "onNoAD":
                            case "onADOpened":
                            case "onADExposure":
                            case "onADClicked":
                            case "onADClosed":
                                {
                                }
                                break;
                        }
                    }
                    break;
                case "Splash":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            // Splash handles exposure, close and no-ad. onADReceive has no case,
                            // so it is ignored.
                            case "onADExposure":
                                {
                                    if (splashCallback != null)
                                    {
                                        splashCallback.Run(EventType.曝光);
                                    }
                                }
                                break;
                            case "onADClicked":
                                {
                                }
                                break;
                            case "onADClosed":
                                {
                                    if (splashCallback != null)
                                    {
                                        // For reward1, the reward handler runs here, when the
                                        // splash closes.
                                        splashCallback.Run(EventType.关闭);
                                    }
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
                        }
                    }
                    break;
                case "Native":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onADReceive":
                            case "onNoAD":
                            case "onADOpened":
                            case "onADExposure":
                            case "onADClicked":
                            case "onADClosed":
                            case "onADError":
                                {
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Apart from the jc check, readiness is fixed. Banner, normal and reward1 are always true.
        /// reward2, reward3 and unknown types are always false.
        /// </summary>
        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            if (jc == null) return false;
            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        return true;
                    }
                case TJAds.Type.normal:
                    {
                        return true;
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
                        return false;
                    }
                default:
                    return false;
            }
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // Handlers are added to this clone, and the lambdas capture it, so 发放奖励 runs on the
            // object that native events reach.
            var callback = param.cbi.Clone();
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
                        // reward1 plays a splash and grants the reward when the splash reports 关闭.
                        callback.Add(EventType.关闭, () =>
                        {
                            callback.Run(EventType.发放奖励);
                        });
                        ShowSplash(callback);
                    }
                    break;
                // reward3 plays an insert and grants the reward on 关闭. reward2 and other types
                // show nothing.
                case TJAds.Type.reward3:
                    {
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
            // Only banners can be removed.
            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        RemoveBanner();
                    }
                    break;
            }
        }

        void RemoveBanner()
        {
            jc.CallStatic("closeBanner");
        }

        void ShowBanner(CallbackInfo cbi)
        {
            jc.CallStatic("showBanner");

            // Banner 曝光 is raised immediately after the native call.
            if (cbi != null)
                cbi.Run(EventType.曝光);
        }

        void ShowInsert(CallbackInfo cbi)
        {
            insertCallback = cbi;

            jc.CallStatic("showInsert");

            // 曝光 is raised right after showInsert instead of waiting for onADExposure, and then
            // Set replaces it with null. The onADExposure branch repeats the same two steps.
            if (insertCallback != null)
            {
                insertCallback.Run(EventType.曝光);
                insertCallback.Set(EventType.曝光, null);
            }
        }

        void ShowSplash(CallbackInfo cbi)
        {
            // The callback is stored before the native call so that events raised by showSplash
            // find it.
            splashCallback = cbi;

            jc.CallStatic("showSplash");
        }
    }
}
