using GenerateDocumentSignature.Policies.Settings;

namespace GenerateDocumentSignature.Policies
{
    /// <summary>
    /// A named set of signing settings: who signs, with which image and statement, where the signed
    /// file goes and whom it is e-mailed to.
    /// </summary>
    public class Policy
    {
        private int id;
        private string name = "Default";
        private bool changed = false;
        private IDSettings idSettings = new IDSettings();
        private ImageSettings imageSettings = new ImageSettings();
        private ApprovalSettings approvalSettings = new ApprovalSettings();
        private SaveSettings saveSettings = new SaveSettings();
        private EmailSettings emailSettings = new EmailSettings();

        public Policy()
        {
            approvalSettings.ApprovalMessage = ApprovalSettings.I_AM_AUTHOR;
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Set when a setting is edited and not yet saved
        /// </summary>
        public bool Changed
        {
            get { return changed; }
            set { changed = value; }
        }

        public IDSettings IDSettings
        {
            get { return idSettings; }
        }

        public ImageSettings ImageSettings
        {
            get { return imageSettings; }
        }

        public ApprovalSettings ApprovalSettings
        {
            get { return approvalSettings; }
        }

        public SaveSettings SaveSettings
        {
            get { return saveSettings; }
        }

        public EmailSettings EmailSettings
        {
            get { return emailSettings; }
        }
    }
}
