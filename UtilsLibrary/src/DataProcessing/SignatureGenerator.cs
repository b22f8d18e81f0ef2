using System;
using System.IO;
using UtilsLibrary.Utils;
using System.Xml.Serialization;
using UtilsLibrary.Image;
using CAPICOM;

namespace UtilsLibrary.DataProcessing
{
    /// <summary>
    /// Encapsulates a signature file
    /// </summary>
    [Serializable]
    public class SignatureObject 
    {
        /// <summary>
        /// XmlIgnore on private fields has no effect because XmlSerializer only writes public
        /// members; the public properties below form the serialized shape.
        /// </summary>
        [XmlIgnore]
        private int version = 1;

        [XmlIgnore]
        private string signature;

        [XmlIgnore]
        private string content;

        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        public String Signature
        { 
            get { return signature; } 
            set { signature = value; } 
        }

        public String Content
        { 
            get { return content; } 
            set { content = value; } 
        }
    }

    /// <summary>
    /// Signature generator encapsulates an application capable of signing content and packaging the resulting outputs into a digital signature file.
    /// </summary>
    public class SignatureGenerator
    {
        #region Constructors
        public SignatureGenerator()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Takes the filename of the file to sign and creates an XML content document out of the data
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>The Xml document as a string</returns>
        private string constructContent(string filename, string approvalMessage, string b64ImageData)
        {
            SigContentDataObject content = new SigContentDataObject();

            content.AppprovalString = approvalMessage;

            byte[] fileData = FileUtils.ReadFileToByteArray(filename);

            string b64Data = FileUtils.GetDataAsBase64String(fileData);

            content.Content = b64Data;
            content.ImageData = b64ImageData;
            // Local time of the machine doing the signing.
            content.SigningTime = DateTime.Now;
            content.OriginalFilename = Path.GetFileName(filename);

            // The writer must be closed before ToArray so buffered output reaches the memory
            // stream.
            MemoryStream memStr = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(SigContentDataObject));
            TextWriter textWriter = new StreamWriter(memStr);
            serializer.Serialize(textWriter, content);
            textWriter.Close();

            return Convert.ToBase64String(memStr.ToArray());
        }

        /// <summary>
        /// Takes the signature and content and creates the XML Signature document
        /// </summary>
        /// <param name="signature"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public string constructSignatureObject(string signature, string content)
        {
            SignatureObject sigObject = new SignatureObject();

            sigObject.Signature = signature;
            sigObject.Content = content;

            MemoryStream memStr = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(SignatureObject));
            TextWriter textWriter = new StreamWriter(memStr);
            serializer.Serialize(textWriter, sigObject);
            textWriter.Close();

            return Convert.ToBase64String(memStr.ToArray());
        }

        /// <summary>
        /// Takes the filename of the file to sign, generates the necessary content then signs it and returns the signature as a string
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public string Sign(string filename, string certStore, string certIssuer, string certSerialNum, string certSubject, string approvalMessage, string b64ImageData)
        {
            CAPICOM.Signer signer = new CAPICOM.Signer();
            // GetCert can return null when no certificate matches; the signer then holds no
            // certificate.
            signer.Certificate = CertUtils.GetCert(certStore, certIssuer, certSerialNum, certSubject);

            CAPICOM.SignedData signedData = new CAPICOM.SignedData();            
            try
            {
                signedData.Content = constructContent(filename, approvalMessage, b64ImageData);
            }
            catch (Exception e)
            {
                throw new Exception("There was an error constructing the content for the signature.  Check file to sign exists.  Error: " + e.Message);
            }
                        
            // Detached signature: true means the content is not embedded, so the content is stored
            // separately in the signature object below.
            String binSig = signedData.Sign(signer, true, CAPICOM_ENCODING_TYPE.CAPICOM_ENCODE_BASE64);

            // Compress the content
            String compressedContent = Compression.CompressData(signedData.Content);

            // Now base64 it again (!) and store it
            return constructSignatureObject(binSig, compressedContent);
        }

        #endregion
    }
}
