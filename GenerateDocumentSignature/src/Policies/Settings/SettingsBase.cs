/*
 * A plain settings base holding one boolean flag behind a read-write property.
 */
namespace GenerateDocumentSignature.Policies.Settings
{
    public class SettingsBase
    {
        private bool allowUpdate;
        public bool AllowUpdate
        {
            get { return allowUpdate; }
            set { allowUpdate = value; }
        }
    }
}
