using UnityEngine;

/// <summary>
/// 皮肤面板
/// </summary>
public class RioSkinPanel : MonoBehaviour
{
    //解锁皮肤，保存在本地
    public void UnLockSkin(int id)
    {
        PlayerPrefs.SetInt("Skin" + id, 1);
    }
}
