/*
 * Fetches the online parameters once and queues every WaitForData callback until they parse, then
 * runs and clears the queue; later callers run at once. An empty or unparsable answer leaves the
 * callbacks queued until a later call sends a new request. adOpen treats a missing key as true, so
 * {} gives true and {"adOpen": false} gives false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

namespace VELMENEX.DevKit
{
    // Online parameters: one JSON object fetched once from url, e.g. {"adOpen": true}.
    public static class TJCfg
    {
        public static string url = "https://h5.promo-assets.example/cfg/online.json";

        static JObject data;
        static bool requested;
        static List<Action> waiting = new List<Action>();

        // False when the parameters say so or have not arrived.
        public static bool adOpen => data != null && (data["adOpen"] == null || (bool)data["adOpen"]);

        public static void WaitForData(Action callback)
        {
            if (data != null)
            {
                callback();
                return;
            }
            waiting.Add(callback);
            if (requested) return;
            // A second caller while a request is pending only joins the queue.
            requested = true;
            UnityWebRequestHelper.Get(url, (UnityWebRequest req) =>
            {
                string text = req.downloadHandler.text;
                requested = false; // 没拿到参数时，下一个等待者重新请求
                if (string.IsNullOrEmpty(text)) return;
                try
                {
                    data = JObject.Parse(text);
                }
                catch (JsonReaderException)
                {
                    return;
                }
                var callbacks = waiting.ToArray();
                waiting.Clear();
                foreach (var cb in callbacks)
                    cb();
            });
        }
    }
}
