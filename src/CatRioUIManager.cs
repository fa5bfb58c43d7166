/*
 * Holds the game panel, the main panel and a cover-mask transition. Each transition shows the mask
 * and runs an optional start callback. It then waits half a second, runs the covered callback,
 * waits another half second, hides the mask and runs the end callback. DisplayMaskInfo and
 * DisplayMaskNextLevel use the covered step to restart or load the next level while the screen is
 * hidden.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// UI管理：游戏面板、主面板和过场遮罩
/// </summary>
public class CatRioUIManager : MonoBehaviour
{
    public static CatRioUIManager Instance;
    public RioGamePanel rioGamePanel;
    public RioMainPanel rioMainPanel;
    public GameObject mask; // 过场遮罩

    void Awake()
    {
        // Instance is set only here, so callers need this object to have woken before they use it.
        Instance = this;
    }

    //遮罩后在检查点重玩
    public void DisplayMaskInfo()
    {
        DisplayMaskTOCallBack(null, GameController.Instance.RestartGame, null);
    }

    //遮罩后进入下一关
    public void DisplayMaskNextLevel()
    {
        DisplayMaskTOCallBack(null, GameController.Instance.NextLevel, null);
    }

    public void DisplayMaskTOCallBack(Action onStart, Action onCovered, Action onEnd)
    {
        // The coroutine runs on this object: if it is deactivated mid-transition, the mask stays
        // shown and the remaining callbacks never run.
        StartCoroutine(MaskAnim(onStart, onCovered, onEnd));
    }

    IEnumerator MaskAnim(Action onStart, Action onCovered, Action onEnd)
    {
        mask.SetActive(true);
        if (onStart != null) onStart();
        yield return new WaitForSeconds(0.5f);
        if (onCovered != null) onCovered();
        yield return new WaitForSeconds(0.5f);
        mask.SetActive(false);
        if (onEnd != null) onEnd();
    }
}
