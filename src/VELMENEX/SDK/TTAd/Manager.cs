/*
 * Connects a native Android ad object, fetched as the static instance of a Java class, to
 * TJAds.Api for banner, insert, video, full-screen video and custom insert ads. When shield is
 * set, OnInit waits for TJCfg data and initializes only if TJCfg.adOpen is true; otherwise it
 * initializes at once. ADReady picks a concrete format by asking the native side in priority order
 * and records the choice in insertType or videoType. ShowAD reads those fields, so each ShowAD
 * call depends on the ADReady call made before it for the same type. Every show stores its cloned
 * callback in a per-format field, and TTAd_OnCallback later runs events on that field.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;

namespace VELMENEX.SDK.TTAd
{
    using EventType = VELMENEX.DevKit.EventType;
    public class Manager : TJAds.Api
    {
        /// <summary>
        /// shield also gates reward3: with shield false, ADReady never reports reward3 ready.
        /// </summary>
        public bool shield;

        /// <summary>
        /// jo stays null off Android, and also when shield is set and TJCfg.adOpen is false. In
        /// those cases ADReady reports nothing ready.
        /// </summary>
        AndroidJavaObject jo;

        /// <summary>
        /// ADReady sets this to 1 for insert, 2 for native custom insert, 3 for feed custom insert,
        /// or 4 for full-screen video. Both the normal and the reward3 checks write it, so it holds
        /// the value from whichever check ran last.
        /// </summary>
        int insertType;
        /// <summary>
        /// ADReady sets this for reward1 to 1 for full-screen video or 2 for rewarded video.
        /// </summary>
        int videoType;

        CallbackInfo bannerCallback;
        CallbackInfo insertCallback;
        CallbackInfo videoCallback;
        CallbackInfo splashCallback;
        CallbackInfo fullScreenVideoCallback;
        CallbackInfo nativeCustomInsertCallback;
        CallbackInfo feedCustomInsertCallback;

        void Init()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // The using block disposes only the class handle, while the fetched instance stays
                // in jo.
                using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.TTAd.Act"))
                    jo = jc.GetStatic<AndroidJavaObject>("instance");
                jo.Call("Init");
            }
        }

        public override void OnInit()
        {
            if (shield)
            {
                // Init is deferred into this callback, so with shield set, jo stays null until
                // TJCfg data arrives.
                TJCfg.WaitForData(() =>
                {
                    if (TJCfg.adOpen)
                    {
                        Init();
                    }
                });
            }
            else
            {
                Init();
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            DoInit();
        }

        public void TTAd_OnCallback(string str)
        {
            Debug.Log("TTAd_OnCallback = " + str);

            // Messages are "Kind|event" and no prefix is stripped. A known kind with no '|' throws
            // IndexOutOfRangeException on ss[1].
            string[] ss = str.Split('|');

            string type = ss[0];
            switch (type)
            {
                // Outside Splash, these branches run callbacks without a null check. An event for
                // a format that was never shown throws NullReferenceException.
                case "Insert":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onAdShow":
                                {
                                    insertCallback.Run(EventType.曝光);
                                }
                                break;
                            case "onAdDismiss":
                                {
                                    insertCallback.Run(EventType.关闭);
                                }
                                break;
                        }
                    }
                    break;
                case "Video":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onAdShow":
                                {
                                    videoCallback.Run(EventType.曝光);
                                }
                                break;
                            case "onAdClose":
                                {
                                    videoCallback.Run(EventType.关闭);
                                }
                                break;
                            case "onVideoComplete":
                                {
                                    // 结束 drives the rewarded-video path of reward1, where ShowAD
                                    // maps it to 发放奖励.
                                    videoCallback.Run(EventType.结束);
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
                            case "onAdShow":
                                {
                                    if (splashCallback != null)
                                    {
                                        splashCallback.Run(EventType.曝光);
                                    }
                                }
                                break;
                            case "OutTime":
                            // All three failure reports map to 没有广告. Set then replaces the handler
                            // with null, so a second failure report for the same show does not run
                            // it again.
                            case "onTimeout":
                            case "onError":
                                {
                                    if (splashCallback != null)
                                    {
                                        splashCallback.Run(EventType.没有广告);
                                        splashCallback.Set(EventType.没有广告, null);
                                    }
                                }
                                break;
                            // Both skip and natural end count as 关闭, which again runs once and is
                            // then cleared.
                            case "onAdSkip":
                            case "onAdTimeOver":
                                {
                                    if (splashCallback != null)
                                    {
                                        splashCallback.Run(EventType.关闭);
                                        splashCallback.Set(EventType.关闭, null);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case "FullScreenVideo":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onAdShow":
                                {
                                    fullScreenVideoCallback.Run(EventType.曝光);
                                }
                                break;
                            case "onAdClose":
                                {
                                    // In the full-screen path of reward1, this 关闭 triggers 发放奖励.
                                    fullScreenVideoCallback.Run(EventType.关闭);
                                }
                                break;
                        }
                    }
                    break;
                case "NativeCustomInsert":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onAdShow":
                                {
                                    nativeCustomInsertCallback.Run(EventType.曝光);
                                }
                                break;
                            // The custom insert formats report closing as "dismiss", not
                            // "onAdClose".
                            case "dismiss":
                                {
                                    nativeCustomInsertCallback.Run(EventType.关闭);
                                }
                                break;
                        }
                    }
                    break;
                case "FeedCustomInsert":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onAdShow":
                                {
                                    feedCustomInsertCallback.Run(EventType.曝光);
                                }
                                break;
                            case "dismiss":
                                {
                                    feedCustomInsertCallback.Run(EventType.关闭);
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// This identifies the provider to TJAds as ttad.
        /// </summary>
        public override TJAds.Tag adTag => TJAds.Tag.ttad;

        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            if (jo == null) return false;
            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        return true;
                    }
                // The priority for normal is full-screen video, then feed custom, then native
                // custom, then plain insert. For example, if only native custom and insert are
                // ready, insertType becomes 2.
                case TJAds.Type.normal:
                    {
                        if (FullScreenVideoReady())
                        {
                            insertType = 4;
                            return true;
                        }
                        else if (FeedCustomInsertReady())
                        {
                            insertType = 3;
                            return true;
                        }
                        else if (NativeCustomInsertReady())
                        {
                            insertType = 2;
                            return true;
                        }
                        else if (InsertReady())
                        {
                            insertType = 1;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                case TJAds.Type.reward1:
                    {
                        // Rewarded video is preferred, and full-screen video is the fallback.
                        if (VideoReady())
                        {
                            videoType = 2;
                            return true;
                        }
                        else if (FullScreenVideoReady())
                        {
                            videoType = 1;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                case TJAds.Type.reward2:
                    {
                        return false;
                    }
                // This uses the same order as normal without full-screen video, and applies only
                // when shield is true.
                case TJAds.Type.reward3:
                    {
                        if (!shield)
                            return false;

                        if (FeedCustomInsertReady())
                        {
                            insertType = 3;
                            return true;
                        }
                        else if (NativeCustomInsertReady())
                        {
                            insertType = 2;
                            return true;
                        }
                        else if (InsertReady())
                        {
                            insertType = 1;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                default:
                    return false;
            }
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // Handlers added below go onto this clone. The lambdas capture it, so 发放奖励 runs on the
            // object stored for native events.
            var callback = param.cbi.Clone();

            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        // place is cast to an integer and passed to the native banner as its
                        // gravity.
                        ShowBanner(callback, (int)param.place);
                    }
                    break;
                case TJAds.Type.normal:
                    {
                        // An insertType of 0, before any ready check has run, matches no case, so
                        // nothing is shown.
                        switch (insertType)
                        {
                            case 1:
                                {
                                    ShowInsert(callback);
                                }
                                break;
                            case 2:
                                {
                                    ShowNativeCustomInsert(callback);
                                }
                                break;
                            case 3:
                                {
                                    ShowFeedCustomInsert(callback);
                                }
                                break;
                            case 4:
                                {
                                    ShowFullScreenVideo(callback);
                                }
                                break;
                        }
                    }
                    break;
                case TJAds.Type.reward1:
                    {
                        switch (videoType)
                        {
                            case 1:
                                {
                                    // Full-screen video has no completion event handled here, so
                                    // the reward is granted on close.
                                    callback.Add(EventType.关闭, () =>
                                    {
                                        callback.Run(EventType.发放奖励);
                                    });
                                    ShowFullScreenVideo(callback);
                                }
                                break;
                            case 2:
                                {
                                    // Rewarded video grants the reward on 结束, which comes from
                                    // onVideoComplete.
                                    callback.Add(EventType.结束, () =>
                                    {
                                        callback.Run(EventType.发放奖励);
                                    });
                                    ShowVideo(callback);
                                }
                                break;
                        }
                    }
                    break;
                case TJAds.Type.reward3:
                    {
                        // reward3 grants the reward on 关闭, whichever insert format ends up
                        // playing.
                        callback.Add(EventType.关闭, () =>
                        {
                            callback.Run(EventType.发放奖励);
                        });
                        switch (insertType)
                        {
                            case 1:
                                {
                                    ShowInsert(callback);
                                }
                                break;
                            case 2:
                                {
                                    ShowNativeCustomInsert(callback);
                                }
                                break;
                            case 3:
                                {
                                    ShowFeedCustomInsert(callback);
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        public override void RemoveAD(TJAds.Param param, TJAds.Type type)
        {
            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        RemoveBanner();
                    }
                    break;
            }
        }

        void ShowBanner(CallbackInfo cbi, int gravity)
        {
            jo.Call("ShowBanner", gravity);
            // Banner 曝光 is raised immediately rather than from a native event.
            if (cbi != null)
                cbi.Run(EventType.曝光);
        }

        void RemoveBanner()
        {
            jo.Call("RemoveBanner");
        }

        void ShowInsert(CallbackInfo cbi)
        {
            // Each show stores its callback before the native call so that events it raises find
            // the right object. A new show of the same format replaces the previous callback.
            insertCallback = cbi;
            jo.Call("ShowInsert");
        }

        bool InsertReady()
        {
            // Ready checks ask the native object synchronously on every call.
            return jo.Call<bool>("InsertReady");
        }

        void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("ShowVideo");
        }

        bool VideoReady()
        {
            return jo.Call<bool>("VideoReady");
        }

        void ShowSplash(CallbackInfo cbi)
        {
            splashCallback = cbi;
            jo.Call("ShowSplash");
        }

        void ShowFullScreenVideo(CallbackInfo cbi)
        {
            fullScreenVideoCallback = cbi;
            jo.Call("ShowFullScreenVideo");
        }

        bool FullScreenVideoReady()
        {
            return jo.Call<bool>("FullScreenVideoReady");
        }

        void ShowNativeCustomInsert(CallbackInfo cbi)
        {
            nativeCustomInsertCallback = cbi;
            jo.Call("ShowNativeCustomInsert");
        }

        bool NativeCustomInsertReady()
        {
            return jo.Call<bool>("NativeCustomInsertReady");
        }

        void ShowFeedCustomInsert(CallbackInfo cbi)
        {
            feedCustomInsertCallback = cbi;
            jo.Call("ShowFeedCustomInsert");
        }

        bool FeedCustomInsertReady()
        {
            return jo.Call<bool>("FeedCustomInsertReady");
        }
    }
}
