using System;
using System.Security.Cryptography;
using System.Text;

namespace LicenseTool
{
	/// <summary>
	/// The licence as it is stored: its fields and a SHA-256 signature over all of them, so that
	/// any edit to the file is found.
	/// </summary>
	public class LicenseObject
	{
		private string vendor;
		private string product;
		private string version;
		private string key;
		private string type;
		private long validFrom;
		private string signature;

		public string Vendor
		{
			get { return vendor; }
			set { vendor = value; }
		}

		public string Product
		{
			get { return product; }
			set { product = value; }
		}

		public string Version
		{
			get { return version; }
			set { version = value; }
		}

		public string Key
		{
			get { return key; }
			set { key = value; }
		}

		public string Type
		{
			get { return type; }
			set { type = value; }
		}

		public long ValidFrom
		{
			get { return validFrom; }
			set { validFrom = value; }
		}

		public string Signature
		{
			get { return signature; }
			set { signature = value; }
		}

		private string computeSignature()
		{
			string data = vendor + "\n" + product + "\n" + version + "\n" + key + "\n" + type + "\n" + validFrom;
			byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(data));
			return Convert.ToBase64String(hash);
		}

		public void generateSignature()
		{
			signature = computeSignature();
		}

		public bool verifySignature()
		{
			return signature == computeSignature();
		}
	}
}
