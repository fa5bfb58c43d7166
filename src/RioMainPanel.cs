using UnityEngine;

/// <summary>
/// 主界面
/// </summary>
public class RioMainPanel : MonoBehaviour
{
    public RioSkinPanel skinPanel; // 皮肤面板
}
