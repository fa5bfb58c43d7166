/*
 * Loads an image by URL and keeps a copy on disk under the persistent data path, named by the
 * URL's hash. A cached file is read and turned into a sprite at once, so the callback runs before
 * Get returns. Otherwise the download goes through UnityWebRequestHelper, and the callback runs
 * later, after the bytes are saved. On a request error the callback is never called.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 图片缓存：先读本地文件，没有则下载并保存
/// </summary>
public static class FileCache
{
    public static void Get(string url, Action<Sprite> callback)
    {
        string path = Path.Combine(Application.persistentDataPath, Hash(url));
        if (File.Exists(path))
        {
            callback(ToSprite(File.ReadAllBytes(path)));
            return;
        }
        UnityWebRequestHelper.Get(url, request =>
        {
            if (!string.IsNullOrEmpty(request.error))
            {
                return;
            }
            byte[] data = request.downloadHandler.data;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(path, data);
            callback(ToSprite(data));
        });
    }

    private static string Hash(string url)
    {
        using (MD5 md5 = MD5.Create())
        {
            // MD5 gives 16 bytes, which become 32 lowercase hex characters once the dashes are
            // removed, so the same URL always maps to the same file name.
            return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", "").ToLower();
        }
    }

    private static Sprite ToSprite(byte[] data)
    {
        // The 2 by 2 size is only a start; LoadImage resizes the texture to the decoded image.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(data);
        // Uses the whole texture with a centred pivot.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
