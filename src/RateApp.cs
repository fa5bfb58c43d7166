using System.Collections.Generic;
using UnityEngine;
using VELMENEX.DevKit;

public class RateApp
{
    public class MarketInfo
    {
        public string marketName;

        public string marketPackageName;

        public string downloadUrl;
    }

    private static Dictionary<string, MarketInfo> marketMap;

    private static AndroidJavaObject jo;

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

    static RateApp()
    {
        marketMap = new Dictionary<string, MarketInfo>();
        MarketInfo marketInfo = new MarketInfo();
        marketInfo.marketName = "未知";
        marketInfo.marketPackageName = "";
        marketInfo.downloadUrl = "https://com.baidu.com";
        marketMap.Add("unknown", marketInfo);
        MarketInfo marketInfo2 = new MarketInfo();
        marketInfo2.marketName = "Google Play商店";
        marketInfo2.marketPackageName = "com.android.vending";
        marketInfo2.downloadUrl = "https://play.google.com/store/apps";
        marketMap.Add("google", marketInfo2);
        MarketInfo marketInfo3 = new MarketInfo();
        marketInfo3.marketName = "OPPO软件商店";
        marketInfo3.marketPackageName = "com.oppo.market";
        marketInfo3.downloadUrl = "http://storedl1.nearme.com.cn/apk/inner/cd4b93724d6e2c34471d9dc844fa0f05.apk?n=com.oppo.market_5.2.1";
        marketMap.Add("oppo", marketInfo3);
        MarketInfo marketInfo4 = new MarketInfo();
        marketInfo4.marketName = "VIVO应用商店";
        marketInfo4.marketPackageName = "com.bbk.appstore";
        marketInfo4.downloadUrl = "http://apk.wsdl.vivo.com.cn/appstore/developer/soft/201708/201708011455237413492.apk";
        marketMap.Add("vivo", marketInfo4);
        MarketInfo marketInfo5 = new MarketInfo();
        marketInfo5.marketName = "华为应用市场";
        marketInfo5.marketPackageName = "com.huawei.appmarket";
        marketInfo5.downloadUrl = "http://imtt.dd.qq.com/16891/7593393BF9EC08378B91163A2F8F26D7.apk?fsname=com.huawei.appmarket_8.0.3.303_80003303.apk&csr=2097&_track_d99957f7=cdc0db17-faaa-4a94-a9a6-627da1d27059";
        marketMap.Add("huawei", marketInfo5);
        MarketInfo marketInfo6 = new MarketInfo();
        marketInfo6.marketName = "魅族游戏中心";
        marketInfo6.marketPackageName = "com.meizu.flyme.gamecenter";
        marketInfo6.downloadUrl = "http://xza.mqego.com/mzgame.apk";
        marketMap.Add("meizu", marketInfo6);
        MarketInfo marketInfo7 = new MarketInfo();
        marketInfo7.marketName = "金立软件商店";
        marketInfo7.marketPackageName = "com.gionee.aora.market";
        marketInfo7.downloadUrl = "http://tencent.myaora.net/test/apkfile_new/9f828bb9e2d29424340af447a5588248.apk";
        marketMap.Add("jinli", marketInfo7);
        MarketInfo marketInfo8 = new MarketInfo();
        marketInfo8.marketName = "联想应用中心";
        marketInfo8.marketPackageName = "com.lenovo.leos.appstore";
        marketInfo8.downloadUrl = "http://ams.lenovomm.com/ams/3.0/appdownaddress.do?ic=0&dt=1&ty=2&pn=com.lenovo.leos.appstore&cid=17148&tcid=12346";
        marketMap.Add("lenovo", marketInfo8);
        MarketInfo marketInfo9 = new MarketInfo();
        marketInfo9.marketName = "酷派应用商店";
        marketInfo9.marketPackageName = "com.yulong.android.coolmart";
        marketInfo9.downloadUrl = "http://appstorecos.coolyun.com/group4/share_upload/7c/7cf12802fb3cab4b4fd3948fcf78c14c.apk";
        marketMap.Add("coolpad", marketInfo9);
        MarketInfo marketInfo10 = new MarketInfo();
        marketInfo10.marketName = "应用宝";
        marketInfo10.marketPackageName = "com.tencent.android.qqdownloader";
        marketInfo10.downloadUrl = "http://203.0.113.49/download.sj.qq.com/upload/connAssitantDownload/upload/MobileAssistant_1.apk?mkey=5acb6ddc820e7785&f=4cae&c=0&p=.apk";
        marketMap.Add("yyb", marketInfo10);
        MarketInfo marketInfo11 = new MarketInfo();
        marketInfo11.marketName = "360手机助手";
        marketInfo11.marketPackageName = "com.qihoo.appstore";
        marketInfo11.downloadUrl = "http://hot.m.shouji.360tpcdn.com/180131/61152b225d5eca823886569b17cba6ad/com.qihoo.appstore_300070176.apk";
        marketMap.Add("qihoo", marketInfo11);
        MarketInfo marketInfo12 = new MarketInfo();
        marketInfo12.marketName = "小米应用商店";
        marketInfo12.marketPackageName = "com.xiaomi.market";
        marketInfo12.downloadUrl = "https://www.baidu.com";
        marketMap.Add("xiaomi", marketInfo12);
        MarketInfo marketInfo13 = new MarketInfo();
        marketInfo13.marketName = "小米游戏中心";
        marketInfo13.marketPackageName = "com.xiaomi.gamecenter";
        marketInfo13.downloadUrl = "https://www.baidu.com";
        marketMap.Add("xiaomiGame", marketInfo13);
        MarketInfo marketInfo14 = new MarketInfo();
        marketInfo14.marketName = "4399游戏盒";
        marketInfo14.marketPackageName = "com.m4399.gamecenter";
        marketInfo14.downloadUrl = "http://sj2.img4399.com/v/3.9.1.37/4399Game_3.9.1.37.a4399.f04f.apk?from=5acb4cfdea187";
        marketMap.Add("4399", marketInfo14);
        MarketInfo marketInfo15 = new MarketInfo();
        marketInfo15.marketName = "九游";
        marketInfo15.marketPackageName = "cn.ninegame.gamemanager";
        marketInfo15.downloadUrl = "http://downali.game.uc.cn/wm/5/21/ninegame_v5.1.1.2_build_1804031911_release_16540981_2033057051d8.apk";
        marketMap.Add("jiuyou", marketInfo15);
        MarketInfo marketInfo16 = new MarketInfo();
        marketInfo16.marketName = "百度手机助手";
        marketInfo16.marketPackageName = "com.baidu.appsearch";
        marketInfo16.downloadUrl = "http://downapp.baidu.com/appsearch/AndroidPhone/1.0.69.109/1/1012271b/20180326145558/appsearch_AndroidPhone_1-0-69-109_1012271b.apk?responseContentDisposition=attachment%3Bfilename%3D%22appsearch_AndroidPhone_1012271b.apk%22&responseContentType=application%2Fvnd.android.package-archive&request_id=1523273006_3155363225&type=static";
        marketMap.Add("baidu", marketInfo16);
        marketMap.Add("baidu2", marketInfo16);
        MarketInfo marketInfo17 = new MarketInfo();
        marketInfo17.marketName = "努比亚应用中心";
        marketInfo17.marketPackageName = "cn.nubia.neostore";
        marketInfo17.downloadUrl = "http://ui.nubia.cn/download/download_app/41";
        marketMap.Add("nby", marketInfo17);
        MarketInfo marketInfo18 = new MarketInfo();
        marketInfo18.marketName = "三星应用商店";
        marketInfo18.marketPackageName = "com.sec.android.app.samsungapps";
        marketInfo18.downloadUrl = "https://www.baidu.com";
        marketMap.Add("samsung", marketInfo18);
        MarketInfo marketInfo19 = new MarketInfo();
        marketInfo19.marketName = "TapTap";
        marketInfo19.marketPackageName = "com.taptap";
        marketInfo19.downloadUrl = "https://d.taptap.com/latest";
        marketMap.Add("taptap", marketInfo19);
        MarketInfo marketInfo20 = new MarketInfo();
        marketInfo20.marketName = "好游快爆";
        marketInfo20.marketPackageName = "com.xmcy.hykb";
        marketInfo20.downloadUrl = "http://d.4399.cn/Ci";
        marketMap.Add("haoyou", marketInfo20);
        MarketInfo marketInfo21 = new MarketInfo();
        marketInfo21.marketName = "小7手游中心";
        marketInfo21.marketPackageName = "com.smwl.x7center";
        marketInfo21.downloadUrl = "https://dl.x7sy.com/market/android/3-3-5/x7market_3-3-5_1.apk";
        marketMap.Add("xiaoqi", marketInfo21);
        MarketInfo marketInfo22 = new MarketInfo();
        marketInfo22.marketName = "优亿市场";
        marketInfo22.marketPackageName = "com.eoemobile.netmarket";
        marketInfo22.downloadUrl = "http://d2.eoemarket.com/app0/30/30970/apk/1859582.apk?channel_id=426";
        marketMap.Add("youyi", marketInfo22);
        MarketInfo marketInfo23 = new MarketInfo();
        marketInfo23.marketName = "搜狗手机助手";
        marketInfo23.marketPackageName = "com.sogou.androidtool";
        marketInfo23.downloadUrl = "http://download.zhushou.sogou.com/zhushou/android/6.4.1.8/57baccf122ae319bd06b2633f3286e8f_zhuzhan_6.4.1.8.apk";
        marketMap.Add("sougou", marketInfo23);
        MarketInfo marketInfo24 = new MarketInfo();
        marketInfo24.marketName = "安智市场";
        marketInfo24.marketPackageName = "cn.goapk.market";
        marketInfo24.downloadUrl = "http://wap.apk.anzhi.com/data1/apk/201802/12/8719ceef5de32626c098ba66c2b9cfa0_86207900.apk";
        marketMap.Add("anzhi", marketInfo24);
        MarketInfo marketInfo25 = new MarketInfo();
        marketInfo25.marketName = "PP助手";
        marketInfo25.marketPackageName = "com.pp.assistant";
        marketInfo25.downloadUrl = "https://www.baidu.com";
        marketMap.Add("ppzs", marketInfo25);
        MarketInfo marketInfo26 = new MarketInfo();
        marketInfo26.marketName = "木蚂蚁市场";
        marketInfo26.marketPackageName = "com.mumayi.market.ui";
        marketInfo26.downloadUrl = "down.mumayi.com/1";
        marketMap.Add("mmy", marketInfo26);
        MarketInfo marketInfo27 = new MarketInfo();
        marketInfo27.marketName = "当乐";
        marketInfo27.marketPackageName = "com.diguayouxi";
        marketInfo27.downloadUrl = "https://res9.d.cn/m/yxzx.apk";
        marketMap.Add("dangle", marketInfo27);
        MarketInfo marketInfo28 = new MarketInfo();
        marketInfo28.marketName = "虫虫助手";
        marketInfo28.marketPackageName = "com.lion.market";
        marketInfo28.downloadUrl = "http://p2.resource.ccplay.cc/media/packages/2018/03/22/1105-43-761/market_ccplay.apk";
        marketMap.Add("cczs", marketInfo28);
        MarketInfo marketInfo29 = new MarketInfo();
        marketInfo29.marketName = "果盘游戏";
        marketInfo29.marketPackageName = "com.flamingo.gpgame";
        marketInfo29.downloadUrl = "http://downapk.guopan.cn/2018-01-19/b16681a6b87c82ff317bdc00875a4aeb.apk";
        marketMap.Add("guopan", marketInfo29);
        MarketInfo marketInfo30 = new MarketInfo();
        marketInfo30.marketName = "应用汇";
        marketInfo30.marketPackageName = "com.yingyonghui.market";
        marketInfo30.downloadUrl = "http://cps.yingyonghui.com/cps/yyh/channel/ac.union.m2/com.yingyonghui.market_1_30062413.apk";
        marketMap.Add("yyh", marketInfo30);
        MarketInfo marketInfo31 = new MarketInfo();
        marketInfo31.marketName = "拇指玩";
        marketInfo31.marketPackageName = "com.muzhiwan.market";
        marketInfo31.downloadUrl = "http://xiazai.muzhiwan.com/mzw/Market_WEBINDEX.apk";
        marketMap.Add("mzw", marketInfo31);
        MarketInfo marketInfo32 = new MarketInfo();
        marketInfo32.marketName = "同步推";
        marketInfo32.marketPackageName = "com.tongbu.tui";
        marketInfo32.downloadUrl = "http://qd.appdown.info/qd/androidtui/qd/tongbutui_v2.1.0_PCgw.apk";
        marketMap.Add("tongbu", marketInfo32);
        MarketInfo marketInfo33 = new MarketInfo();
        marketInfo33.marketName = "益玩手游中心";
        marketInfo33.marketPackageName = "com.cw.ywsyzx";
        marketInfo33.downloadUrl = "http://download.app.123cw.cn/3040/EwanMobileApp_V30401028.apk";
        marketMap.Add("yiwan", marketInfo33);
        MarketInfo marketInfo34 = new MarketInfo();
        marketInfo34.marketName = "中兴应用商店";
        marketInfo34.marketPackageName = "zte.com.market";
        marketInfo34.downloadUrl = "http://imtt.dd.qq.com/16891/862879A44AF0CECA5F163B37444770E5.apk";
        marketMap.Add("zhongxing", marketInfo34);
    }

    public static void RateGame()
    {
        switch (Application.platform)
        {
        case RuntimePlatform.Android:
        {
            using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.tools.unity.AppHelper"))
            {
                androidJavaClass.CallStatic("StartUri", string.Format("market://details?id={0}", Application.identifier), marketMap[TJApp.channel].marketPackageName);
            }
            break;
        }
        default:
            Debug.Log("RateGame:" + TJApp.channel);
            break;
        }
    }

    public static void RateGameAndroid(string marketName, string marketPackageName, string downloadUrl)
    {
        switch (Application.platform)
        {
        case RuntimePlatform.Android:
            if (jo == null)
            {
                jo = new AndroidJavaObject("com.tjutil.JumpRate");
            }
            jo.Call("rate", marketName, marketPackageName, downloadUrl);
            break;
        default:
            Debug.Log("RateGame:" + marketName);
            break;
        }
    }
}
