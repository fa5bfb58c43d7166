/*
 * Shop panel with a coin tab and a gift tab. Awake loads the bought-gift flags from PlayerPrefs,
 * wires every button and leaves the panel inactive until ActiveClick pops it open. Coin buttons
 * build a TJIap.Param with price, name and callbacks, then call TJIap.Purchase; the reward
 * callback tweens GameController.Instance.Coin up, and both callbacks send a TJGsa event. Gift
 * buttons do the same for two paid packs and grant a free pack directly. Each gift is one-time,
 * tracked in storeDataStrs and stored by SaveData. ResetStoreState queries outstanding purchases
 * and grants each one by matching its product name.
 */
using System.Collections.Generic;
using DG.Tweening;
using VELMENEX.DevKit;
using UnityEngine;
using UnityEngine.UI;
using EventType = VELMENEX.DevKit.EventType;

/// <summary>
/// 商店界面
/// </summary>
public class RioStorePanel : MonoBehaviour
{
    public RectTransform bg;
    public RectTransform panel;
    public RectTransform coinPanel;
    public RectTransform giftPanel;
    public Button coinPanelBtn;
    public Button giftPanelBtn;
    public Button coinBtn1;
    public Button coinBtn6;
    public Button coinBtn12;
    public Button coinBtn18;
    public Button giftFreeBtn;
    public Button gift10Btn;
    public Button gift18Btn;
    public Button closeBtn;
    /// <summary>
    /// Comma-joined "y"/"n" flags for the free, 10 and 18 gifts, in that order. The same string is
    /// kept in PlayerPrefs under "RioStore".
    /// </summary>
    public string storeData;
    /// <summary>
    /// Split form of storeData. Index btnId - 1 belongs to gift button btnId: 0 is giftFreeBtn, 1
    /// is gift10Btn and 2 is gift18Btn.
    /// </summary>
    private string[] storeDataStrs;

