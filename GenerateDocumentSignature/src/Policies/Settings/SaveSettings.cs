/*
 * Holds where a signed file is saved, either beside the original or in SaveFolder; ConfigError
 * returns a message for the user when the setup is incomplete and null when it is usable.
 */
namespace GenerateDocumentSignature.Policies.Settings
{
    public class SaveSettings : SettingsBase
    {
        #region Members
        private string saveFolder = "";
        private bool sameLocAsOriginal = true;
        public bool SameLocAsOriginal
        {
            get { return sameLocAsOriginal; }
            set { sameLocAsOriginal = value; }
        }
        #endregion
        public string ConfigError
        {
            get
            {
                // The folder is only checked when saving elsewhere, so with the default of true an
                // empty folder is accepted.
                if (!sameLocAsOriginal)
                {
                    if (saveFolder == null || saveFolder.Length == 0)
                        return "No location to save the signed file has been specified.\r\nPlease choose a folder where the signed file can be stored.";
                }
                return null;
            }
        }
        public string SaveFolder
        {
            get { return saveFolder; }
            set { saveFolder = value; }
        }
    }
}
