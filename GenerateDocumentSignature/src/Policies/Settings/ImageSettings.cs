namespace GenerateDocumentSignature.Policies.Settings
{
    /// <summary>
    /// The signature image, as base64 data with its file extension. The default is a blank picture.
    /// </summary>
    public class ImageSettings : SettingsBase
    {
        private const string BLANK_IMAGE = "iVBORw0KGgoAAAANSUhEUgAAAHgAAAAoCAYAAAA16j4lAAAAeElEQVR42u3RAQkAIBDAQLV/5zeFCOMuwWB7ZmaRdX4H8JbBcQbHGRxncJzBcQbHGRxncJzBcQbHGRxncJzBcQbHGRxncJzBcQbHGRxncJzBcQbHGRxncJzBcQbHGRxncJzBcQbHGRxncJzBcQbHGRxncJzBcQbHXYULBEyn22xuAAAAAElFTkSuQmCC";

        private string base64ImageData = BLANK_IMAGE;
        private string extension = ".png";

        public string Base64ImageData
        {
            get { return base64ImageData; }
            set { base64ImageData = value; }
        }

        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }
    }
}
