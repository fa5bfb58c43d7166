/*
 * An Android Java proxy for the interface named in the base call; it defines no handling methods
 * of its own.
 */
using UnityEngine;

/// <summary>
/// 交给应用宝（米大师）SDK 的截屏回调代理
/// </summary>
public class UnityScreenCaptureHelper : AndroidJavaProxy
{
    public UnityScreenCaptureHelper() : base("com.tencent.midas.api.IScreenCapture")
    {
    }
}
