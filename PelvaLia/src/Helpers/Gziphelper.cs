/*
 * Compresses text to a Base64 string and back. Compress encodes the text as UTF-16 bytes, gzips
 * them and Base64-encodes the result, and Decompress reverses each step, so it round-trips only
 * strings made by Compress.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PelvaLia.Helpers
{
    public class Gziphelper
    {
        public static string Compress(string text)
        {
            byte[] data = Encoding.Unicode.GetBytes(text);

            using (System.IO.Stream inputStream = new MemoryStream(data))
            using (System.IO.MemoryStream outputStream = new System.IO.MemoryStream())
            {
                // The GZipStream is disposed before ToArray so that its final block and trailer
                // are written to outputStream.
                using (GZipStream gzip = new GZipStream(outputStream, CompressionMode.Compress))
                {
                    inputStream.CopyTo(gzip);
                }

                return Convert.ToBase64String(outputStream.ToArray());
            }
        }

        public static string Decompress(string text)
        {
            // Input that is not valid Base64 throws FormatException here.
            byte[] data = Convert.FromBase64String(text);

            using (System.IO.Stream inputStream = new MemoryStream(data))
            using (System.IO.MemoryStream outputStream = new System.IO.MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(inputStream, CompressionMode.Decompress))
                {
                    gzip.CopyTo(outputStream);
                }

                return Encoding.Unicode.GetString(outputStream.ToArray());
            }
        }
    }
}
