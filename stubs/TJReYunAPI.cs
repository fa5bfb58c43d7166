// Stand-in for the ReYun analytics client (TJReYunAPI): no ReYun server here; every report is recorded in TJReYunAPI.reports and printed when log is true.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TJReYunAPI
{
    public static bool log;

    // Each report: "kind" (install, startup, register, loggedin, payment, economy, quest, event, heartbeat) and its fields by name.
    public static readonly List<Dictionary<string, string>> reports = new List<Dictionary<string, string>>();

    static void Report(string kind, string appid, string deviceid, string channelid, params (string name, string value)[] fields)
    {
        var report = new Dictionary<string, string>
        {
            ["kind"] = kind, ["appid"] = appid, ["deviceid"] = deviceid, ["channelid"] = channelid,
        };
        foreach (var (name, value) in fields)
            report[name] = value;
        reports.Add(report);
        if (log)
            Debug.Log("ReYun " + string.Join(" ", report.Select(f => f.Key + "=" + f.Value)));
    }

    public static void Install(string appid, string deviceid, string channelid)
    {
        Report("install", appid, deviceid, channelid);
    }

    public static void Startup(string appid, string deviceid, string channelid)
    {
        Report("startup", appid, deviceid, channelid);
    }

    public static void Register(string appid, string deviceid, string channelid, string who)
    {
        Report("register", appid, deviceid, channelid, ("who", who));
    }

    public static void Loggedin(string appid, string deviceid, string channelid, string who)
    {
        Report("loggedin", appid, deviceid, channelid, ("who", who));
    }

    public static void Payment(string appid, string deviceid, string channelid, string who, string currencyAmount,
        string currencytype, string iapamount, string iapname, string paymenttype, string transactionid, string virtualcoinamount)
    {
        Report("payment", appid, deviceid, channelid, ("who", who), ("currencyAmount", currencyAmount),
            ("currencytype", currencytype), ("iapamount", iapamount), ("iapname", iapname), ("paymenttype", paymenttype),
            ("transactionid", transactionid), ("virtualcoinamount", virtualcoinamount));
    }

    public static void Economy(string appid, string deviceid, string channelid, string who, string itemamount,
        string itemname, string itemtotalprice)
    {
        Report("economy", appid, deviceid, channelid, ("who", who), ("itemamount", itemamount), ("itemname", itemname),
            ("itemtotalprice", itemtotalprice));
    }

    public static void Quest(string appid, string deviceid, string channelid, string who, string questid,
        string queststatus, string questtype)
    {
        Report("quest", appid, deviceid, channelid, ("who", who), ("questid", questid), ("queststatus", queststatus),
            ("questtype", questtype));
    }

    public static void Event(string appid, string deviceid, string channelid, string who, string what)
    {
        Report("event", appid, deviceid, channelid, ("who", who), ("what", what));
    }

    public static void Heartbeat(string appid, string deviceid, string channelid, string who)
    {
        Report("heartbeat", appid, deviceid, channelid, ("who", who));
    }
}
