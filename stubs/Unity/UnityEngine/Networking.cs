// Stand-in for the Unity engine's web requests (WWW and UnityEngine.Networking.UnityWebRequest):
// real HTTP GETs that a coroutine waits for over the frames.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal class Download
    {
        /// <summary>
        /// Unity's web requests have no timeout unless one is set; here every request fails as a
        /// network error after 10 seconds.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal byte[] data;
        internal string error;
        internal bool networkError, httpError;

        internal static async Task<Download> Get(string url)
        {
            Download d = new Download();
            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                d.data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    d.httpError = true;
                    d.error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException)
            {
                d.networkError = true;
                d.error = e.Message;
            }
            return d;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task<Download> task;
        public override bool isDone { get { return task.IsCompleted; } }
    }

    public class UnityWebRequest : IDisposable
    {
        string url;
        Task<Download> task;

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = Download.Get(url);
            return new UnityWebRequestAsyncOperation { task = task };
        }

        public bool isNetworkError { get { return task.Result.networkError; } }
        public bool isHttpError { get { return task.Result.httpError; } }
        public string error { get { return task.Result.error; } }
        public DownloadHandler downloadHandler { get { return new DownloadHandler { data = task.Result.data }; } }

        // Lets go of the download; the request is not read after this.
        public void Dispose() { task = null; }
    }
}

namespace UnityEngine
{
    public class WWW : YieldInstruction, IDisposable
    {
        System.Threading.Tasks.Task<Networking.Download> task;

        public WWW(string url) { task = Networking.Download.Get(url); }

        internal override bool isReady { get { return task.IsCompleted; } }

        public string error { get { return task.Result.error; } }

        // Lets go of the download; the object is not read after this.
        public void Dispose() { task = null; }

        // Gives the texture the size of the downloaded PNG image; other data leaves it as it was.
        public void LoadImageIntoTexture(Texture2D texture)
        {
            byte[] png = task.Result.data;
            // Unity also reads JPEG data and decodes the pixels; this stub only copies the width
            // and height from the PNG header.
            if (png == null || png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') return;
            texture.width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
            texture.height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
        }
    }
}
