/*
 * Holds a chosen approval message, with three preset phrases offered as constants; ConfigError
 * returns a message for the user when no message is set and null otherwise.
 */
namespace GenerateDocumentSignature.Policies.Settings
{
    public class ApprovalSettings : SettingsBase
    {
        #region Approval Strings
        public const string I_AM_AUTHOR = "I am the author";
        public const string I_APPROVE = "I approve this document";
        public const string I_HAVE_READ = "I have read and understand this document";
        #endregion

        #region Members
        private string approvalMessage;
        #endregion
        #region Properties
        public string ConfigError
        {
            get
            {
                // Null and empty strings both count as unset; a message of only spaces passes.
                if (approvalMessage == null || approvalMessage.Length <= 0)
                    return "No approval message has been specified.\r\nPlease select an approval message.";
                return null;
            }
        }
        public string ApprovalMessage
        {
            get { return approvalMessage; }
            set { approvalMessage = value; }
        }
        #endregion
    }

}
