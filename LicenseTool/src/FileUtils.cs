/*
 * Converts data between files, byte arrays, ASCII text and Base64, and strips certificate request
 * BEGIN/END markers from text. Save methods return null on success or an exception's message, and
 * ReadFileToByteArray returns null on failure. DataIsBase64 scans characters to tell Base64 text
 * from raw bytes: CleanData decodes such text to bytes, while GetDataAsBase64String encodes raw
 * bytes as Base64 text.
 */
using System;
using System.IO;
using System.Text;

namespace LicenseTool
{
	internal class FileUtils
	{
		public FileUtils()
		{
		}

		/// <summary>
		/// Creates or overwrites the file and writes the bytes unchanged; callers must test the
		/// result for null rather than catch exceptions.
		/// </summary>
		public static string SaveDataAsBinary(Byte [] data, string filename)
		{
			try 
			{
				FileStream fs;
				fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
				BinaryWriter bw = new BinaryWriter(fs);
				bw.Write(data);
				bw.Close();
				fs.Close();
			}
			catch(Exception ex) {return "There was an error saving the data: "+ex.Message;}
			return null;
		}
		
		public static string SaveDataAsText(string data, string filename)
		{
			try 
			{
				FileStream fs;
				fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
				StreamWriter sw = new StreamWriter(fs);
				sw.Write(data);
				sw.Close();
				fs.Close();
			}
			catch(Exception ex) {return "There was an error saving the data: "+ex.Message;}
			return null;
		}

		/// <summary>
		/// ASCII decoding turns each byte above 127 into '?', so only 7-bit data is written
		/// faithfully.
		/// </summary>
		public static string SaveDataAsText(byte [] data, string filename)
		{
			string str = Encoding.ASCII.GetString(data);
			return SaveDataAsText(str, filename);
		}

		/// <summary>
		/// Writes the string exactly as given; only the byte overload below produces Base64.
		/// </summary>
		public static string SaveDataAsBase64(string data, string filename)
		{
			try 
			{
				FileStream fs;
				fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
				StreamWriter sw = new StreamWriter(fs);
				sw.Write(data);
				sw.Close();
				fs.Close();
			}
			catch(Exception ex) {return "There was an error saving the data: "+ex.Message;}
			return null;
		}

		public static string SaveDataAsBase64(byte [] data, string filename)
		{
			string str = Convert.ToBase64String(data);
			return SaveDataAsBase64(str, filename);
		}

		/// <summary>
		/// Accepts ASCII digits, letters, '+', '/', '=', '-', space, CR and LF, so text still
		/// wrapped in the request markers passes. Length and padding are not checked, and an empty
		/// array returns true.
		/// </summary>
		public static bool DataIsBase64(byte[] fileData)
		{
			for(int i=0;i<fileData.Length;i++)
				if(!((fileData[i] >=  48 && fileData[i] <=  57) || 
					fileData[i] == '/' || fileData[i] == '+' || 
					fileData[i] == '-' || fileData[i] == ' ' ||
					fileData[i] == '=' || 
					(fileData[i] >=  65 && fileData[i] <=  90) || 
					(fileData[i] >=  97 && fileData[i] <=   122) ||
					fileData[i] == 0x0d || fileData[i] == 0x0a))
					return false;
			return true;
		}

		/// <summary>
		/// This method checks the data given to see if it is represented in base 64. If so, this method will simply convert the data from ASCII to a string.
		/// If it is not Base64 represented, it will convert it with the C# library into a Base64 string.
		/// </summary>

		public static string GetDataAsBase64String(byte[] fileData)
		{
			// Data that already is Base64 is passed through as text rather than encoded a second
			// time. Text made only of Base64 characters that does not decode is encoded.
			if(DataIsBase64(fileData))
			{
				string text = Encoding.ASCII.GetString(fileData);
				try
				{
					// The result is discarded because the call only tests validity: "abc" passes
					// the character scan, but three characters are not a valid Base64 length, so
					// FormatException is thrown and the bytes get encoded.
					Convert.FromBase64String(text);
					return text;
				}
				catch(FormatException) {}
			}
			return Convert.ToBase64String(fileData);
		}

		public static byte[] GetStringAsByteArray(string str) // convert string into a byte array of ASCII encoded bytes
		{
			ASCIIEncoding encoding = new ASCIIEncoding ();
			return encoding.GetBytes (str);
		}

		public static byte[] GetBase64StringAsByteArray(string str)
		{
			char[] chars = str.ToCharArray();
			return Convert.FromBase64CharArray (chars, 0, chars.Length);
		}

		/// <summary>
		/// Removes only the first occurrence of each header and footer form; surrounding line
		/// breaks remain, which Base64 decoding ignores as whitespace.
		/// </summary>
		public static string StripOffRequestHeadersAndFooters(string str)
		{

			string[] headers = new string[] {"-----BEGIN CERTIFICATE REQUEST-----","-----BEGIN NEW CERTIFICATE REQUEST-----"};
			string[] footers = new string[] {"-----END CERTIFICATE REQUEST-----","-----END NEW CERTIFICATE REQUEST-----"};

			int x;
			for(int i = 0; i < headers.Length; i++)
			{
				if(str.Contains(headers[i]))
				{
					x = str.IndexOf(headers[i]);
					str = str.Remove(x, headers[i].Length);
				}
			}
			for(int i = 0; i < footers.Length; i++)
			{
				if(str.Contains(footers[i]))
				{
					x = str.IndexOf(footers[i]);
					str = str.Remove(x, footers[i].Length);
				}
			}
			return str;
		}


		public static byte[] StripOffRequestHeadersAndFooters(byte[] data)
		{
			string str = Encoding.ASCII.GetString(data);
			str = StripOffRequestHeadersAndFooters(str);
			return GetStringAsByteArray(str);
		}

		public static byte[] ReadFileToByteArray(string filename)
		{
			byte [] data = null;
			try 
			{
				FileStream fs;
				fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				// Reads the whole file at once; any failure, such as a missing file, yields null.
				data = br.ReadBytes((int)fs.Length);
				br.Close();
				fs.Close();
			}
			catch(Exception) {return null;}

			return data;
		}

		/// <summary>
		/// Input passing DataIsBase64 has its markers stripped and is decoded to binary, with any
		/// FormatException reaching the caller; other input is returned unchanged.
		/// </summary>
		public static byte[] CleanData(byte[] fileData)
		{
			if(DataIsBase64(fileData))
			{
				string str = Encoding.ASCII.GetString(fileData);
				str = StripOffRequestHeadersAndFooters(str);
				char[] strChars = str.ToCharArray();
				fileData = Convert.FromBase64CharArray(strChars, 0, strChars.Length);
			}
			return fileData;
		}
	}
}
