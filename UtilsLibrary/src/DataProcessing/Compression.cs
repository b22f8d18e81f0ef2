using System;
using System.IO;
using System.IO.Compression;

namespace UtilsLibrary.DataProcessing
{
    /// <summary>
    /// GZip compression of signature data
    /// </summary>
    public class Compression
    {
        public static byte[] CompressData(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            GZipStream zip = new GZipStream(output, CompressionMode.Compress);
            zip.Write(data, 0, data.Length);
            zip.Close();
            return output.ToArray();
        }

        /// <summary>
        /// Throws when the data was never compressed.
        /// </summary>
        public static byte[] DeCompress(byte[] data)
        {
            GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
            MemoryStream output = new MemoryStream();
            zip.CopyTo(output);
            zip.Close();
            return output.ToArray();
        }

        /// <summary>
        /// Compresses the data behind base64 text, and returns the result as base64 text
        /// </summary>
        public static string CompressData(string b64Data)
        {
            return Convert.ToBase64String(CompressData(Convert.FromBase64String(b64Data)));
        }

        public static string DeCompress(string b64Data)
        {
            return Convert.ToBase64String(DeCompress(Convert.FromBase64String(b64Data)));
        }
    }
}
