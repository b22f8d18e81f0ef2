/*
 * Holds the signed content of one signature as plain fields behind get/set properties. Because the
 * class is marked Serializable, the runtime's serializers write and read every private field, so
 * renaming or removing a field changes the stored form.
 */
using System;

namespace UtilsLibrary.DataProcessing
{
    /// <summary>
    /// The signed content of a signature file: the document, who approved it and how, and when.
    /// </summary>
    [Serializable]
    public class SigContentDataObject
    {
        private string approvalString;
        private string content;
        /// <summary>
        /// This is base64 text of the image bytes; the signer detail view decodes it into a Bitmap.
        /// </summary>
        private string imageData;
        private string imageExtension;
        private string originalFilename;
        /// <summary>
        /// The signer detail view shows this value as the signing time.
        /// </summary>
        private DateTime signingTime;

        public string AppprovalString
        {
            get { return approvalString; }
            set { approvalString = value; }
        }

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        public string ImageData
        {
            get { return imageData; }
            set { imageData = value; }
        }

        public string ImageExtension
        {
            get { return imageExtension; }
            set { imageExtension = value; }
        }

        public string OriginalFilename
        {
            get { return originalFilename; }
            set { originalFilename = value; }
        }

        public DateTime SigningTime
        {
            get { return signingTime; }
            set { signingTime = value; }
        }
    }
}
