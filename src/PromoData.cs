/*
 * Describes one cross-promotion entry and fetches the shared list from a per-app JSON config.
 * LoadList queues each caller's callback with its style, starts one web request when nothing is
 * cached or in flight, and, when JSON arrives, hands every queued caller a list filtered by its
 * style. Instances pick a random icon in Load, open the promoted app on click, and send report
 * events through the DevKit event call, as the static style-level reports do.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class PromoData
{
    /// <summary>
    /// Callers waiting for the config, each paired with the style it filters by; emptied after each
    /// delivery.
    /// </summary>
    private static List<KeyValuePair<string, Action<List<PromoData>>>> callbackList = new List<KeyValuePair<string, Action<List<PromoData>>>>();

    /// <summary>
    /// Last finished request; its text serves later LoadList calls without a new download.
    /// </summary>
    private static UnityWebRequest uwr;

    /// <summary>
    /// Non-null while a request is in flight, so further calls only queue their callbacks.
    /// </summary>
    private static Action<UnityWebRequest> waitSend;

    public string promoGuid;

    public string appGuid;

    public string appPackageName;

    public int weight;

    public string title;

    public string describe;

    public int tag;

    public Dictionary<string, bool> promoStyle;

    public string[] iconList;

    public string appId;

    public string channelPackageName;

    public string channelRule;

    private string style;

    private string iconMD5;

    private static string dataUrl => "https://h5.promo-assets.example/res/" + VELMENEX.APP.Api.appGuid + "/promo/config.json";

    public string icon => "https://h5.promo-assets.example/png/" + iconMD5 + ".png";

    private static string formatLogApp => "app{" + ((VELMENEX.APP.Api.appGuid == null) ? "" : VELMENEX.APP.Api.appGuid) + "}";

    private string formatLogStyle => FormatLogStyle(style);

    private string formatLogPromo => "promo{" + ((promoGuid == null) ? "" : promoGuid) + "}";

    private string formatLogIcon => "icon{" + ((iconMD5 == null) ? "" : iconMD5) + "}";

    public static void LoadList(string style = null, Action<List<PromoData>> callback = null)
    {
        if (callback != null)
        {
            callbackList.Add(new KeyValuePair<string, Action<List<PromoData>>>(style, callback));
        }
        Action<string> getList = delegate(string json)
        {
            // A null body leaves the queue as it is, so those callbacks wait for a later load.
            if (json != null)
            {
                List<PromoData> all = JsonConvert.DeserializeObject<List<PromoData>>(json);
                foreach (KeyValuePair<string, Action<List<PromoData>>> waiting in callbackList)
                {
                    List<PromoData> list = new List<PromoData>();
                    if (all != null)
                    {
                        foreach (PromoData item in all)
                        {
                            // An item is dropped only when its promoStyle map holds the caller's
                            // style set to false; a null style, a null map or a missing key all
                            // keep it.
                            if (waiting.Key == null || item.promoStyle == null || !item.promoStyle.ContainsKey(waiting.Key) || item.promoStyle[waiting.Key])
                            {
                                list.Add(item);
                            }
                        }
                    }
                    // A throwing callback is ignored so the remaining callers still receive their
                    // lists.
                    try
                    {
                        waiting.Value(list);
                    }
                    catch (Exception)
                    {
                    }
                }
                callbackList.Clear();
            }
        };
        // With cached text the callback runs synchronously, before LoadList returns.
        if (uwr == null || uwr.downloadHandler.text == null)
        {
            if (waitSend == null)
            {
                waitSend = delegate(UnityWebRequest req)
                {
                    uwr = req;
                    waitSend = null;
                    getList(req.downloadHandler.text);
                };
                UnityWebRequestHelper.Get(dataUrl, waitSend);
            }
        }
        else
        {
            getList(uwr.downloadHandler.text);
        }
    }

    private static string FormatLogStyle(string style)
    {
        if (style == null)
        {
            style = "";
        }
        return "style{" + style + "}";
    }

    private static string FormatLogEvent(string event_)
    {
        if (event_ == null)
        {
            event_ = "";
        }
        return "event{" + event_ + "}";
    }

    public static void ReportAwake(string style = null)
    {
        Event(style, "Awake");
    }

    public static void ReportStart(string style = null)
    {
        Event(style, "Start");
    }

    public void ReportLoad()
    {
        Event("Load");
    }

    public void ReportShow()
    {
        Event("Show");
    }

    public void ReportHide()
    {
        Event("Hide");
    }

    public void ReportClick()
    {
        Event("Click");
    }

    public void ReportOpen()
    {
        Event("Open");
    }

    /// <summary>
    /// One action yields four events, keyed by promo, by icon within the app, by app alone, and by
    /// icon alone.
    /// </summary>
    private void Event(string event_)
    {
        VELMENEX.DevKit.ReYun.Event(reyunData, "[promo]-" + formatLogApp + "-" + formatLogPromo + "-" + FormatLogEvent(event_));
        VELMENEX.DevKit.ReYun.Event(reyunData, "[icon]-" + formatLogApp + "-" + formatLogIcon + "-" + FormatLogEvent(event_));
        VELMENEX.DevKit.ReYun.Event(reyunData, "[app]-" + formatLogApp + "-" + FormatLogEvent(event_));
        VELMENEX.DevKit.ReYun.Event(reyunData, "[global-icon]-" + formatLogIcon + "-" + FormatLogEvent(event_));
    }

    private static void Event(string style, string event_)
    {
        VELMENEX.DevKit.ReYun.Event(reyunData, formatLogApp + "-" + FormatLogStyle(style) + "-" + FormatLogEvent(event_));
    }

    /// <summary>
    /// Built anew on each access, with the app GUID as channel and the device identifier as the
    /// user.
    /// </summary>
    public static VELMENEX.DevKit.ReYun.Data reyunData => new VELMENEX.DevKit.ReYun.Data
    {
        appid = "YOUR_REYUN_APP_ID",
        channelid = VELMENEX.APP.Api.appGuid,
        who = SystemInfo.deviceUniqueIdentifier,
        log = false
    };

    public void Load()
    {
        if (iconList.Length != 0)
        {
            // Example: three icons and a random value of 0.5 give floor(1.5) = 1, the second hash.
            iconMD5 = iconList[(int)Mathf.Floor(iconList.Length * UnityEngine.Random.value)];
        }
        else
        {
            iconMD5 = null;
        }
        ReportLoad();
    }

    /// <summary>
    /// Only Android opens anything: channelRule is a format string whose {0} receives
    /// appPackageName, and the result goes with channelPackageName to the Java helper; other
    /// platforms only report the click.
    /// </summary>
    public void Click()
    {
        ReportClick();
        switch (Application.platform)
        {
        case RuntimePlatform.Android:
            new AndroidJavaClass("tj.tools.App").CallStatic("StartUri", string.Format(channelRule, appPackageName), channelPackageName);
            ReportOpen();
            break;
        }
    }
}
