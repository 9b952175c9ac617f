// Stand-in for UnityEngine.WWW (Unity engine, obsolete web loader): reads local files (file:// or a plain path).
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public readonly string url;
        public byte[] bytes { get; }
        public string error { get; }
        public bool isDone => true;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { bytes = new byte[0]; error = e.Message; }
        }

        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public void LoadImageIntoTexture(Texture2D texture) { if (texture != null && bytes.Length > 0) texture.LoadImage(bytes); }
        public void Dispose() { }
    }
}
