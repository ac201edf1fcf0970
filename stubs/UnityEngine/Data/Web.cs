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
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        // returns the error text (null on success); networkError is set when nothing answered
        internal static string Get(string url, Dictionary<string, string> headers, out byte[] data, out long code, out bool networkError)
        {
            data = new byte[0];
            code = 0;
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
                    code = (long)resp.StatusCode;
                    return resp.IsSuccessStatusCode ? null : code + " " + resp.ReasonPhrase;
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

    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] data;
        long code;
        bool netError;
        double started = Engine.now;

        public WWW(string url)
        {
            this.url = url;
            error = WebFetch.Get(url, null, out data, out code, out netError);
        }

        public string url { get; private set; }
        public string error { get; private set; }
        // Fetched at once, but done only from the next frame on, as a real request is.
        public bool isDone { get { return Engine.now > started; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return WebFetch.Text(data); } }

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(data);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.LoadImage(data);
        }

        public override bool keepWaiting { get { return !isDone; } }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public byte[] data { get { return bytes; } }
        public string text { get { return WebFetch.Text(bytes); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequest : IDisposable
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        public AsyncOperation SendWebRequest()
        {
            byte[] data;
            long code;
            bool netError;
            error = WebFetch.Get(url, headers, out data, out code, out netError);
            responseCode = code;
            isNetworkError = netError;
            if (downloadHandler != null)
            {
                downloadHandler.bytes = data;
            }
            isDone = true;
            AsyncOperation op = new AsyncOperation();
            op.isDone = true;
            return op;
        }

        public void Dispose() { }
    }
}
