// Stand-in for UnityEngine.WWW (Unity engine, obsolete web loader): reads local files (file:// or a plain path).
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public byte[] bytes { get; }

        // A file that cannot be read gives no bytes.
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception) { bytes = new byte[0]; }
        }

        public void LoadImageIntoTexture(Texture2D texture) { if (texture != null && bytes.Length > 0) texture.LoadImage(bytes); }
        public void Dispose() { }
    }
}
