using System;
using System.Linq;

using CAPICOM;

using UtilsLibrary.DataProcessing;
using UtilsLibrary.Utils;
using System.IO;      // used for file reading/writing
using System.Xml.Serialization;   // used for serialization

using UtilsLibrary;


using GenerateDocumentSignature.Policies;


namespace GenerateDocumentSignature.DataProcessing
{
    public class SignatureGenerator
    {

        /// <summary>
        /// This creates the content object that will be signed.  It reads in the data from the p, creates the
        ///  SignContent object and then serializes it.
        /// </summary>
        private string constructContent(string filename, Policy p)
        {
            SigContentDataObject content =
                new SigContentDataObject();

            // Set object fields
            content.AppprovalString = p.ApprovalSettings.ApprovalMessage;

            // Load in file to sign and convert to base64string for storage. The verifier decodes
            // it, so even a file that already reads as base64 is encoded.
            byte[] rawData = FileUtils.ReadFileToByteArray(filename);
            string base64Data = Convert.ToBase64String(rawData);
            content.Content = base64Data;

            // Use the policy's image data
            content.ImageData = p.ImageSettings.Base64ImageData;
            content.ImageExtension = p.ImageSettings.Extension;

            // Store signing time
             content.SigningTime = DateTime.Now;

            // Store the original filename
            content.OriginalFilename = Path.GetFileName(filename);

            // Serialize the content and return it as base64
            MemoryStream ms = new MemoryStream();
            XmlSerializer xs = new XmlSerializer(typeof(SigContentDataObject));
            // StreamWriter on a stream writes UTF-8 without a byte order mark.
            TextWriter tw = new StreamWriter(ms);
            xs.Serialize(tw, content);
            // Closing flushes the writer into ms. ToArray still works on the closed MemoryStream,
            // but without the close the buffered XML would be missing.
            tw.Close();
            return Convert.ToBase64String(ms.ToArray());
        }// End of constructContent

        /// <summary>
        /// Constructs an object holding the signature data.
        /// </summary>
        public byte[] constructSignatureObject(byte[] signature, string content)
        {
            SignatureObject sigObject = new SignatureObject();

            // Signature
            sigObject.Signature = Convert.ToBase64String(signature);

            // Content.. already base64 encoded just copy
            sigObject.Content = content;

            MemoryStream signMemStream = new MemoryStream();
            XmlSerializer xmlSer = new XmlSerializer(typeof(SignatureObject));
            TextWriter signMemWriter = new StreamWriter(signMemStream);
            xmlSer.Serialize(signMemWriter, sigObject);
            signMemWriter.Close();

            // Finally compress it and send it on!
            return Compression.CompressData(signMemStream.ToArray());
        }// End of constructSignatureObject


        /// <summary>
        /// Expects base64 of the SignatureObject XML. Malformed base64 or XML returns false instead
        /// of throwing.
        /// </summary>
        public bool Verify(string signature)
        {
            SignedData data = new SignedData();

            SignatureObject sigObject = new SignatureObject();

            // Converts the xml in the signature into a SignatureObject
            try
            {
                byte[] bytes = Convert.FromBase64String(signature);

                MemoryStream signMemStream = new MemoryStream(bytes);
                XmlSerializer xmlSer = new XmlSerializer(typeof(SignatureObject));
                TextReader signMemReader = new StreamReader(signMemStream);
                sigObject = (SignatureObject)xmlSer.Deserialize(signMemReader);
                signMemReader.Close();
            }
            catch (Exception)
            {
                return false;
            }

            // Sets the content from the sig file
            data.Content = Compression.DeCompress(sigObject.Content);


            // Checks the signed data to see if it's valid
            try
            {
                // This flag checks the certificate as well as the signature, so a correct
                // signature on a certificate that fails validation also returns false.
                data.Verify(sigObject.Signature, true, CAPICOM_SIGNED_DATA_VERIFY_FLAG.CAPICOM_VERIFY_SIGNATURE_AND_CERTIFICATE);
            }
            catch (Exception) { return false; }
            return true;
        }// End of Verify


        public byte[] Sign(string filename, Policy p)
        {

            // Create signer to sign the content
            Signer signer = new Signer();
            // The certificate is looked up in the policy's store by issuer, serial number and
            // subject.
            signer.Certificate = CertUtils.GetCert(p.IDSettings.Store, p.IDSettings.Issuer, p.IDSettings.SerialNumber, p.IDSettings.Subject);

            // Generate content for signature file
            SignedData data = new SignedData();
            try
            {
                data.Content = constructContent(filename, p);
            }
            catch (Exception e)
            {
                throw new Exception("There was an error constructing the content for the signature.  " +
                    "Check file to sign exists.  Error: " + e.Message);
            }

            // Sign the data
            string signature;

            // true makes the signature detached: it does not embed the content. That is why the
            // content is carried separately in the signature object.
            signature = data.Sign(signer, true, CAPICOM_ENCODING_TYPE.CAPICOM_ENCODE_BASE64);

            // The base64 text is decoded here and encoded again inside constructSignatureObject.
            byte[] bytessig = Convert.FromBase64String(signature);

            return constructSignatureObject(bytessig, data.Content);
        }// End of Sign
    }
}
