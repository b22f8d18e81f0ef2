/*
 * Stores which certificate signs documents, identified by store, issuer, serial number and
 * subject, and reports whether that choice is complete.
 */
using UtilsLibrary;
using System.Windows.Forms;


namespace GenerateDocumentSignature.Policies.Settings
{
	/// <summary>
	/// Summary description for IDSettings.
	/// </summary>
	public class IDSettings : SettingsBase
	{
		private string issuer = "";
		private string serialNumber = "";
		private string subject = "";
		private string simpleName = "";
		private string store = "";

		public string Store
		{
			get{ return store;}
			set{store = value;}
		}

		public string Issuer
		{
			get { return issuer;}
			set { issuer = value;}
		}

		public string SerialNumber
		{
			get { return serialNumber;}
			set { serialNumber = value;}
		}

		public string Subject
		{
			get { return subject;}
			set { subject = value;}
		}

		public string SimpleName
		{
			get { return simpleName;}
			set { simpleName = value;}
		}

		public string ConfigError
		{
			get
			{
				// Store, issuer, serial number and subject must all be non-empty, and any one that
				// fails gives the same message; SimpleName is not required.
				if (SerialNumber == null || serialNumber.Length <= 0
					|| issuer == null || issuer.Length <= 0
					|| subject == null || subject.Length <= 0
					|| store == null || store.Length <= 0)
				{
					return "A signer has not been specified.\r\nPlease choose a signer";
				}
				return null;
			}

		}
	}
}
