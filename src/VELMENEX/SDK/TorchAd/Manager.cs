/*
 * Connects a native Android ad object, fetched as the static instance of a Java class, to
 * TJAds.Api for banner, insert and rewarded video. OnInit only fetches that instance, and ready
 * checks and shows then call it directly. ShowAD clones the request's callback, adds reward
 * handlers, and stores the clone in insertCallback or videoCallback. TorchAd_OnCallback runs
 * events on those fields when the native side reports "kind|event" strings with lowercase kinds.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;

namespace VELMENEX.SDK.TorchAd
{
    using EventType = VELMENEX.DevKit.EventType;
    public class Manager : TJAds.Api
    {
        /// <summary>
        /// jo is null off Android, and ADReady then reports nothing ready.
        /// </summary>
        AndroidJavaObject jo;

        CallbackInfo bannerCallback;
        CallbackInfo insertCallback;
        CallbackInfo videoCallback;

        public override void OnInit()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // The using block disposes only the class handle, while the instance stays in jo.
                using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.TorchAd.Act"))
                    jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            DoInit();
        }

        public void TorchAd_OnCallback(string str)
        {
            Debug.Log("TorchAd_OnCallback = " + str);

            // No prefix is stripped. A known kind without '|' throws IndexOutOfRangeException on
            // ss[1].
            string[] ss = str.Split('|');

            string type = ss[0];
            switch (type)
            {
                case "insert":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            // These branches run callbacks without a null check, so an event that
                            // arrives before the matching show throws NullReferenceException.
                            case "onAdShow":
                                {
                                    insertCallback.Run(EventType.曝光);
                                }
                                break;
                            case "onAdClose":
                                {
                                    insertCallback.Run(EventType.关闭);
                                }
                                break;
                        }
                    }
                    break;
                case "video":
                    {
                        type = ss[1];
                        switch (type)
                        {
                            case "onAdVideoPlay":
                                {
                                    videoCallback.Run(EventType.曝光);
                                }
                                break;
                            case "onAdClose":
                                {
                                    videoCallback.Run(EventType.关闭);
                                }
                                break;
                            // Completion maps to 结束, which reward1 turns into 发放奖励.
                            case "isPlayCompletion":
                                {
                                    videoCallback.Run(EventType.结束);
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Banner is always ready. normal and reward3 both depend on insert readiness, reward1
        /// depends on video readiness, and reward2 and unknown types report false.
        /// </summary>
        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            if (jo == null) return false;
            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        return true;
                    }
                case TJAds.Type.normal:
                    {
                        return InsertReady();
                    }
                case TJAds.Type.reward1:
                    {
                        return VideoReady();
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
            // Handlers go onto this clone, and the lambdas capture it, so 发放奖励 runs on the object
            // stored for native events.
            var callback = param.cbi.Clone();

            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        // place is cast to an integer and passed as the banner gravity.
                        ShowBanner(callback, (int)param.place);
                    }
                    break;
                case TJAds.Type.normal:
                    {
                        ShowInsert(callback);
                    }
                    break;
                case TJAds.Type.reward1:
                    {
                        // The 结束 handler is added after ShowVideo has stored this same object, so
                        // a later completion event still runs it.
                        ShowVideo(callback);

                        callback.Add(EventType.结束, () =>
                        {
                            callback.Run(EventType.发放奖励);
                        });
                    }
                    break;
                case TJAds.Type.reward3:
                    {
                        // reward3 plays an insert and grants the reward on 关闭.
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
            jo.Call("RemoveBanner");
        }

        void ShowBanner(CallbackInfo cbi, int gravity)
        {
            jo.Call("ShowBanner", gravity);
            // Banner 曝光 is raised immediately after the native call.
            if (cbi != null)
                cbi.Run(EventType.曝光);
        }

        bool InsertReady()
        {
            return jo.Call<bool>("InsertReady");
        }

        void ShowInsert(CallbackInfo cbi)
        {
            // The callback is stored before the native call, and a new show replaces the earlier
            // callback.
            insertCallback = cbi;
            jo.Call("ShowInsert");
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
    }
}
