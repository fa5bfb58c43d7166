/*
 * Decides in Awake whether ads are on: a stored RioCloseAd of 1 turns them off, and an absent
 * value counts as on. If ads are on, Start shows the banner. Event wraps one key/value pair into a
 * TJGsa report.
 */
using VELMENEX.DevKit;
using UnityEngine;

/// <summary>
/// 广告与统计
/// </summary>
public class RioAdsManager : MonoBehaviour
{
    public static RioAdsManager Instance;
    public bool isOpenAd; // 是否开启广告（纯净模式关闭）

    void Awake()
    {
        Instance = this;
        // Read in Awake so isOpenAd is settled before any Start, including this one.
        isOpenAd = PlayerPrefs.GetInt("RioCloseAd", 0) != 1;
    }

    void Start()
    {
        if (isOpenAd)
        {
            BannerCtr.Instance.ShowBanner();
        }
    }

    //统计事件
    public static void Event(string id, string key, string value)
    {
        TJGsa.Param param = new TJGsa.Param { id = id };
        param.dic.Add(key, value);
        TJGsa.Event(param);
    }
}
