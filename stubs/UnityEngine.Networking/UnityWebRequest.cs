// Stand-in for Unity's web requests (UnityEngine.Networking): serves <webRoot>/<host>/<path> from a local folder; no real network.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        // The folder that plays the web; null serves nothing.
        public static string webRoot = Environment.GetEnvironmentVariable("CATMARIO_WEB_ROOT");

        string url;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error;

        public static UnityWebRequest Get(string url) => new UnityWebRequest { url = url };

        // Answers at once: the file under webRoot (200), or a request with no answer (error, code 0, no data).
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string file = Locate(url);
            if (file != null) downloadHandler.data = File.ReadAllBytes(file);
            else error = "Cannot resolve destination host";
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        static string Locate(string url)
        {
            if (string.IsNullOrEmpty(webRoot) || !Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.Host == "") return null;
            string root = Path.GetFullPath(webRoot).TrimEnd(Path.DirectorySeparatorChar);
            string path = Path.GetFullPath(Path.Combine(root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
            return path.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(path) ? path : null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public byte[] data;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }
}