    private void Awake()
    {
        // Init runs before the listeners are added, so storeDataStrs exists before any click.
        Init();
        coinBtn1.onClick.AddListener(() => { CoinBtnClick(1); });
        coinBtn6.onClick.AddListener(() => { CoinBtnClick(6); });
        coinBtn12.onClick.AddListener(() => { CoinBtnClick(12); });
        // coinBtn18 is wired to the 30 price case; CoinBtnClick has cases for 1, 6, 12 and 30.
        coinBtn18.onClick.AddListener(() => { CoinBtnClick(30); });
        giftFreeBtn.onClick.AddListener(() =>
        {
            GiftBtnClick(1);
        });
        gift10Btn.onClick.AddListener(() => { GiftBtnClick(2); });
        gift18Btn.onClick.AddListener(() => { GiftBtnClick(3); });
        coinPanelBtn.onClick.AddListener(CoinPanelBtnClick);
        giftPanelBtn.onClick.AddListener(GiftPanelBtnClick);
        closeBtn.onClick.AddListener(CloseBtnClick);
        coinPanel.gameObject.SetActive(true);
        // The coin tab is the default view; the whole panel then stays hidden until ActiveClick.
        giftPanel.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    void Start()
    {


    }

    public void Init()
    {
        if (PlayerPrefs.HasKey("RioStore"))
        {
            storeData = PlayerPrefs.GetString("RioStore");
        }
        else
        {
            // With nothing saved, no gift counts as bought.
            storeData = "n,n,n";
        }

        // The later reads index 0 to 2, so the string is expected to hold three entries; "n,n,n"
        // yields three "n".
        storeDataStrs = storeData.Split(',');
    }

    private void CoinPanelBtnClick()
    {
        coinPanel.gameObject.SetActive(true);
        giftPanel.gameObject.SetActive(false);
    }

    private void GiftPanelBtnClick()
    {
        coinPanel.gameObject.SetActive(false);
        giftPanel.gameObject.SetActive(true);
        // Bought gifts are disabled each time the gift tab opens, which shows the flags loaded by
        // Init.
        if (storeDataStrs[0] == "y")
        {
            giftFreeBtn.interactable = false;
        }

        if (storeDataStrs[1] == "y")
        {
            gift10Btn.interactable = false;
        }

        if (storeDataStrs[2] == "y")
        {
            gift18Btn.interactable = false;
        }
    }

    public void CoinBtnClick(int price)
    {
        var param = new TJIap.Param();
        TJGsa.Param purchaseEvent = new TJGsa.Param();
        // The event id carries the price, for example "store_coin6" for price 6. Each callback
        // adds the price as the dictionary key, with "success" or "fail" as the value.
        purchaseEvent.id = "store_coin" + price;
        // Each case sets price, name and description. The name strings are the ones
        // ResetStoreState matches when it re-grants outstanding purchases. A price with no case
        // leaves param without product data or callbacks, but it still reaches Purchase.
        switch (price)
        {
            case 1:
                param.product.price = 1f;
                param.product.name = "金币100";
                param.product.description = "金币100";
                param.cbi.Add(EventType.发放奖励, () =>
                {
                    // Coins are granted only inside the reward callback. DOTween runs Coin from
                    // its current value to that value plus 100 over 0.5 s, so the display counts
                    // up instead of jumping.
                    DOTween.To(() => GameController.Instance.Coin, (x) => GameController.Instance.Coin = x,
                        GameController.Instance.Coin + 100, 0.5f);
                    purchaseEvent.dic.Add("1", "success");
                    TJGsa.Event(purchaseEvent);
                });
                param.cbi.Add(EventType.不发奖励, () =>
                {
                    purchaseEvent.dic.Add("1", "fail");
                    TJGsa.Event(purchaseEvent);
                });
                break;
            case 6:
                param.product.price = 6f;
                param.product.name = "金币700";
                param.product.description = "金币700";
                param.cbi.Add(EventType.发放奖励, () =>
                {
                    DOTween.To(() => GameController.Instance.Coin, (x) => GameController.Instance.Coin = x,
                        GameController.Instance.Coin + 700, 0.5f);
                    purchaseEvent.dic.Add("6", "success");
                    TJGsa.Event(purchaseEvent);
                });
                param.cbi.Add(EventType.不发奖励, () =>
                {
                    purchaseEvent.dic.Add("6", "fail");
                    TJGsa.Event(purchaseEvent);
                });
                break;
            case 12:
                param.product.price = 12f;
                param.product.name = "金币1500";
                param.product.description = "金币1500";
                param.cbi.Add(EventType.发放奖励, () =>
                {
                    DOTween.To(() => GameController.Instance.Coin, (x) => GameController.Instance.Coin = x,
                        GameController.Instance.Coin + 1500, 0.5f);
                    purchaseEvent.dic.Add("12", "success");
                    TJGsa.Event(purchaseEvent);
                });
                param.cbi.Add(EventType.不发奖励, () =>
                {

                    purchaseEvent.dic.Add("12", "fail");
                    TJGsa.Event(purchaseEvent);
                });
                break;
            case 30:
                param.product.price = 30f;
                param.product.name = "金币3800";
                param.product.description = "金币3800";
                param.cbi.Add(EventType.发放奖励, () =>
                {
                    DOTween.To(() => GameController.Instance.Coin, (x) => GameController.Instance.Coin = x,
                        GameController.Instance.Coin + 3800, 0.5f);
                    purchaseEvent.dic.Add("30", "success");
                    TJGsa.Event(purchaseEvent);
                });
                param.cbi.Add(EventType.不发奖励, () =>
                {

                    purchaseEvent.dic.Add("30", "fail");
                    TJGsa.Event(purchaseEvent);
                });
                break;
        }

        TJIap.Purchase(param);
    }

    public void GiftBtnClick(int btnId)
    {
        // A gift already marked "y" is refused before any purchase starts.
        if (storeDataStrs[btnId - 1] == "y")
        {
            Debug.Log("你已购买过改礼包");
            return;
        }

        TJIap.Param param = new TJIap.Param();
        TJGsa.Param purchaseEvent = new TJGsa.Param();
        purchaseEvent.id = "store_gift" + btnId;
        switch (btnId)
        {
            // The free gift needs no payment: it adds 50 coins and marks itself bought
            // immediately, then continues to the shared Purchase and SaveData calls below.
            case 1:
                DOTween.To(() => GameController.Instance.Coin, (x) => GameController.Instance.Coin = x,
                    GameController.Instance.Coin + 50, 0.5f);
                storeDataStrs[btnId - 1] = "y";
                giftFreeBtn.interactable = false;
                break;
            case 2:
                param.product.price = 10f;
                param.product.name = "金币1000新皮肤";
                param.product.description = "金币1000新皮肤";
                param.cbi.Add(EventType.发放奖励, () =>
                {
                    DOTween.To(() => GameController.Instance.Coin, (x) => GameController.Instance.Coin = x,
                        GameController.Instance.Coin + 1000, 0.5f);
                    // Coins, skin 10, the bought flag and the save all happen inside the reward
                    // callback, so the flag changes only after the payment succeeds.
                    CatRioUIManager.Instance.rioMainPanel.skinPanel.UnLockSkin(10);
                    storeDataStrs[btnId - 1] = "y";
                    gift10Btn.interactable = false;
                    SaveData();
                    purchaseEvent.dic.Add("10", "success");
                    TJGsa.Event(purchaseEvent);
                });
                param.cbi.Add(EventType.不发奖励, () =>
                {
                    purchaseEvent.dic.Add("10", "fail");
                    TJGsa.Event(purchaseEvent);
                });
                break;
            case 3:
                param.product.price = 18f;
                param.product.name = "金币1000纯净模式新皮肤";
                param.product.description = "金币1000纯净模式新皮肤";
                param.cbi.Add(EventType.发放奖励, () =>
                {
                    DOTween.To(() => GameController.Instance.Coin, (x) => GameController.Instance.Coin = x,
                        GameController.Instance.Coin + 1000, 0.5f);
                    CatRioUIManager.Instance.rioMainPanel.skinPanel.UnLockSkin(8);
                    // Besides coins and skin 8, this pack turns ads off for the running
                    // RioAdsManager and across launches through the "RioCloseAd" flag.
                    RioAdsManager.Instance.isOpenAd = false;
                    PlayerPrefs.SetInt("RioCloseAd", 1);
                    storeDataStrs[btnId - 1] = "y";
                    gift18Btn.interactable = false;
                    SaveData();
                    purchaseEvent.dic.Add("18", "success");
                    TJGsa.Event(purchaseEvent);
                });
                param.cbi.Add(EventType.不发奖励, () =>
                {
                    purchaseEvent.dic.Add("18", "fail");
                    TJGsa.Event(purchaseEvent);
                });
                break;
        }

        TJIap.Purchase(param);
        // This save stores the free gift's flag at once; the paid gifts save again inside their
        // own callbacks.
        SaveData();
    }

    public void ResetStoreState()
    {
        Debug.Log("验证支付状态21" + TJApp.channel);
        TJIap.Param param = new TJIap.Param();
        // The callback receives the purchases found by the query; the list may be empty.
        param.cbi.Add(EventType.结束, (List<VELMENEX.IAP.Param> list) => // 查证完成，有可能有0~n个
        {
            Debug.Log("验证支付状态22" + TJApp.channel + "-" + list.Count);
            foreach (VELMENEX.IAP.Param p in list)
            {
                Debug.Log("恢复购买：" + p.product.id + "商品：" + p.product.name);

                // Matching is by product name, using the same strings set in CoinBtnClick and
                // GiftBtnClick. Each match adds coins directly without a tween, shows a toast and
                // calls Consume on the purchase.
                if (p.product.name.Equals("金币100"))
                {
                    GameController.Instance.Coin += 100;
                    TJApp.ShowToast("购买成功");
                    VELMENEX.IAP.Api.Consume(p);
                }

                if (p.product.name.Equals("金币700"))
                {
                    GameController.Instance.Coin += 700;
                    TJApp.ShowToast("购买成功");
                    VELMENEX.IAP.Api.Consume(p);
                }

                if (p.product.name.Equals("金币1500"))
                {
                    GameController.Instance.Coin += 1500;
                    TJApp.ShowToast("购买成功");
                    VELMENEX.IAP.Api.Consume(p);
                }

                if (p.product.name.Equals("金币3800"))
                {
                    GameController.Instance.Coin += 3800;
                    TJApp.ShowToast("购买成功");
                    VELMENEX.IAP.Api.Consume(p);
                }
                if (p.product.name.Equals("金币1000新皮肤"))
                {
                    GameController.Instance.Coin += 1000;
                    CatRioUIManager.Instance.rioMainPanel.skinPanel.UnLockSkin(10);
                    // The paid gifts also set their flag and disable their button, as the purchase
                    // callbacks do. The SaveData call after the loop stores these flags.
                    storeDataStrs[1] = "y";
                    gift10Btn.interactable = false;
                    TJApp.ShowToast("购买成功");
                    VELMENEX.IAP.Api.Consume(p);
                }
                if (p.product.name.Equals("金币1000纯净模式新皮肤"))
                {
                    GameController.Instance.Coin += 1000;
                    CatRioUIManager.Instance.rioMainPanel.skinPanel.UnLockSkin(8);
                    RioAdsManager.Instance.isOpenAd = false;
                    PlayerPrefs.SetInt("RioCloseAd", 1);
                    storeDataStrs[2] = "y";
                    gift18Btn.interactable = false;
                    TJApp.ShowToast("购买成功");
                    VELMENEX.IAP.Api.Consume(p);
                }
            }
            // Saving happens once, after all entries, and also when the list is empty.
            SaveData();
        });
        Debug.Log("验证支付状态23" + TJApp.channel);
        TJIap.QueryAll(param);
    }

    public void ActiveClick()
    {
        // Starting from zero scale lets the 0.5 s DOScale to 1 with OutBounce pop the panel in.
        panel.localScale = Vector3.zero;
        gameObject.SetActive(true);
        panel.DOScale(1, 0.5f).SetEase(Ease.OutBounce).OnComplete(()=> { });
    }


    public void CloseBtnClick()
    {
        gameObject.SetActive(false);
    }

    private void SaveData()
    {
        // Rebuilds the comma-joined string from storeDataStrs; for example, ["y","n","n"] becomes
        // "y,n,n".
        storeData = "";
        for (int i = 0; i < storeDataStrs.Length; i++)
        {
            if (i != storeDataStrs.Length - 1)
            {
                storeData += storeDataStrs[i] + ",";
            }
            else
            {
                storeData += storeDataStrs[i];
            }
        }

        PlayerPrefs.SetString("RioStore", storeData);
    }
}
