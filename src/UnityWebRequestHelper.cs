/*
 * Runs GET requests as coroutines on one hidden helper object. The helper is made on first use and
 * kept across scene loads. The finished request is handed to the callback whether it succeeded or
 * failed, so callers check its error themselves.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 网络请求：在常驻的隐藏物体上用协程发送
/// </summary>
public class UnityWebRequestHelper : MonoBehaviour
{
    private static UnityWebRequestHelper instance;

    public static void Get(string url, Action<UnityWebRequest> callback)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("UnityWebRequestHelper");
            // Surviving scene loads keeps the pending coroutines alive while scenes change.
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UnityWebRequestHelper>();
        }
        instance.StartCoroutine(Send(UnityWebRequest.Get(url), callback));
    }

    private static IEnumerator Send(UnityWebRequest request, Action<UnityWebRequest> callback)
    {
        yield return request.SendWebRequest();
        callback(request);
    }
}
