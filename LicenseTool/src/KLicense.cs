/*
 * Creates, saves, loads and checks a license kept in one shared LicenseObject. generate fills and
 * signs it, then saves it as XML; verify loads a file over it, checks signature, key and
 * evaluation age, and records the days left that getEvalTimeLeft later reports.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace LicenseTool
{
	public class KLicense
	{
		private LicenseObject m_licenseObj = new LicenseObject();
		private int m_evalTimeLeft = 0;

		/// <summary>
		/// A null argument keeps that field's current value, possibly from an earlier load or
		/// generate. Returns false if filling or signing throws, otherwise save's result.
		/// </summary>
		public bool generate(string filename, string vendor, string product, string version, string key, 
								string licenseType, DateTime validFrom)
		{
			try
			{
 				if (vendor != null)
					m_licenseObj.Vendor = vendor;

				if (product != null)
					m_licenseObj.Product = product;

				if (version != null)
					m_licenseObj.Version = version;

				if (key != null)
					m_licenseObj.Key = key;

				if (licenseType != null)
					m_licenseObj.Type = licenseType;

				m_licenseObj.ValidFrom = validFrom.Ticks;
				m_licenseObj.generateSignature();
			}
			catch (Exception)
			{
				return false;
			}

			return save(filename);
		}

		/// <summary>
		/// Returns null when every check passes, otherwise the message for the first failed check.
		/// </summary>
		public string verify(string licenseFile, string licenseKey)
		{
			string result = null;

			if(!load(licenseFile))
				return "No license file found.";

			if(!m_licenseObj.verifySignature())
				return "License file is corrupt.";

			if(licenseKey.ToUpper().CompareTo(m_licenseObj.Key.ToUpper()) != 0)
				return "License key is invalid.";

			if(m_licenseObj.Type == "Evaluation 30 Day")
			{
				DateTime licTime = new DateTime(m_licenseObj.ValidFrom);
				TimeSpan ts = DateTime.Now.Subtract(licTime);

				// After 30 elapsed days this gives 0 and the license still passes; after 31 it
				// gives -1 and expires.
				m_evalTimeLeft = 30 - ts.Days;

				if(ts.Days > 30)
					return "Evaluation license has expired.";
			}

			return result;
		}

		public string getLicenseTypeStr()
		{
			return m_licenseObj.Type;
		}

		public int getEvalTimeLeft()
		{
			return m_evalTimeLeft;
		}

		public bool save(string filename)
		{
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(LicenseObject));
				TextWriter writer = new StreamWriter(filename);
				serializer.Serialize(writer, m_licenseObj);
				writer.Close();
			}
			catch(Exception)
			{
				return false;
			}

			return true;
		}

		public bool load(string filename)
		{
			try
			{
				
				XmlSerializer serializer = new XmlSerializer(typeof(LicenseObject));
				TextReader reader = new StreamReader(filename);
				m_licenseObj = (LicenseObject) serializer.Deserialize(reader);
				reader.Close();
			}
			catch(Exception)
			{
				return false;
			}

			return true;
		}
	}
}
