/*
 * Routes ad requests to registered ad network components. Each Api subclass adds itself to a
 * shared list in Awake. ShowAD asks the networks in registration order, and the first that reports
 * ready shows the ad. Destroyed components are dropped from the list before each lookup.
 * RemoveBanner asks every network ready for a banner to remove it, and OnWakeUp shows a normal ad
 * with an empty request.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELMENEX.DevKit
{
    public static class TJAds
    {
        public class Param
        {
            public Place place;
            public CallbackInfo cbi = new CallbackInfo();
        }

        public enum Place
        {
            /// <summary>
            /// The value equals VELMENEX.ADS.Place.BOTTOM, so the two enums can be converted by
            /// value.
            /// </summary>
            TJADS_QP_EXIT = VELMENEX.ADS.Place.BOTTOM,
        }

        public enum Type
        {
            banner,
            normal,
            reward1,
            reward2,
            reward3,
        }

        public enum Tag
        {
            none,
            ttad,
        }

        public abstract class Api : MonoBehaviour
        {
            internal static readonly List<Api> apis = new List<Api>();

            bool inited;

            public virtual Tag adTag => Tag.none;

            protected virtual void Awake()
            {
                // Registration order decides priority in ShowAD, since Find returns the first
                // ready network.
                apis.Add(this);
            }

            public virtual void OnInit()
            {
            }

            /// <summary>
            /// Only the first call runs OnInit; later calls return at once, so a subclass may call
            /// this from several places.
            /// </summary>
            protected void DoInit()
            {
                if (inited) return;
                inited = true;
                OnInit();
            }

            public abstract bool ADReady(Param param, Type type);

            public abstract void ShowAD(Param param, Type type);

            public abstract void RemoveAD(Param param, Type type);
        }

        static Api Ready(Param param, Type type)
        {
            // Unity's == treats destroyed components as null, so networks whose objects were
            // destroyed are removed here rather than asked.
            Api.apis.RemoveAll(api => api == null);
            return Api.apis.Find(api => api.ADReady(param, type));
        }

        // The first registered network that is ready shows the ad; with none, 没有广告 runs on param.cbi.
        public static void ShowAD(Param param, Type type)
        {
            var api = Ready(param, type);
            if (api != null)
                api.ShowAD(param, type);
            else
                param.cbi.Run(EventType.没有广告);
        }

        public static void ShowBanner(Param param)
        {
            ShowAD(param, Type.banner);
        }

        public static void RemoveBanner()
        {
            var param = new Param();
            Api.apis.RemoveAll(api => api == null);
            // Iterates a copy so a network that changes the list while removing its banner does
            // not break the loop.
            foreach (var api in Api.apis.ToArray())
            {
                if (api.ADReady(param, Type.banner))
                    api.RemoveAD(param, Type.banner);
            }
        }

        public static void OnWakeUp()
        {
            // A fresh Param has no handlers, so every outcome of this ad, including 没有广告, goes
            // unanswered.
            ShowAD(new Param(), Type.normal);
        }
    }
}
