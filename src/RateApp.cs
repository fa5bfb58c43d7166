/*
 * Sends the player to an app market to rate this game, choosing the market by the build's channel.
 * The static constructor fills marketMap with one MarketInfo per channel key; RateGame looks up
 * TJApp.channel there and passes that market's package name with a market URI to a Java helper,
 * while RateGameAndroid takes the market details from its caller and calls a cached Java object.
 * Two values kept in PlayerPrefs hold an origin time and whether the player has rated. Off Android
 * both methods only write a log line.
 */
using System.Collections.Generic;
using UnityEngine;
using VELMENEX.DevKit;

public class RateApp
{
    /// <summary>
    /// Plain data record; RateGame reads only marketPackageName, while RateGameAndroid takes all
    /// three values as separate arguments.
    /// </summary>
    public class MarketInfo
    {
        public string marketName;

        public string marketPackageName;

        public string downloadUrl;
    }

    /// <summary>
    /// Channel key to market record, filled once in the static constructor before any other static
    /// member is used; lookups are case-sensitive, as the default string comparer is used.
    /// </summary>
    private static Dictionary<string, MarketInfo> marketMap;

    /// <summary>
    /// Created on the first Android call to RateGameAndroid and reused for every later call.
    /// </summary>
    private static AndroidJavaObject jo;

    /// <summary>
    /// Kept as a string because PlayerPrefs has no long setter; a missing key reads as 0, and a
    /// stored value that is not a valid long makes long.Parse throw FormatException. PlayerPrefs
    /// values persist across sessions.
    /// </summary>
    private static long OriginTime
    {
        get
        {
            return long.Parse(PlayerPrefs.GetString("OriginTime", "0"));
        }
        set
        {
            PlayerPrefs.SetString("OriginTime", value.ToString());
        }
    }

    /// <summary>
    /// Kept as an int: Convert.ToInt32 writes 1 for true and 0 for false, and reading maps any
    /// non-zero value to true and a missing key to false.
    /// </summary>
    private static bool HasRate
    {
        get
        {
            return System.Convert.ToBoolean(PlayerPrefs.GetInt("HasRate", 0));
        }
        set
        {
            PlayerPrefs.SetInt("HasRate", System.Convert.ToInt32(value));
        }
    }

