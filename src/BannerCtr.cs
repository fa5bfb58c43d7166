/*
 * Lazily created singleton that shows and removes an ad banner through TJAds and keeps a per-day
 * display count in PlayerPrefs. Instance builds its own GameObject on first access, so no scene
 * has to contain it. Awake resets the count whenever the stored day differs from today. ShowBanner
 * forwards to TJAds only when no 60-second cooldown is running. Update advances that cooldown and
 * then clears it, so calls made within a minute of a shown banner are ignored.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;
using UnityEngine.UI;

public class BannerCtr : MonoBehaviour
{
    private static BannerCtr instance;

    /// <value>Property <c>Instance</c> Banner单例类.</value>
    public static BannerCtr Instance
    {
        get
        {
            // The object is created on first access and marked DontDestroyOnLoad, so later
            // accesses in other scenes reuse the same component.
            if (instance == null)
            {
                var go = new GameObject("BannerCtr");
                go.AddComponent<BannerCtr>();
                instance = go.GetComponent<BannerCtr>();
                DontDestroyOnLoad(go);
            }

            return instance;
        }
    }

    private bool isTimer;
    private float Timer;

    private void Awake()
    {
        if (!PlayerPrefs.HasKey("BannerDay"))
        {
            SetBannerCount(0);
            PlayerPrefs.SetString("BannerDay",DateTime.Now.ToString("yyyy-MM-dd"));
        }
        // The comparison is between "yyyy-MM-dd" strings, so the first run on a new calendar day
        // sets the count back to 0 and stores today.
        if (!DateTime.Now.ToString("yyyy-MM-dd").Equals(PlayerPrefs.GetString("BannerDay", "0")))
        {
            SetBannerCount(0);
            PlayerPrefs.SetString("BannerDay",DateTime.Now.ToString("yyyy-MM-dd"));
        }
    }

    void Update()
    {
        if (isTimer)
        {
            Timer += Time.deltaTime;
            // The cooldown ends once the accumulated frame time reaches 60 seconds; until then
            // IeShowBanner skips the TJAds call.
            if (Timer>=60)
            {
                isTimer = false;
                Timer = 0;
            }
        }
    }

    /// <value>Property <c>BannerCount</c> 获得或添加Banner展示次数.</value>
    public int GetBannerCount()
    {
        return PlayerPrefs.GetInt("BannerCount");
    }

    /// <value>Property <c>BannerCount</c> 获得或添加Banner展示次数.</value>
    public void SetBannerCount(int num)
    {
        PlayerPrefs.SetInt("BannerCount", num);
    }
    /// <value>Function <c>ShowBanner</c> 判断Banner是否可展示.</value>
    public void ShowBanner()
    {
        IeShowBanner();
    }
    /// <value>Function <c>CloseBanner</c> 关闭横幅.</value>
    public void CloseBanner()
    {
        Debug.Log("关闭横幅");
        TJAds.RemoveBanner();
    }
    /// <value>Function <c>IeShowBanner</c> 展示横幅.</value>
    void IeShowBanner()
    {
        if (!isTimer)
        {
            TJAds.ShowBanner(new TJAds.Param { place = TJAds.Place.TJADS_QP_EXIT });
            isTimer = true;
            Debug.Log("打开横幅");
        }
    }
}
