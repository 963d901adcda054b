// Stand-in for the Unity engine's web requests: a real HTTP GET through HttpClient.
using System;
using System.Net.Http;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly string url;
        public DownloadHandlerTexture downloadHandler;
        public Result result;
        public string error;

        public UnityWebRequest(string url, DownloadHandlerTexture downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        public AsyncOperation SendWebRequest() => new AsyncOperation { task = Send() };

        async System.Threading.Tasks.Task Send()
        {
            try
            {
                using var response = await client.GetAsync(url, cancel.Token).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    error = "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    result = Result.ProtocolError;
                    return;
                }
                downloadHandler.data = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                result = Result.Success;
            }
            catch (Exception e)
            {
                error = e.Message;
                result = Result.ConnectionError;
            }
        }

        public void Dispose() => cancel.Cancel();
    }

    public class DownloadHandlerTexture
    {
        public byte[] data;

        /// <summary>
        /// Wraps the raw bytes without decoding them, whereas Unity's handler decodes the
        /// downloaded image into a texture.
        /// </summary>
        public Texture2D texture => new Texture2D { data = data };
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string url) => new UnityWebRequest(url, new DownloadHandlerTexture());
    }
}
