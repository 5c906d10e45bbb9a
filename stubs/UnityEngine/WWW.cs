// Stand-in for Unity's WWW and WWWForm: real HTTP through one HttpClient, done synchronously in the
// constructor, always through the http_proxy setting (no proxy set = nothing is sent). file:// URLs read the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        /// <summary>The x-www-form-urlencoded body.</summary>
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                    sb.Append(sb.Length == 0 ? "" : "&").Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW : IDisposable
    {
        static HttpClient client;
        static string clientProxy;

        byte[] body = new byte[0];
        string url;
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(body); } }
        /// <summary>Images are not decoded: a blank texture.</summary>
        public Texture2D texture { get { return new Texture2D(1, 1) { name = url }; } }
        /// <summary>The body read as a bundle file of this stand-in's format (see AssetBundle).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                string tmp = Path.GetTempFileName();
                File.WriteAllBytes(tmp, body);
                var b = AssetBundle.CreateFromFile(tmp);
                File.Delete(tmp);
                return b;
            }
        }

        /// <summary>
        /// The whole request runs inside the constructor, so isDone is already true when it
        /// returns. In Unity a WWW finishes over later frames.
        /// </summary>
        public WWW(string url) { Send(url, null); }
        public WWW(string url, byte[] postData) { Send(url, postData); }
        public WWW(string url, WWWForm form) { Send(url, form.data); }
        public void Dispose() { }

        static HttpClient Client(string proxy)
        {
            if (client == null || clientProxy != proxy)
            {
                client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(10) };
                clientProxy = proxy;
            }
            return client;
        }

        void Send(string address, byte[] post)
        {
            url = address;
            try
            {
                if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) body = File.ReadAllBytes(address.Substring(7));
                else
                {
                    if (!address.Contains("://")) address = "http://" + address;
                    string proxy = Environment.GetEnvironmentVariable("http_proxy");
                    if (string.IsNullOrEmpty(proxy)) proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
                    if (string.IsNullOrEmpty(proxy)) error = "http_proxy not set";
                    else
                    {
                        var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, address);
                        if (post != null)
                        {
                            req.Content = new ByteArrayContent(post);
                            req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        }
                        using (var resp = Client(proxy).Send(req))
                        {
                            body = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                            if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e) { error = e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message; }
            isDone = true;
        }
    }
}
