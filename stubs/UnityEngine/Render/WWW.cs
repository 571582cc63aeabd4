// Stands in for UnityEngine.WWW (GET only). There is no network here: file:// URLs and http(s) URLs on this machine
// (localhost, 127.0.0.1) are fetched for real on a background thread; any other host fails with error "unreachable".
// A coroutine may yield it: it waits until isDone.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;
        byte[] data;
        string failure;
        Texture2D tex;

        public WWW(string url)
        {
            this.url = url;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                Finish(null, "malformed URL");
                return;
            }
            bool local = uri.IsFile ||
                ((uri.Scheme == "http" || uri.Scheme == "https") && (uri.IsLoopback || uri.Host == "localhost"));
            if (!local)
            {
                Finish(null, "unreachable");
                return;
            }
            new Thread(() => Fetch(uri)) { IsBackground = true, Name = "WWW " + url }.Start();
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
        public string text { get { return done && data != null ? Encoding.UTF8.GetString(data) : string.Empty; } }

        // A texture made from the bytes (size read from the image header; the pixels are blank).
        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    tex = new Texture2D(2, 2);
                    if (done && data != null) tex.LoadImage(data);
                }
                return tex;
            }
        }

        public override bool keepWaiting { get { return !done; } }

        public void Dispose() { }

        void Fetch(Uri uri)
        {
            try
            {
                if (uri.IsFile)
                {
                    Finish(File.ReadAllBytes(uri.LocalPath), null);
                }
                else
                {
                    using (var client = new WebClient()) Finish(client.DownloadData(uri), null);
                }
            }
            catch (WebException e)
            {
                var response = e.Response as HttpWebResponse;
                Finish(null, response != null ? (int)response.StatusCode + " " + response.StatusDescription : e.Message);
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        void Finish(byte[] bytes, string error)
        {
            data = bytes;
            failure = error;
            done = true;
        }
    }
}
