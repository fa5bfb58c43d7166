/*
 * Exercises the game's service layer inside a built scene. Each test builds the scene for a
 * platform, advances frames with Host.Step, and drives buttons or sends SDK messages through
 * AndroidJavaObject.UnitySendMessage. It then checks the recorded native calls in
 * AndroidJavaObject.calls, the analytics reports in TJReYunAPI.reports, PlayerPrefs and Host.logs.
 * Canned native return values go into AndroidJavaObject.answers before the code that reads them
 * runs. Tests that redirect web requests to a temporary folder through UnityWebRequest.webRoot
 * restore it in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using VELMENEX;
using VELMENEX.DevKit;
using Xunit;
using EventType = VELMENEX.DevKit.EventType;

public class ServiceTests
{
    /// <summary>
    /// Class name of the Android activity; used both as the answer for the current activity and as
    /// the prefix of the pay, login and getSystemService calls expected on it.
    /// </summary>
    const string Activity = "com.unity3d.player.UnityPlayerActivity";

    /// <summary>
    /// Builds a fresh scene for the platform and advances one frame, so the scene's components have
    /// started before a test touches them; tests that must set prefs or swap components before that
    /// frame, such as the banner test, call Scene.Build directly.
    /// </summary>
    static void Start(RuntimePlatform platform = RuntimePlatform.WindowsEditor)
    {
        Scene.Build(platform);
        Host.Step();
    }

    // The scene's SDK object ("TJDK") that the SDKs call back by name
    static GameObject Tjdk() => RioAdsManager.Instance.transform.parent.Find("TJDK").gameObject;

    /// <summary>
    /// The "what" field of the most recent analytics report; it throws if nothing has been reported
    /// yet.
    /// </summary>
    static string LastEvent() => TJReYunAPI.reports.Last()["what"];

    /// <summary>
    /// Counts recorded native calls equal to the given signature, so the arguments must match
    /// character for character.
    /// </summary>
    static int Count(string call) => AndroidJavaObject.calls.Count(c => c == call);

    // The store panel as the scene wires it: every RectTransform and Button field gets its own child
    static RioStorePanel Store()
    {
        // The holder starts inactive so the panel's own start-up waits until every field below is
        // assigned; activating it at the end starts the panel with all references in place.
        var holder = new GameObject("StoreHolder");
        holder.SetActive(false);
        var s = Scene.Child<RioStorePanel>("Store", holder.transform);
        // Only public fields are visited; each Button or RectTransform field gets a child named
        // after the field, and fields of other types stay unset.
        foreach (var f in typeof(RioStorePanel).GetFields())
            if (f.FieldType == typeof(Button)) f.SetValue(s, Scene.Button(f.Name, s.transform));
            else if (f.FieldType == typeof(RectTransform)) f.SetValue(s, Scene.Child<RectTransform>(f.Name, s.transform));
        holder.SetActive(true);
        return s;
    }

    [Fact]
    public void ButtonScale_GrowsOnPressAndShrinksBack()
    {
        // With a starting scale of 2, ten frames after the press reach 2.2, ten percent over the
        // resting scale, and ten frames after release return to 2, compared to 3 decimal places.
        Start();
        var g = new GameObject("Btn");
        g.transform.localScale = new Vector3(2, 2, 1);
        var b = g.AddComponent<ButtonScale>();
        b.OnPointerDown(new PointerEventData());
        Host.Step(10);
        Assert.Equal(2.2f, g.transform.localScale.x, 3);
        b.OnPointerUp(new PointerEventData());
        Host.Step(10);
        Assert.Equal(2f, g.transform.localScale.x, 3);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void FirstStart_NeedsTheAgreementTicked()
    {
        Start();
        // appGuid is set so the agreement and privacy links are built for g1.
        VELMENEX.APP.Api.appGuid = "g1";
        // Each call makes a new dialog under GameController with its toggle and runs one frame, so
        // the dialog decides on start whether to stay visible.
        FirstStart Dialog()
        {
            var f = Scene.Child<FirstStart>("FirstStart", GameController.Instance.transform);
            f.hasRead = Scene.Child<Toggle>("HasRead", f.transform);
            Host.Step();
            return f;
        }
        var first = Dialog();
        Assert.True(first.gameObject.activeSelf);
        // With the toggle unticked, FirstStartGame leaves the dialog open.
        first.FirstStartGame();
        Assert.True(first.gameObject.activeSelf);
        first.hasRead.isOn = true;
        first.FirstStartGame();
        Assert.False(first.gameObject.activeSelf);
        // Once ticked, the dialog hides and stores FirstStart as 1, after which any newly created
        // dialog hides itself on start.
        Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
        Assert.False(Dialog().gameObject.activeSelf);
        first.yhxy();
        first.yszc();
        Assert.Equal(new[] { "https://h5.promo-assets.example/res/g1/agreement.html", "https://h5.promo-assets.example/res/g1/privacy.html" },
            Application.openedUrls);
    }

    [Fact]
    public void StorePanel_BuysRestoresAndRemembers()
    {
        Start();
        var s = Store();
        Assert.False(s.gameObject.activeSelf);
        // ActiveClick opens the panel; after 30 frames its scale animation has ended at 1.
        s.ActiveClick();
        Host.Step(30);
        Assert.True(s.gameObject.activeSelf);
        Assert.Equal(1f, s.panel.localScale.x, 3);
        // The gift and coin tab buttons switch which of the two sub-panels is active.
        s.giftPanelBtn.onClick.Invoke();
        Assert.True(s.giftPanel.gameObject.activeSelf);
        Assert.False(s.coinPanel.gameObject.activeSelf);
        s.coinPanelBtn.onClick.Invoke();
        Assert.True(s.coinPanel.gameObject.activeSelf);

        s.coinBtn6.onClick.Invoke(); // no store answers: unpaid
        Host.Step(30);
        Assert.Equal(0, GameController.Instance.Coin);
        Assert.Equal("store_coin6-6{fail}", LastEvent());

        // Two presses in one frame grant the free gift's 50 coins once; the button is disabled and
        // the second press logs the already-bought message.
        s.giftFreeBtn.onClick.Invoke();
        s.giftFreeBtn.onClick.Invoke();
        Host.Step(30);
        Assert.Equal(50, GameController.Instance.Coin);
        Assert.False(s.giftFreeBtn.interactable);
        Assert.Contains("你已购买过改礼包", Host.logs);

        // ResetStoreState applies orders found in VELMENEX.IAP.Api.orders: this product name gives
        // 1000 coins (50 + 1000 = 1050), unlocks Skin8, turns ads off and saves RioCloseAd,
        // disables gift18, empties the list and shows a success toast.
        var order = new VELMENEX.IAP.Param();
        order.product.name = "金币1000纯净模式新皮肤";
        VELMENEX.IAP.Api.orders.Add(order);
        s.ResetStoreState();
        Assert.Equal(1050, GameController.Instance.Coin);
        Assert.Equal(1, PlayerPrefs.GetInt("Skin8"));
        Assert.False(RioAdsManager.Instance.isOpenAd);
        Assert.Equal(1, PlayerPrefs.GetInt("RioCloseAd"));
        Assert.False(s.gift18Btn.interactable);
        Assert.Empty(VELMENEX.IAP.Api.orders);
        Assert.Contains("Toast: 购买成功", Host.logs);

        // Closing saves the gift states as "y,n,y", free gift and gift18 bought, gift10 not; a new
        // panel reads this back and sets its buttons to match.
        s.closeBtn.onClick.Invoke();
        Assert.False(s.gameObject.activeSelf);
        Assert.Equal("y,n,y", PlayerPrefs.GetString("RioStore"));
        var again = Store();
        again.giftPanelBtn.onClick.Invoke();
        Assert.False(again.giftFreeBtn.interactable);
        Assert.True(again.gift10Btn.interactable);
        Assert.False(again.gift18Btn.interactable);
        Assert.Empty(Host.errors);
    }

    // On Android the purchase toast is made on the activity's UI thread
    [Fact]
    public void Store_ToastOnTheUiThread()
    {
        Start(RuntimePlatform.Android);
        var s = Store();
        var order = new VELMENEX.IAP.Param();
        order.product.name = "金币1000纯净模式新皮肤";
        VELMENEX.IAP.Api.orders.Add(order);
        s.ResetStoreState();
        var calls = AndroidJavaObject.calls;
        // The toast must be made inside runOnUiThread, so that call has to come before the first
        // Toast.makeText; if no makeText was recorded FindIndex gives -1 and the check fails.
        int ui = calls.IndexOf("com.unity3d.player.UnityPlayer.currentActivity.runOnUiThread(UnityEngine.AndroidJavaRunnable)");
        Assert.True(ui >= 0 && ui < calls.FindIndex(c => c.StartsWith("android.widget.Toast.makeText(")));
    }

    [Fact]
    public void Banner_ShowsAtMostOncePerMinute()
    {
        Scene.Build(RuntimePlatform.Android);
        // A stored day of "0" is not today, so on start the daily count of 5 is reset to 0 and
        // BannerDay becomes today's date.
        PlayerPrefs.SetString("BannerDay", "0");
        PlayerPrefs.SetInt("BannerCount", 5);
        Host.Step(); // RioAdsManager starts the banner control
        Assert.Equal(0, BannerCtr.Instance.GetBannerCount());
        Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("BannerDay"));
        // At this pace 3000 frames make a minute, so this wait clears any interval left from
        // start.
        Host.Step(3000); // a minute
        int shown = Count("com.yumi.Main.showBanner()");
        // Trace: the first call shows (shown + 1); the second in the same frame and the third 2900
        // frames later fall inside the minute and do nothing; after 100 more frames, 3000 since
        // the show, the next call shows again (shown + 2).
        BannerCtr.Instance.ShowBanner();
        BannerCtr.Instance.ShowBanner();
        Host.Step(2900);
        BannerCtr.Instance.ShowBanner();
        Assert.Equal(shown + 1, Count("com.yumi.Main.showBanner()"));
        Host.Step(100);
        BannerCtr.Instance.ShowBanner();
        Assert.Equal(shown + 2, Count("com.yumi.Main.showBanner()"));
        BannerCtr.Instance.CloseBanner();
        Assert.Contains("com.yumi.Main.closeBanner()", AndroidJavaObject.calls);
    }

    [Fact]
    public void CrossPromotion()
    {
        // Everything served or cached lives under a new temp folder; a URL's file sits at
        // webRoot/host/path, so the site folder is named after the asset host.
        var root = Directory.CreateTempSubdirectory("promo").FullName;
        var (oldRoot, oldCache) = (UnityWebRequest.webRoot, Application.persistentDataPath);
        try
        {
            Scene.Build(RuntimePlatform.Android);
            UnityWebRequest.webRoot = root;
            Application.persistentDataPath = Path.Combine(root, "cache");
            VELMENEX.APP.Api.appGuid = "g1";
            var site = Path.Combine(root, "h5.promo-assets.example");
            Directory.CreateDirectory(Path.Combine(site, "res/g1/promo"));
            Directory.CreateDirectory(Path.Combine(site, "png"));
            // The config uses single-quoted strings. Item a has tag 2, one icon and a store rule
            // whose {0} is filled with appPackageName; item b sets promoStyle P101 to false, so
            // P101 leaves it out while list panels keep it.
            File.WriteAllText(Path.Combine(site, "res/g1/promo/config.json"),
                "[{'promoGuid':'a','title':'Cat Run','tag':2,'weight':1,'iconList':['ic1'],'appPackageName':'com.cat.run'," +
                "'channelRule':'market://details?id={0}','channelPackageName':'com.store'}," +
                "{'promoGuid':'b','title':'Dog Jump','weight':1,'iconList':['ic2'],'promoStyle':{'P101':false}}]");
            // A 24-byte PNG header whose IHDR width field is 8; the icon sprite's texture width is
            // later checked against it.
            var png = new byte[24];
            (png[0], png[1], png[2], png[3], png[19], png[23]) = (0x89, (byte)'P', (byte)'N', (byte)'G', 8, 4);
            File.WriteAllBytes(Path.Combine(site, "png/ic1.png"), png);
            File.WriteAllBytes(Path.Combine(site, "png/ic2.png"), png);

            // A list panel: both items, each with its own icon and title
            P106 List(Transform parent)
            {
                // Each list panel gets its own item prefab under Scene.prefabs, with an icon Image
                // and a name Text, and places items under Layout.
                var list = Scene.Child<P106>("P106", parent);
                list.layout = Scene.Child<RectTransform>("Layout", list.transform);
                var prefab = Scene.Child<PromoItem>("ItemPrefab", Scene.prefabs);
                prefab.iconImage = Scene.Child<Image>("Icon", prefab.transform);
                prefab.nameText = Scene.Child<Text>("Name", prefab.transform);
                list.prefab = prefab.gameObject;
                return list;
            }
            // Titles are sorted so the check does not depend on the order items are added.
            string[] Titles(P106 list) => list.layout.GetComponentsInChildren<Text>().Select(t => t.text).OrderBy(t => t).ToArray();

            // P101 and the first list sit under an inactive holder and start together in one
            // frame, so both must wait for the config that is still loading.
            var holder = new GameObject("Promo");
            holder.SetActive(false);
            var p101 = Scene.Child<P101>("P101", holder.transform);
            var item = p101.promoItem = Scene.Child<PromoItem>("Item", p101.transform);
            item.iconImage = Scene.Child<Image>("Icon", item.transform);
            item.nameText = Scene.Child<Text>("Name", item.transform);
            item.flag2 = new GameObject("Hot");
            item.flag2.SetActive(false);
            var first = List(holder.transform); // asks in the same frame as P101, before the config is there
            holder.SetActive(true);
            // Three frames let the config and icons load from the temp folder.
            Host.Step(3);

            Assert.True(p101.gameObject.activeSelf);
            Assert.Equal("Cat Run", item.nameText.text); // "Dog Jump" is not for P101
            Assert.Equal(new[] { "Cat Run", "Dog Jump" }, Titles(first));
            Assert.Equal(8, item.iconImage.sprite.texture.width);
            // Item a's tag of 2 turns on flag2, the object assigned as its Hot marker.
            Assert.True(item.flag2.activeSelf);
            // Reports cover the style's Awake and Start, the icon load and the promo being shown,
            // each keyed with app g1.
            var what = TJReYunAPI.reports.Select(r => r["what"]).ToList();
            Assert.Contains("app{g1}-style{P101}-event{Awake}", what);
            Assert.Contains("app{g1}-style{P101}-event{Start}", what);
            Assert.Contains("[icon]-app{g1}-icon{ic1}-event{Load}", what);
            Assert.Contains("[promo]-app{g1}-promo{a}-event{Show}", what);
            // Clicking opens the formatted market URI with the channel package through the native
            // App.StartUri and reports the icon as opened.
            item.OnClick();
            Assert.Contains("tj.tools.App.StartUri(market://details?id=com.cat.run, com.store)", AndroidJavaObject.calls);
            Assert.Equal("[global-icon]-icon{ic1}-event{Open}", LastEvent());

            // A list panel started once the config is there
            var later = new GameObject("Later");
            // This panel starts after the config has loaded; PromoOpen's target is the list, so
            // OnClick reactivates it after OnClose hides it.
            later.SetActive(false);
            var p106 = List(later.transform);
            var open = Scene.Child<PromoOpen>("Open", later.transform);
            open.target = p106.gameObject;
            later.SetActive(true);
            Host.Step(3);

            Assert.Equal(new[] { "Cat Run", "Dog Jump" }, Titles(p106));
            p106.OnClose();
            Assert.False(p106.gameObject.activeSelf);
            open.OnClick();
            Assert.True(p106.gameObject.activeSelf);
            Assert.Empty(Host.errors);
        }
        finally
        {
            (UnityWebRequest.webRoot, Application.persistentDataPath) = (oldRoot, oldCache);
            // The static web root and data path are put back first, even when an assertion failed,
            // then the temp folder is removed.
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void RateGame_OpensTheChannelsMarket()
    {
        Scene.Build(RuntimePlatform.Android);
        TJApp.channel = "huawei";
        // The channel is static, so finally puts it back to "unknown" for the calls and tests that
        // read it later.
        try { RateApp.RateGame(); }
        finally { TJApp.channel = "unknown"; }
        // For this channel RateGame opens the market URI for the app's own identifier with the
        // channel's store package.
        Assert.Contains($"tj.tools.unity.AppHelper.StartUri(market://details?id={Application.identifier}, com.huawei.appmarket)",
            AndroidJavaObject.calls);
        // RateGameAndroid passes its three arguments straight to the native JumpRate.rate call.
        RateApp.RateGameAndroid("华为应用市场", "com.huawei.appmarket", "http://d");
        Assert.Contains("com.tjutil.JumpRate.rate(华为应用市场, com.huawei.appmarket, http://d)", AndroidJavaObject.calls);
        // Off Android RateGame only logs the channel, which is "unknown" again here.
        Application.platform = RuntimePlatform.WindowsEditor;
        RateApp.RateGame();
        Assert.Contains("RateGame:unknown", Host.logs);
    }

    [Fact]
    public void ReYunReports()
    {
        Start();
        var data = new ReYun.Data { appid = "app", channelid = "ch", who = "me", log = true };
        // With this data the install call also writes a log line starting with ReYun kind=install.
        ReYun.Install(data);
        ReYun.Register(data);
        ReYun.Payment(data, "6", "CNY", "1", "金币700", "store", "t1", "700");
        ReYun.Quest(data, "1", "done", "main");
        ReYun.Heartbeat(null);
        RioAdsManager.Event("level", "1", "start");
        var r = TJReYunAPI.reports;
        // Each call adds one report in call order, Heartbeat included even with null data; reports
        // carry the data's fields, SystemInfo's device id and the payment's item name and
        // transaction id.
        Assert.Equal(new[] { "install", "register", "payment", "quest", "heartbeat", "event" }, r.Select(x => x["kind"]));
        Assert.Equal(("app", "ch", SystemInfo.deviceUniqueIdentifier, "me"), (r[1]["appid"], r[1]["channelid"], r[1]["deviceid"], r[1]["who"]));
        Assert.Equal(("金币700", "t1"), (r[2]["iapname"], r[2]["transactionid"]));
        // RioAdsManager.Event joins its arguments as a-b{c}, the same form the store events use.
        Assert.Equal("level-1{start}", r[5]["what"]);
        Assert.Contains(Host.logs, l => l.StartsWith("ReYun kind=install"));
    }

    [Fact]
    public void ExternCallback_RunsHandlersByGuid()
    {
        Start();
        string got = "";
        var cbi = new CallbackInfo();
        // Handlers are registered per EventType on one CallbackInfo and stored under the guid that
        // Set returns.
        cbi.Add(EventType.发放奖励, () => got += "reward;");
        cbi.Add<string>(EventType.关闭, s => got += "close " + s + ";");
        var guid = CallbackManager.Set(cbi);
        // Messages read guid|event|argument: Reward runs the 发放奖励 handler, Close passes ad1 to the
        // 关闭 handler, and an unknown guid runs nothing and logs no error.
        AndroidJavaObject.UnitySendMessage("CallbackManager", "ExternCallback", guid + "|Reward|");
        AndroidJavaObject.UnitySendMessage("CallbackManager", "ExternCallback", guid + "|Close|ad1");
        AndroidJavaObject.UnitySendMessage("CallbackManager", "ExternCallback", "unknown|Reward|");
        Assert.Equal("reward;close ad1;", got);
        Assert.Contains("ExternCallback = " + guid + " - Reward - ", Host.logs);
        Assert.Empty(Host.errors);
    }

    // The revive panel's reward ad through each network; the SDK answers by UnitySendMessage to TJDK; a banner runs its caller's 曝光 handler
    [Theory]
    [InlineData("Yumi", "com.yumi.Main.showSplash()", "TJYumiAds_OnCallback", "Splash|onADClosed")]
    [InlineData("Xiaomi", "com.mi.ads.Main.showSplash()", "TJXiaomiAd_OnCallback", "msg=Splash|onADExposure")]
    [InlineData("TTAd", "tj.sdk.TTAd.Act.ShowVideo()", "TTAd_OnCallback", "Video|onVideoComplete")]
    [InlineData("TorchAd", "tj.sdk.TorchAd.Act.ShowVideo()", "TorchAd_OnCallback", "video|isPlayCompletion")]
    public void AdNetworks(string net, string show, string method, string message)
    {
        Scene.Build(RuntimePlatform.Android);
        var tjdk = Tjdk();
        // For any network but the default one, the scene's default manager is removed, the
        // network's Act object and a ready video are registered as answers, and its manager is
        // added, all before the first frame.
        if (net != "Yumi")
        {
            UnityEngine.Object.DestroyImmediate(tjdk.GetComponent<VELMENEX.SDK.TJYumiAds.Manager>());
            var act = "tj.sdk." + net + ".Act";
            AndroidJavaObject.answers[act + ".instance"] = new AndroidJavaObject(act);
            AndroidJavaObject.answers[act + ".VideoReady"] = true;
            tjdk.AddComponent(net == "Xiaomi" ? typeof(VELMENEX.SDK.TJXiaomiAd.Manager)
                : net == "TTAd" ? typeof(VELMENEX.SDK.TTAd.Manager) : typeof(VELMENEX.SDK.TorchAd.Manager));
        }
        Host.Step();
        var player = GameController.Instance.player;
        // The player starts at x = 3; a granted revive moves it to x = -6.
        player.transform.position = new Vector3(3, -3.6f);
        var panel = CatRioUIManager.Instance.rioGamePanel;
        panel.FuhuoPanel();
        // The revive button asks the current network to show its ad; the panel stays open until
        // the SDK's reply reaches TJDK.
        panel.fuhuoBtn.onClick.Invoke();
        Assert.Contains(show, AndroidJavaObject.calls);
        Assert.True(panel.fuhuoPanel.activeSelf);
        AndroidJavaObject.UnitySendMessage("TJDK", method, message);
        Assert.False(panel.fuhuoPanel.activeSelf);
        Assert.Equal(-6, player.transform.position.x, 2);
        int exposed = 0;
        // ShowBanner runs the banner's 曝光 handler once before it returns.
        var banner = new TJAds.Param { place = TJAds.Place.TJADS_QP_EXIT };
        banner.cbi.Add(EventType.曝光, () => exposed++);
        TJAds.ShowBanner(banner);
        Assert.Equal(1, exposed);
        Assert.Empty(Host.errors);
    }

    // TTAd behind the online switch initialises only once TJCfg's parameters arrive and say adOpen;
    // an error page is no parameters, and the next waiter asks again
    [Fact]
    public void TTAd_ShieldWaitsForOnlineParameters()
    {
        Scene.Build(RuntimePlatform.Android);
        // The guid in the folder name keeps separate runs apart.
        var root = Path.Combine(Path.GetTempPath(), "catmario-cfg-" + VELMENEX.Guid.New());
        var url = new Uri(TJCfg.url);
        // The config is placed at webRoot/host/path of TJCfg.url so the web request finds it.
        var file = Path.Combine(root, url.Host, url.AbsolutePath.TrimStart('/'));
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "<html>502 Bad Gateway</html>");
        var old = UnityWebRequest.webRoot;
        UnityWebRequest.webRoot = root;
        try
        {
            Tjdk().AddComponent<VELMENEX.SDK.TTAd.Manager>().shield = true;
            // The HTML error page gives no parameters, so the shielded manager keeps waiting,
            // TTAd's Init is not called and no error is logged.
            Host.Step(2);
            Assert.DoesNotContain("tj.sdk.TTAd.Act.instance.Init()", AndroidJavaObject.calls);
            Assert.Empty(Host.errors);
            // With valid parameters in place, a new WaitForData call fetches again; its callback
            // runs and the waiting manager now initialises TTAd.
            File.WriteAllText(file, "{\"adOpen\": true}");
            bool ran = false;
            TJCfg.WaitForData(() => ran = true);
            Host.Step(2);
            Assert.True(ran);
            Assert.Contains("tj.sdk.TTAd.Act.instance.Init()", AndroidJavaObject.calls);
        }
        finally
        {
            UnityWebRequest.webRoot = old;
            Directory.Delete(root, true);
        }
    }

    // Coin packs and a paid gift through each store SDK, then the quit button
    [Theory]
    [InlineData(true, "com.mi.pay.Main.pay(6)", "com.mi.pay.Main.pay(10)")]
    [InlineData(false, Activity + ".pay(60, 金币700, 金币700)", Activity + ".pay(100, 金币1000新皮肤, 金币1000新皮肤)")]
    public void StoreSdks_PayAndQuit(bool xiaomi, string payCoins, string payGift)
    {
        Scene.Build(RuntimePlatform.Android);
        // The second data row's SDK calls login_guest and pay on this activity.
        AndroidJavaObject.answers["com.unity3d.player.UnityPlayer.currentActivity"] = new AndroidJavaObject(Activity);
        // Each store SDK replies through its own callback method on TJDK.
        var method = xiaomi ? "TJXiaomiGamecenter_OnCallback" : "TJYYBao_OnCallback";
        if (xiaomi) Tjdk().AddComponent<VELMENEX.SDK.TJXiaomiGamecenter.Manager>();
        else Tjdk().AddComponent<VELMENEX.SDK.TJYYBao.Manager>();
        Host.Step();
        // The first frame logs in through the chosen SDK.
        Assert.Contains(xiaomi ? "com.mi.pay.Main.login()" : Activity + ".login_guest()", AndroidJavaObject.calls);
        var s = Store();

        s.coinBtn6.onClick.Invoke();
        Assert.Contains(payCoins, AndroidJavaObject.calls);
        // A reply starting with -1 records fail and grants nothing; one starting with 0 records
        // success and, after the frames, grants 700 coins.
        AndroidJavaObject.UnitySendMessage("TJDK", method, "-1|cancel");
        Assert.Equal("store_coin6-6{fail}", LastEvent());
        s.coinBtn6.onClick.Invoke();
        AndroidJavaObject.UnitySendMessage("TJDK", method, "0|ok");
        Host.Step(30);
        Assert.Equal(700, GameController.Instance.Coin);
        Assert.Equal("store_coin6-6{success}", LastEvent());

        // gift10 grants 1000 coins (700 + 1000 = 1700) and Skin10, disables its button and saves
        // the gift states as "n,y,n".
        s.gift10Btn.onClick.Invoke();
        Assert.Contains(payGift, AndroidJavaObject.calls);
        AndroidJavaObject.UnitySendMessage("TJDK", method, "0|ok");
        Host.Step(30);
        Assert.Equal(1700, GameController.Instance.Coin);
        Assert.Equal(1, PlayerPrefs.GetInt("Skin10"));
        Assert.False(s.gift10Btn.interactable);
        Assert.Equal("n,y,n", PlayerPrefs.GetString("RioStore"));

        // Quitting goes through the first row's SDK exit call, while the second row requests an
        // Application quit.
        TJApp.Quit();
        Assert.Equal(xiaomi, AndroidJavaObject.calls.Contains("com.mi.pay.Main.onExitGame()"));
        Assert.Equal(!xiaomi, Application.quitRequested);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void WakeUp()
    {
        Start(RuntimePlatform.Android);
        var wake = Tjdk().AddComponent<VELMENEX.SDK.TJWakeUp.Manager>();
        // With threshold 30, a callback value of 20000 shows no interstitial, while 45000 logs the
        // wake message and shows one.
        wake.threshold = 30;
        AndroidJavaObject.UnitySendMessage("TJDK", "TJWakeUp_OnCallback", "20000");
        Assert.DoesNotContain("com.yumi.Main.showInsert()", AndroidJavaObject.calls);
        AndroidJavaObject.UnitySendMessage("TJDK", "TJWakeUp_OnCallback", "45000");
        Assert.Contains("唤醒!", Host.logs);
        Assert.Contains("com.yumi.Main.showInsert()", AndroidJavaObject.calls);
    }

    [Fact]
    public void DeviceId()
    {
        Scene.Build(RuntimePlatform.Android);
        var answers = AndroidJavaObject.answers;
        // Three answers chain: the current activity, its getSystemService result and the id that
        // TelephonyManager returns; the call must ask for the "phone" service.
        answers["com.unity3d.player.UnityPlayer.currentActivity"] = new AndroidJavaObject(Activity);
        answers[Activity + ".getSystemService"] = new AndroidJavaObject("android.telephony.TelephonyManager");
        answers["android.telephony.TelephonyManager.getDeviceId"] = "860000000000001";
        Assert.Equal("860000000000001", new TelephonyManager().getDeviceId());
        Assert.Contains(Activity + ".getSystemService(phone)", AndroidJavaObject.calls);
    }

    // With no network ready the revive button gives no reward: the revive panel stays
    [Fact]
    public void RewardAdWithNoReadyNetworkGivesNoReward()
    {
        Start(RuntimePlatform.Android);
        // Removing the default manager leaves no network ready, so the revive button grants
        // nothing: the panel stays open and the player stays at x = 3.
        UnityEngine.Object.DestroyImmediate(Tjdk().GetComponent<VELMENEX.SDK.TJYumiAds.Manager>());
        var player = GameController.Instance.player;
        player.transform.position = new Vector3(3, -3.6f);
        var panel = CatRioUIManager.Instance.rioGamePanel;
        panel.FuhuoPanel();
        panel.fuhuoBtn.onClick.Invoke();
        Assert.True(panel.fuhuoPanel.activeSelf);
        Assert.Equal(3, player.transform.position.x, 2);
        Assert.Empty(Host.errors);
    }
}
