/*
 * Shows the revive panel on request and wires its two buttons in Awake, so both button fields must
 * be set before Awake runs. Reviving plays a reward ad; only its 发放奖励 event hides the panel and
 * revives the player. Giving up hides the panel and restarts from the checkpoint behind the mask.
 * getCoinNum is static, so every panel shares it.
 */
using VELMENEX.DevKit;
using UnityEngine;
using UnityEngine.UI;
using EventType = VELMENEX.DevKit.EventType;

/// <summary>
/// 游戏界面：金币计数与复活面板
/// </summary>
public class RioGamePanel : MonoBehaviour
{
    public static int getCoinNum; // 本局获得的金币
    public GameObject fuhuoPanel; // 复活面板
    public Button fuhuoBtn; // 看广告复活
    public Button giveUpBtn; // 放弃

    void Awake()
    {
        fuhuoBtn.onClick.AddListener(FuhuoBtnClick);
        giveUpBtn.onClick.AddListener(GiveUpBtnClick);
    }

    //打开复活面板
    public void FuhuoPanel()
    {
        fuhuoPanel.SetActive(true);
    }

    private void FuhuoBtnClick()
    {
        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(EventType.发放奖励, () =>
        {
            fuhuoPanel.SetActive(false);
            GameController.Instance.RevivePlayer();
        });
        // Only 发放奖励 has a handler, so on 没有广告 or any other outcome the panel stays open.
        TJAds.ShowAD(param, TJAds.Type.reward1);
    }

    private void GiveUpBtnClick()
    {
        fuhuoPanel.SetActive(false);
        CatRioUIManager.Instance.DisplayMaskInfo();
    }
}
