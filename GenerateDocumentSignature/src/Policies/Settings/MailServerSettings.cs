/*
 * Holds the outgoing mail server options and checks them before a signed file is sent
 * automatically; EmailSettings returns this ConfigError only after its own recipient and subject
 * checks pass.
 */
using System.Windows.Forms;

namespace GenerateDocumentSignature.Policies.Settings
{
    public class MailServerSettings
    {
		private string mailServer = "";
		private string mailServerPort = "";
		private string username = "";
		private string password = "";
		private string senderEmailAddress = "";
		private bool mailServerRequiresAuth = false;
		/// <summary>
		/// Stored only; ConfigError does not look at it.
		/// </summary>
		private bool useSSL = false;

        /// <summary>
        /// Returns the first problem found, in the order server, port, sender, then credentials, or
        /// null when complete. For example, an empty server with an empty port reports only the
        /// server.
        /// </summary>
        public string ConfigError
        {
            get 
            {
                string mid = "You have chosen to automatically email the signed file ";

                if (mailServer == null || mailServer.Length <= 0)
                {
                    return mid + "but the mail server has not been specified.\r\nPlease check the mail server settings.";
                }
                // The port is kept as text and only tested for emptiness, so a non-numeric value
                // such as abc passes here.
                if (mailServerPort == null || mailServerPort.Length <= 0)
                {
                    return mid + "but the mail server port has not been specified.\r\nPlease check the mail server settings.";
                }
                if (senderEmailAddress == null || senderEmailAddress.Length <= 0)
                {
                    return mid + "but the sender email address has not been specified.\r\nPlease check the mail server settings.";
                }
                // Username and password are required only when authentication is turned on;
                // otherwise they may stay empty.
                if (mailServerRequiresAuth)
                {
                    if (username == null || username.Length <= 0)
                    {
                        return mid + "and the server requires authentication but no username has been specified.\r\nPlease check the mail server settings.";
                    }
                    if (password == null || password.Length <= 0)
                    {
                        return mid + "and the server requires authentication but no password has been specified.\r\nPlease check the mail server settings.";
                    }
                }
                return null;
            }
        }

		public bool UseSSL
		{
			get { return useSSL;}
			set { useSSL = value;}
		}

		public string SenderEmailAddress
		{
			get { return senderEmailAddress;}
			set { senderEmailAddress = value;}
		}

		public string MailServer
		{
			get { return mailServer;}
			set { mailServer = value;}
		}

		public string MailServerPort
		{
			get { return mailServerPort;}
			set { mailServerPort = value;}
		}

		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		public string Username
		{
			get { return username; }
			set { username = value; }
		}

		public bool MailServerRequiresAuthentication
		{
			get { return mailServerRequiresAuth;}
			set { mailServerRequiresAuth = value;}
		}
	}
}
