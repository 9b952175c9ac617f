// Stand-in helper for Texture2D's PNG encode/decode (Unity engine's ImageConversion): 8-bit PNGs through the BCL's ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.StandIn
{
    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // Unity's rows go bottom-up; PNG rows go top-down.
        internal static byte[] Encode(Color[] pixels, int width, int height, bool alpha)
        {
            int channels = alpha ? 4 : 3;
            var raw = new byte[(width * channels + 1) * height];
            int k = 0;
            for (int row = height - 1; row >= 0; row--)
            {
                raw[k++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[row * width + x];
                    raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b;
                    if (alpha) raw[k++] = c.a;
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);

            var output = new MemoryStream();
            output.Write(Signature, 0, Signature.Length);
            var header = new byte[13];
            WriteBE(header, 0, (uint)width); WriteBE(header, 4, (uint)height);
            header[8] = 8; header[9] = (byte)(alpha ? 6 : 2);
            Chunk(output, "IHDR", header);
            Chunk(output, "IDAT", compressed.ToArray());
            Chunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        static void WriteBE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static uint ReadBE(byte[] b, int at) { return (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; WriteBE(len, 0, (uint)data.Length);
            s.Write(len, 0, 4);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            var crc = new byte[4]; WriteBE(crc, 0, Crc32.Compute(body, 0, body.Length));
            s.Write(crc, 0, 4);
        }

        /// <summary>
        /// This decodes only PNGs with 8-bit samples, no interlacing and a greyscale, grey-alpha,
        /// RGB or RGBA colour type. Palette PNGs and JPEG data return false, unlike Unity's
        /// LoadImage, which reads both.
        /// </summary>
        internal static bool TryDecode(byte[] data, out Color[] pixels, out int width, out int height, out bool alpha)
        {
            pixels = null; width = height = 0; alpha = false;
            if (data == null || data.Length < 8) return false;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
            int pos = 8, colorType = -1;
            var idat = new MemoryStream();
            try
            {
                while (pos + 8 <= data.Length)
                {
                    int len = (int)ReadBE(data, pos);
                    string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    int body = pos + 8;
                    if (type == "IHDR")
                    {
                        width = (int)ReadBE(data, body); height = (int)ReadBE(data, body + 4);
                        if (data[body + 8] != 8 || data[body + 12] != 0) return false;
                        colorType = data[body + 9];
                    }
                    else if (type == "IDAT") idat.Write(data, body, len);
                    else if (type == "IEND") break;
                    pos = body + len + 4;
                }
                int channels = colorType switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
                if (channels == 0 || width <= 0 || height <= 0) return false;
                idat.Position = 0;
                var raw = new MemoryStream();
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
                var bytes = raw.ToArray();
                int stride = width * channels;
                if (bytes.Length < (stride + 1) * height) return false;
                var prev = new byte[stride];
                var cur = new byte[stride];
                pixels = new Color[width * height];
                for (int row = 0; row < height; row++)
                {
                    int filter = bytes[row * (stride + 1)];
                    Array.Copy(bytes, row * (stride + 1) + 1, cur, 0, stride);
                    Unfilter(filter, cur, prev, channels);
                    int y = height - 1 - row;
                    for (int x = 0; x < width; x++)
                    {
                        int i = x * channels;
                        float r, g, b, a = 1f;
                        if (channels <= 2) { r = g = b = cur[i] / 255f; if (channels == 2) a = cur[i + 1] / 255f; }
                        else { r = cur[i] / 255f; g = cur[i + 1] / 255f; b = cur[i + 2] / 255f; if (channels == 4) a = cur[i + 3] / 255f; }
                        pixels[y * width + x] = new Color(r, g, b, a);
                    }
                    var t = prev; prev = cur; cur = t;
                }
                alpha = colorType == 4 || colorType == 6;
                return true;
            }
            catch (Exception) { pixels = null; return false; }
        }

        static void Unfilter(int filter, byte[] cur, byte[] prev, int bpp)
        {
            for (int i = 0; i < cur.Length; i++)
            {
                int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                int add = filter switch
                {
                    1 => a,
                    2 => b,
                    3 => (a + b) / 2,
                    4 => Paeth(a, b, c),
                    _ => 0,
                };
                cur[i] = (byte)(cur[i] + add);
            }
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }

    // CRC-32 (the PNG polynomial) for chunk checksums.
    internal static class Crc32
    {
        static readonly uint[] Table = MakeTable();

        static uint[] MakeTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        internal static uint Compute(byte[] data, int offset, int count)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) c = Table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
