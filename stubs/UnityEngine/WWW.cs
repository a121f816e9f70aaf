// Stand-in for the Unity engine: the legacy WWW download (file:// read at once, http(s):// on a background task).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient _http = new HttpClient();
        private readonly string _url;
        private volatile bool _done;
        private string _error;
        private byte[] _bytes = new byte[0];

        public WWW(string url)
        {
            _url = url ?? "";
            if (_url.StartsWith("file://"))
            {
                ReadFile();
            }
            else if (_url.StartsWith("http://") || _url.StartsWith("https://"))
            {
                Task.Run(Download);
            }
            else
            {
                Finish(null, "Unsupported URL: " + _url);
            }
        }

        public string url { get { return _url; } }
        public bool isDone { get { return _done; } }
        public string error { get { return _done ? _error : null; } }
        public byte[] bytes { get { return _bytes; } }
        public string text { get { return Encoding.UTF8.GetString(_bytes); } }

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(_bytes);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(_bytes);
        }

        /// <summary>
        /// Does nothing here, so a pending download runs on; Unity's WWW aborts an unfinished
        /// request.
        /// </summary>
        public void Dispose()
        {
        }

        private void ReadFile()
        {
            string path;
            try
            {
                path = new Uri(_url).LocalPath;
            }
            catch (UriFormatException)
            {
                path = Uri.UnescapeDataString(_url.Substring("file://".Length));
            }
            if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
            else Finish(null, "Couldn't open file " + path);
        }

        private async Task Download()
        {
            try
            {
                using (HttpResponseMessage response = await _http.GetAsync(_url))
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync();
                    Finish(data, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        private void Finish(byte[] data, string error)
        {
            _bytes = data ?? new byte[0];
            _error = error;
            _done = true;
        }
    }
}