    /// <summary>
    /// Runs once, before the first access to any static member of RateApp. Dictionary.Add throws on
    /// a repeated key, so a duplicate key here fails the whole type initializer and leaves RateApp
    /// unusable.
    /// </summary>
    static RateApp()
    {
        marketMap = new Dictionary<string, MarketInfo>();
        // Each record carries a market's display name, its package name and a download URL.
        MarketInfo marketInfo = new MarketInfo();
        marketInfo.marketName = "未知";
        marketInfo.marketPackageName = "";
        marketInfo.downloadUrl = "https://com.baidu.com";
        // Keys are channel strings, matched against TJApp.channel in RateGame.
        marketMap.Add("unknown", marketInfo);
        // A fresh object is created before every entry; reusing the previous one would overwrite
        // the fields of the record already stored under the earlier key.
        marketInfo = new MarketInfo();
        marketInfo.marketName = "Google Play商店";
        marketInfo.marketPackageName = "com.android.vending";
        marketInfo.downloadUrl = "https://play.google.com/store/apps";
        marketMap.Add("google", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "OPPO软件商店";
        marketInfo.marketPackageName = "com.oppo.market";
        marketInfo.downloadUrl = "http://storedl1.nearme.com.cn/apk/inner/cd4b93724d6e2c34471d9dc844fa0f05.apk?n=com.oppo.market_5.2.1";
        marketMap.Add("oppo", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "VIVO应用商店";
        marketInfo.marketPackageName = "com.bbk.appstore";
        marketInfo.downloadUrl = "http://apk.wsdl.vivo.com.cn/appstore/developer/soft/201708/201708011455237413492.apk";
        marketMap.Add("vivo", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "华为应用市场";
        marketInfo.marketPackageName = "com.huawei.appmarket";
        marketInfo.downloadUrl = "http://imtt.dd.qq.com/16891/7593393BF9EC08378B91163A2F8F26D7.apk?fsname=com.huawei.appmarket_8.0.3.303_80003303.apk&csr=2097&_track_d99957f7=cdc0db17-faaa-4a94-a9a6-627da1d27059";
        marketMap.Add("huawei", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "魅族游戏中心";
        marketInfo.marketPackageName = "com.meizu.flyme.gamecenter";
        marketInfo.downloadUrl = "http://xza.mqego.com/mzgame.apk";
        marketMap.Add("meizu", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "金立软件商店";
        marketInfo.marketPackageName = "com.gionee.aora.market";
        marketInfo.downloadUrl = "http://tencent.myaora.net/test/apkfile_new/9f828bb9e2d29424340af447a5588248.apk";
        marketMap.Add("jinli", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "联想应用中心";
        marketInfo.marketPackageName = "com.lenovo.leos.appstore";
        marketInfo.downloadUrl = "http://ams.lenovomm.com/ams/3.0/appdownaddress.do?ic=0&dt=1&ty=2&pn=com.lenovo.leos.appstore&cid=17148&tcid=12346";
        marketMap.Add("lenovo", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "酷派应用商店";
        marketInfo.marketPackageName = "com.yulong.android.coolmart";
        marketInfo.downloadUrl = "http://appstorecos.coolyun.com/group4/share_upload/7c/7cf12802fb3cab4b4fd3948fcf78c14c.apk";
        marketMap.Add("coolpad", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "应用宝";
        marketInfo.marketPackageName = "com.tencent.android.qqdownloader";
        marketInfo.downloadUrl = "http://203.0.113.49/download.sj.qq.com/upload/connAssitantDownload/upload/MobileAssistant_1.apk?mkey=5acb6ddc820e7785&f=4cae&c=0&p=.apk";
        marketMap.Add("yyb", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "360手机助手";
        marketInfo.marketPackageName = "com.qihoo.appstore";
        marketInfo.downloadUrl = "http://hot.m.shouji.360tpcdn.com/180131/61152b225d5eca823886569b17cba6ad/com.qihoo.appstore_300070176.apk";
        marketMap.Add("qihoo", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "小米应用商店";
        marketInfo.marketPackageName = "com.xiaomi.market";
        marketInfo.downloadUrl = "https://www.baidu.com";
        marketMap.Add("xiaomi", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "小米游戏中心";
        marketInfo.marketPackageName = "com.xiaomi.gamecenter";
        marketInfo.downloadUrl = "https://www.baidu.com";
        marketMap.Add("xiaomiGame", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "4399游戏盒";
        marketInfo.marketPackageName = "com.m4399.gamecenter";
        marketInfo.downloadUrl = "http://sj2.img4399.com/v/3.9.1.37/4399Game_3.9.1.37.a4399.f04f.apk?from=5acb4cfdea187";
        marketMap.Add("4399", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "九游";
        marketInfo.marketPackageName = "cn.ninegame.gamemanager";
        marketInfo.downloadUrl = "http://downali.game.uc.cn/wm/5/21/ninegame_v5.1.1.2_build_1804031911_release_16540981_2033057051d8.apk";
        marketMap.Add("jiuyou", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "百度手机助手";
        marketInfo.marketPackageName = "com.baidu.appsearch";
        marketInfo.downloadUrl = "http://downapp.baidu.com/appsearch/AndroidPhone/1.0.69.109/1/1012271b/20180326145558/appsearch_AndroidPhone_1-0-69-109_1012271b.apk?responseContentDisposition=attachment%3Bfilename%3D%22appsearch_AndroidPhone_1012271b.apk%22&responseContentType=application%2Fvnd.android.package-archive&request_id=1523273006_3155363225&type=static";
        marketMap.Add("baidu", marketInfo);
        // This second key stores the same instance as the one above it, so both keys share one
        // record and a change made through either is seen by both.
        marketMap.Add("baidu2", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "努比亚应用中心";
        marketInfo.marketPackageName = "cn.nubia.neostore";
        marketInfo.downloadUrl = "http://ui.nubia.cn/download/download_app/41";
        marketMap.Add("nby", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "三星应用商店";
        marketInfo.marketPackageName = "com.sec.android.app.samsungapps";
        marketInfo.downloadUrl = "https://www.baidu.com";
        marketMap.Add("samsung", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "TapTap";
        marketInfo.marketPackageName = "com.taptap";
        marketInfo.downloadUrl = "https://d.taptap.com/latest";
        marketMap.Add("taptap", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "好游快爆";
        marketInfo.marketPackageName = "com.xmcy.hykb";
        marketInfo.downloadUrl = "http://d.4399.cn/Ci";
        marketMap.Add("haoyou", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "小7手游中心";
        marketInfo.marketPackageName = "com.smwl.x7center";
        marketInfo.downloadUrl = "https://dl.x7sy.com/market/android/3-3-5/x7market_3-3-5_1.apk";
        marketMap.Add("xiaoqi", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "优亿市场";
        marketInfo.marketPackageName = "com.eoemobile.netmarket";
        marketInfo.downloadUrl = "http://d2.eoemarket.com/app0/30/30970/apk/1859582.apk?channel_id=426";
        marketMap.Add("youyi", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "搜狗手机助手";
        marketInfo.marketPackageName = "com.sogou.androidtool";
        marketInfo.downloadUrl = "http://download.zhushou.sogou.com/zhushou/android/6.4.1.8/57baccf122ae319bd06b2633f3286e8f_zhuzhan_6.4.1.8.apk";
        marketMap.Add("sougou", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "安智市场";
        marketInfo.marketPackageName = "cn.goapk.market";
        marketInfo.downloadUrl = "http://wap.apk.anzhi.com/data1/apk/201802/12/8719ceef5de32626c098ba66c2b9cfa0_86207900.apk";
        marketMap.Add("anzhi", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "PP助手";
        marketInfo.marketPackageName = "com.pp.assistant";
        marketInfo.downloadUrl = "https://www.baidu.com";
        marketMap.Add("ppzs", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "木蚂蚁市场";
        marketInfo.marketPackageName = "com.mumayi.market.ui";
        marketInfo.downloadUrl = "down.mumayi.com/1";
        marketMap.Add("mmy", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "当乐";
        marketInfo.marketPackageName = "com.diguayouxi";
        marketInfo.downloadUrl = "https://res9.d.cn/m/yxzx.apk";
        marketMap.Add("dangle", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "虫虫助手";
        marketInfo.marketPackageName = "com.lion.market";
        marketInfo.downloadUrl = "http://p2.resource.ccplay.cc/media/packages/2018/03/22/1105-43-761/market_ccplay.apk";
        marketMap.Add("cczs", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "果盘游戏";
        marketInfo.marketPackageName = "com.flamingo.gpgame";
        marketInfo.downloadUrl = "http://downapk.guopan.cn/2018-01-19/b16681a6b87c82ff317bdc00875a4aeb.apk";
        marketMap.Add("guopan", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "应用汇";
        marketInfo.marketPackageName = "com.yingyonghui.market";
        marketInfo.downloadUrl = "http://cps.yingyonghui.com/cps/yyh/channel/ac.union.m2/com.yingyonghui.market_1_30062413.apk";
        marketMap.Add("yyh", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "拇指玩";
        marketInfo.marketPackageName = "com.muzhiwan.market";
        marketInfo.downloadUrl = "http://xiazai.muzhiwan.com/mzw/Market_WEBINDEX.apk";
        marketMap.Add("mzw", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "同步推";
        marketInfo.marketPackageName = "com.tongbu.tui";
        marketInfo.downloadUrl = "http://qd.appdown.info/qd/androidtui/qd/tongbutui_v2.1.0_PCgw.apk";
        marketMap.Add("tongbu", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "益玩手游中心";
        marketInfo.marketPackageName = "com.cw.ywsyzx";
        marketInfo.downloadUrl = "http://download.app.123cw.cn/3040/EwanMobileApp_V30401028.apk";
        marketMap.Add("yiwan", marketInfo);
        marketInfo = new MarketInfo();
        marketInfo.marketName = "中兴应用商店";
        marketInfo.marketPackageName = "zte.com.market";
        marketInfo.downloadUrl = "http://imtt.dd.qq.com/16891/862879A44AF0CECA5F163B37444770E5.apk";
        marketMap.Add("zhongxing", marketInfo);
    }

    public static void RateGame()
    {
        switch (Application.platform)
        {
        case RuntimePlatform.Android:
        {
            // The using block disposes the Java class reference once the call returns.
            using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.tools.unity.AppHelper"))
            {
                // StartUri gets the same argument shape as in PromoData.Click, a URI and then a
                // package name, but on a different Java class.
                androidJavaClass.CallStatic("StartUri", string.Format("market://details?id={0}", Application.identifier), marketMap[TJApp.channel].marketPackageName);
            }
            break;
        }
        default:
            // Off Android only the channel is logged, with no lookup, so a missing channel key
            // does not throw here.
            Debug.Log("RateGame:" + TJApp.channel);
            break;
        }
    }

    /// <summary>
    /// Unlike RateGame, the market details come from the caller instead of marketMap, so no channel
    /// key is needed.
    /// </summary>
    public static void RateGameAndroid(string marketName, string marketPackageName, string downloadUrl)
    {
        switch (Application.platform)
        {
        case RuntimePlatform.Android:
            if (jo == null)
            {
                jo = new AndroidJavaObject("com.tjutil.JumpRate");
            }
            // "rate" receives the three strings in the same order as this method's parameters.
            jo.Call("rate", marketName, marketPackageName, downloadUrl);
            break;
        default:
            Debug.Log("RateGame:" + marketName);
            break;
        }
    }
}
