/*
 * Forwards analytics events such as install, startup, login, payment, economy, quest, custom event
 * and heartbeat to the static TJReYunAPI. Every public method follows the same three steps. First
 * it replaces a null Data with defaults from GetData. Then it copies the Data's log flag into the
 * shared TJReYunAPI.log field. Finally it passes the appid and channelid with the device's unique
 * identifier, plus any extra arguments.
 */
using UnityEngine;

namespace VELMENEX.DevKit
{
    public class ReYun
    {
        /// <summary>
        /// The defaults leave appid and channelid empty, set who to the device identifier, and
        /// leave log at its default of false.
        /// </summary>
        static Data GetData()
        {
            return new Data()
            {
                appid = "",
                channelid = "",
                who = SystemInfo.deviceUniqueIdentifier,
            };
        }
        public static void Install(Data data)
        {
            if (data == null) data = GetData();
            // TJReYunAPI.log is a single static field, so each call overwrites it with its own
            // Data's flag and the latest call's setting wins.
            TJReYunAPI.log = data.log;
            // The device identifier is always read from SystemInfo here, not from data.who.
            // Install and Startup send no who value at all.
            TJReYunAPI.Install(data.appid, SystemInfo.deviceUniqueIdentifier, data.channelid);
        }
        public static void Startup(Data data)
        {
            if(data == null) data = GetData();
            TJReYunAPI.log = data.log;
            TJReYunAPI.Startup(data.appid, SystemInfo.deviceUniqueIdentifier, data.channelid);
        }
        public static void Register(Data data)
        {
            if (data == null) data = GetData();
            TJReYunAPI.log = data.log;
            // From Register on, data.who is passed as well. It is whatever the caller set, or the
            // device identifier when the defaults are used.
            TJReYunAPI.Register(data.appid, SystemInfo.deviceUniqueIdentifier, data.channelid, data.who);
        }
        public static void Loggedin(Data data)
        {
            if (data == null) data = GetData();
            TJReYunAPI.log = data.log;
            TJReYunAPI.Loggedin(data.appid, SystemInfo.deviceUniqueIdentifier, data.channelid, data.who);
        }
        /// <summary>
        /// All amounts and identifiers are strings and are passed through unchanged, with no
        /// parsing or checks here.
        /// </summary>
        public static void Payment(Data data, string currencyAmount, string currencytype,
            string iapamount, string iapname, string paymenttype, string transactionid, string virtualcoinamount)
        {
            if (data == null) data = GetData();
            TJReYunAPI.log = data.log;
            TJReYunAPI.Payment(data.appid, SystemInfo.deviceUniqueIdentifier, data.channelid, data.who,
                currencyAmount, currencytype, iapamount, iapname, paymenttype, transactionid, virtualcoinamount);
        }
        public static void Economy(Data data, string itemamount, string itemname, string itemtotalprice)
        {
            if (data == null) data = GetData();
            TJReYunAPI.log = data.log;
            TJReYunAPI.Economy(data.appid, SystemInfo.deviceUniqueIdentifier, data.channelid, data.who,
                itemamount, itemname, itemtotalprice);
        }
        public static void Quest(Data data, string questid, string queststatus, string questtype)
        {
            if (data == null) data = GetData();
            TJReYunAPI.log = data.log;
            TJReYunAPI.Quest(data.appid, SystemInfo.deviceUniqueIdentifier, data.channelid, data.who,
                questid, queststatus, questtype);
        }
        public static void Event(Data data, string what)
        {
            if (data == null) data = GetData();
            TJReYunAPI.log = data.log;
            TJReYunAPI.Event(data.appid, SystemInfo.deviceUniqueIdentifier, data.channelid, data.who, what);
        }

        public static void Heartbeat(Data data)
        {
            if (data == null) data = GetData();
            TJReYunAPI.log = data.log;
            TJReYunAPI.Heartbeat(data.appid, SystemInfo.deviceUniqueIdentifier, data.channelid, data.who);
        }
        /// <summary>
        /// Caller-supplied settings for each call. A null Data anywhere falls back to GetData.
        /// </summary>
        public class Data
        {
            public string appid;
            public string channelid;
            public string who;
            public bool log;
        }
    }
}
