/*
 * Static helpers for temp filenames, writing and reading files, guessing whether bytes are base64,
 * hex or plain text, and stripping certificate request headers before base64 decoding. The save
 * methods report failure by returning an error message and null on success. ReadFileToByteArray
 * throws on failure, while ReadFileToString returns null. The format checks feed
 * GetDataAsBase64String and CleanData, and the ASCII round trips there turn any byte above 127
 * into '?'.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace UtilsLibrary.Utils
{
    /// <summary>
    /// File and data utility methods
    /// </summary>
    public class FileUtils
    {
        #region Constructors
        public FileUtils()
        {
        }
        #endregion

        #region Methods

        private static Random random = new Random();

        /// <summary>
        /// Returns a random temporary filename, optionally within the application directory
        /// </summary>
        public static string GetTmpFilename(bool fullPathname)
        {
            // One Random serves every call: new ones seeded from the clock close together would
            // return the same name, and the later File.Copy would fail on the existing target.
            string filename = null;
            // Next returns a non-negative int, so a name looks like "~12345.tmp", with no check
            // that it is unused.
            int number = random.Next();

            filename = "~" + number + ".tmp";

            // A full path places the file in Application.StartupPath rather than the working
            // directory.
            if (fullPathname)
                filename = Path.Combine(Application.StartupPath, filename);

            return filename;
        }

        /// <summary>
        /// Saves the data to the file as binary.  Returns null on success or an error message
        /// </summary>
        public static string SaveDataAsBinary(byte[] data, string filename)
        {
            try
            {
                // FileMode.Create replaces any existing file with the same name.
                FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
                BinaryWriter bw = new BinaryWriter(fs);

                bw.Write(data);
                bw.Flush();
                fs.Flush();

                bw.Close();
                fs.Close();
            }
            catch (Exception e)
            {
                return "There was an error saving the data: " + e.Message;
            }

            return null;
        }

        /// <summary>
        /// Appends the text to the file.  Returns null on success or an error message
        /// </summary>
        public static string AppendDataAsText(string data, string filename)
        {
            try
            {
                // FileMode.Append creates the file if it is missing and otherwise writes after its
                // current end.
                FileStream fs = new FileStream(filename, FileMode.Append, FileAccess.Write);
                // StreamWriter over a stream writes UTF-8 without a byte order mark.
                StreamWriter sw = new StreamWriter(fs);

                sw.Write(data);
                sw.Flush();
                fs.Flush();

                sw.Close();
                fs.Close();
            }
            catch (Exception e)
            {
                return "There was an error saving the data: " + e.Message;
            }

            return null;
        }

        /// <summary>
        /// Saves the text to the file.  Returns null on success or an error message
        /// </summary>
        public static string SaveDataAsText(string data, string filename)
        {
            try
            {
                FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);

                sw.Write(data);
                sw.Flush();
                fs.Flush();

                sw.Close();
                fs.Close();
            }
            catch (Exception e)
            {
                return "There was an error saving the data: " + e.Message;
            }

            return null;
        }

        public static string SaveDataAsText(byte[] data, string filename)
        {
            // ASCII decoding turns each byte above 127 into '?' before the text is saved.
            string text = Encoding.ASCII.GetString(data);
            return SaveDataAsText(text, filename);
        }

        /// <summary>
        /// Saves the base64 string to the file.  Returns null on success or an error message
        /// </summary>
        public static string SaveDataAsBase64(string data, string filename)
        {
            try
            {
                // The string is written as given; nothing checks that it is actually base64.
                FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);

                sw.Write(data);
                sw.Flush();
                fs.Flush();

                sw.Close();
                fs.Close();
            }
            catch (Exception e)
            {
                return "There was an error saving the data: " + e.Message;
            }

            return null;
        }

        public static string SaveDataAsBase64(byte[] data, string filename)
        {
            string b64Data = Convert.ToBase64String(data);
            return SaveDataAsBase64(b64Data, filename);
        }

        /// <summary>
        /// Returns how many bytes to examine when checking the type of the data
        /// </summary>
        private static int getSearchLen(int dataLen)
        {
            int searchLen = dataLen;

            // Up to 1024 bytes, everything is checked. Beyond that the result lies between 512 and
            // 767: for 1500 bytes, 1500 / (1500 / 512) = 1500 / 2 = 750; for 4096 bytes, 4096 / 8
            // = 512. Only this leading part is examined.
            if (dataLen > 1024)
                searchLen = dataLen / (searchLen / 512);

            return searchLen;
        }

        public static bool DataIsBase64(byte[] fileData)
        {
            try
            {
                string data = Encoding.ASCII.GetString(fileData);
                // The decoded bytes are discarded; only whether decoding throws matters.
                // Whitespace is ignored, and an empty array decodes without error, so it counts as
                // base64.
                Convert.FromBase64String(data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool DataIsASCIIHex(byte[] fileData)
        {
            int searchLen = getSearchLen(fileData.Length);

            // An empty array never enters the loop and counts as hex.
            for (int i = 0; i < searchLen; i++)
            {
                byte b = fileData[i];

                bool isDigit = (b >= '0' && b <= '9');
                bool isHexLetter = (b >= 'A' && b <= 'F') || (b >= 'a' && b <= 'f');
                bool isWhitespace = (b == '\r' || b == '\n' || b == ' ' || b == '\t');

                if (!isDigit && !isHexLetter && !isWhitespace)
                    return false;
            }

            return true;
        }

        public static bool DataIsText(byte[] fileData)
        {
            int searchLen = getSearchLen(fileData.Length);

            for (int i = 0; i < searchLen; i++)
            {
                byte b = fileData[i];

                // The printable range 32 to 126 already includes space, so the whitespace test
                // adds only CR, LF and tab. UTF-8 text with non-ASCII bytes is reported as not
                // text.
                bool isPrintable = (b >= 32 && b <= 126);
                bool isWhitespace = (b == '\r' || b == '\n' || b == ' ' || b == '\t');

                if (!isPrintable && !isWhitespace)
                    return false;
            }

            return true;
        }

        public static string GetDataAsBase64String(byte[] fileData)
        {
            // Text that happens to be valid base64 is returned unchanged: a file containing
            // "SGVsbG8=" yields "SGVsbG8=", not its re-encoding, and the caller cannot tell which
            // case applied.
            if (DataIsBase64(fileData))
                return Encoding.ASCII.GetString(fileData);
            else
                return Convert.ToBase64String(fileData);
        }

        public static byte[] GetStringAsByteArray(string str)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            // Characters outside ASCII become '?'.
            return encoding.GetBytes(str);
        }

        public static byte[] GetBase64StringAsByteArray(string str)
        {
            char[] chars = str.ToCharArray();
            // Throws a FormatException if the string is not valid base64.
            return Convert.FromBase64CharArray(chars, 0, chars.Length);
        }

        /// <summary>
        /// Removes any certificate request headers and footers from the string
        /// </summary>
        public static string StripOffRequestHeadersAndFooters(string str)
        {
            string[] headers = new string[] { "-----BEGIN CERTIFICATE REQUEST-----", "-----BEGIN NEW CERTIFICATE REQUEST-----" };
            string[] footers = new string[] { "-----END CERTIFICATE REQUEST-----", "-----END NEW CERTIFICATE REQUEST-----" };

            // Only the first occurrence of each header is removed; the line breaks around it
            // remain.
            for (int i = 0; i < headers.Length; i++)
            {
                if (str.Contains(headers[i]))
                {
                    int index = str.IndexOf(headers[i]);
                    str = str.Remove(index, headers[i].Length);
                }
            }

            // Footers are handled like headers: only the first occurrence of each is removed.
            for (int i = 0; i < footers.Length; i++)
            {
                if (str.Contains(footers[i]))
                {
                    int index = str.IndexOf(footers[i]);
                    str = str.Remove(index, footers[i].Length);
                }
            }

            return str;
        }

        public static byte[] StripOffRequestHeadersAndFooters(byte[] data)
        {
            // The round trip through ASCII replaces any byte above 127 with '?'.
            string str = Encoding.ASCII.GetString(data);
            str = StripOffRequestHeadersAndFooters(str);
            return GetStringAsByteArray(str);
        }

        public static byte[] ReadFileToByteArray(string filename)
        {
            byte[] data = null;

            // A missing or unreadable file throws here, and the exception reaches the caller.
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);

            // The length is cast to int, so only files shorter than 2 GB can be read this way.
            data = br.ReadBytes((int)fs.Length);
            fs.Flush();

            br.Close();
            fs.Close();

            return data;
        }

        public static string ReadFileToString(string filename)
        {
            string data = null;

            try
            {
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                // StreamReader detects the encoding from a byte order mark and otherwise assumes
                // UTF-8.
                StreamReader sr = new StreamReader(fs);

                data = sr.ReadToEnd();

                sr.Close();
                fs.Close();
            }
            catch (Exception)
            {
                // Any failure, including a missing file, returns null, so callers cannot tell the
                // causes apart.
                return null;
            }

            return data;
        }

        /// <summary>
        /// If the data is base64 the headers and footers are removed and the data decoded. The
        /// check looks at the data without them, as the decoder rejects their '-'.
        /// </summary>
        public static byte[] CleanData(byte[] fileData)
        {
            // For example, a request with "-----BEGIN CERTIFICATE REQUEST-----" and a matching
            // footer around its base64 lines becomes just those lines, which decode to the raw
            // request bytes.
            byte[] stripped = StripOffRequestHeadersAndFooters(fileData);
            if (DataIsBase64(stripped))
            {
                string str = Encoding.ASCII.GetString(stripped);

                char[] chars = str.ToCharArray();
                fileData = Convert.FromBase64CharArray(chars, 0, chars.Length);
            }

            // Data that is not base64 is returned as the original array, headers included, because
            // the stripped copy is used only on the base64 path.
            return fileData;
        }
        #endregion
    }
}
