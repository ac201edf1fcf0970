// Stands in for Unity's WWW and UnityWebRequest: http(s) through System.Net.Http and file:// URLs, fetched when started.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    internal static class WebFetch
    {
        /// <summary>
        /// Requests give up after 30 seconds; Unity's web requests have no timeout unless one is
        /// set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        // returns the error text (null on success); networkError is set when nothing answered
        internal static string Get(string url, Dictionary<string, string> headers, out byte[] data, out bool networkError)
        {
            data = new byte[0];
            networkError = false;
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    data = File.ReadAllBytes(uri.LocalPath);
                    return null;
                }
                HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Get, uri);
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using (HttpResponseMessage resp = client.Send(req))
                using (MemoryStream ms = new MemoryStream())
                {
                    resp.Content.ReadAsStream().CopyTo(ms);
                    data = ms.ToArray();
                    return resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                networkError = true;
                return e.Message;
            }
        }

        internal static string Text(byte[] data)
        {
            return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
        }
    }

    public class WWW : CustomYieldInstruction
    {
        byte[] data;
        double started = Engine.now;

        public WWW(string url)
        {
            bool netError;
            error = WebFetch.Get(url, null, out data, out netError);
        }

        public string error { get; private set; }
        // Fetched at once, but done only from the next frame on, as a real request is.
        public bool isDone { get { return Engine.now > started; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return WebFetch.Text(data); } }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.LoadImage(data);
        }

        public override bool keepWaiting { get { return !isDone; } }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public string text { get { return WebFetch.Text(bytes); } }
    }

    public class UnityWebRequest : IDisposable
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        string url;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri };
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public AsyncOperation Send()
        {
            byte[] data;
            bool netError;
            // Send blocks until the response is in and returns an operation that is already done;
            // Unity's Send starts the request and returns at once.
            error = WebFetch.Get(url, headers, out data, out netError);
            isNetworkError = netError;
            isHttpError = error != null && !netError;
            downloadHandler.bytes = data;
            AsyncOperation op = new AsyncOperation();
            op.isDone = true;
            return op;
        }

        public void Dispose() { }
    }
}
