/*
 * Holds the options for emailing a signed document and reports whether they are complete enough to
 * send automatically. Strings start empty and flags false, except that opening the mail client
 * instead of sending is on by default. Mail server options live in a separate MailServerSettings
 * object, whose own check ConfigError returns last.
 */
using System.Web;
using System.Security.Policy;
using System.Windows.Forms;
using GenerateDocumentSignature.Policies.Settings;
using UtilsLibrary;
using UtilsLibrary.GUI;
using LicenseTool;

namespace GenerateDocumentSignature.Policies.Settings
{
	/// <summary>
	/// Summary description for EmailSettings.
	/// </summary>
	public class EmailSettings : SettingsBase
	{
		private string recipients = "";
		private string ccRecipients = "";
		private string message = "";
		private string subject = "";
		private bool emailAfterSigning = false;
		/// <summary>
		/// Defaults to true, so a new instance passes ConfigError even after EmailAfterSigning is
		/// switched on.
		/// </summary>
		private bool dontSendJustOpenClient = true;
		private bool includeDownloadLink = false;
		private MailServerSettings mailServerSettings = new MailServerSettings();

		public string Subject
		{
			get { return subject;}
			set { subject = value;}
		}

		public bool DontSendJustOpenClient
		{
			get { return dontSendJustOpenClient;}
			set { dontSendJustOpenClient = value;}
		}

		/// <summary>
		/// Null if everything's ok, else description of error
		/// </summary>
		public string ConfigError
		{
			get
			{
				// The checks apply only when mail is enabled and sent directly; with either flag
				// in the other state, the settings are accepted as they are.
				if (!emailAfterSigning) { return null; }
				if (dontSendJustOpenClient) { return null; }

				if (recipients == null || recipients.Length <= 0)
				{
					return "You have chosen to automatically email the signed file but no recipients have been specified.\r\nPlease check the email settings.";
				}
				if (subject == null || subject.Length <= 0)
				{
					return "You have chosen to automatically email the signed file but no subject has been specified.\r\nPlease check the email settings.";
				}
				// Recipients and subject have passed by this point; CC recipients and the message
				// may stay empty, and the server check decides the rest.
				return mailServerSettings.ConfigError;
			}
		}

		public MailServerSettings MailServerSettings
		{
			get
			{
				return mailServerSettings;
			}
			set
			{
				mailServerSettings = value;
			}
		}

		public bool EmailAfterSigning
		{
			get{ return emailAfterSigning;}
			set{emailAfterSigning = value;}
		}

		public string Recipients
		{
			get{ return recipients;}
			set{recipients = value;}
		}

		public string CCRecipients
		{
			get{ return ccRecipients;}
			set{ccRecipients = value;}
		}

		public bool IncludeDownloadLink
		{
			get{ return includeDownloadLink;}
			set{includeDownloadLink = value;}
		}

		public string Message
		{
			get{ return message;}
			set{message = value;}
		}
	}
}
