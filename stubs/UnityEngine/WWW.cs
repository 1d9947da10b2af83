// Stand-in for the Unity engine's WWW. file:// reads a file; http(s):// goes through .NET's web
// request, which honours the http_proxy setting. The request runs to its end when the WWW is made,
// so a coroutine that yields it resumes on the next frame and runs repeat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly string url;
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public int bytesDownloaded { get { return bytes == null ? 0 : bytes.Length; } }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get; private set; }

        /// <summary>A blank texture: pictures are not decoded.</summary>
        public Texture2D texture { get { return new Texture2D(1, 1); } }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring("file://".Length));
                else Request(postData, headers);
            }
            catch (Exception e) { error = e.Message; bytes = new byte[0]; }
        }

        void Request(byte[] postData, Dictionary<string, string> headers)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 10000;
            request.Method = postData == null ? "GET" : "POST";
            if (headers != null)
                foreach (var h in headers)
                {
                    if (h.Key == "Content-Type") request.ContentType = h.Value;
                    else if (h.Key == "If-Modified-Since") request.IfModifiedSince = DateTime.Parse(h.Value);
                    else request.Headers[h.Key] = h.Value;
                }
            if (postData != null)
            {
                if (request.ContentType == null) request.ContentType = "application/x-www-form-urlencoded";
                using (Stream body = request.GetRequestStream()) body.Write(postData, 0, postData.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e)
            {
                response = e.Response as HttpWebResponse;
                if (response == null) throw;
                error = (int)response.StatusCode + " " + response.StatusDescription;
            }
            using (response)
            using (var memory = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(memory);
                bytes = memory.ToArray();
                foreach (string key in response.Headers.AllKeys) responseHeaders[key.ToUpperInvariant()] = response.Headers[key];
                responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.StatusDescription;
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

        /// <summary>
        /// This does nothing because no connection or buffer stays open once the constructor
        /// returns, unlike Unity, where Dispose frees the download.
        /// </summary>
        public void Dispose() { }
    }
}
