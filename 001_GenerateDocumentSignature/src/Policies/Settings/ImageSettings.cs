namespace GenerateDocumentSignature.Policies.Settings
{
    /// <summary>
    /// The signature image, as base64 data with its file extension. The default is a blank picture.
    /// </summary>
    public class ImageSettings : SettingsBase
    {
        private const string BLANK_IMAGE = "iVBORw0KGgoAAAANSUhEUgAAAHgAAAAoCAMAAAACNM4XAAAAA1BMVEX///+nxBvIAAAAHElEQVRYw+3BAQ0AAADCoPdPbQ43oAAAAADg3wAS6AABpoziywAAAABJRU5ErkJggg==";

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
