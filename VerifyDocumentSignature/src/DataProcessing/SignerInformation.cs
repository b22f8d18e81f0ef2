using CAPICOM;
using UtilsLibrary.DataProcessing;

namespace VerifyDocumentSignature.DataProcessing
{
    /// <summary>
    /// One signer of a signature file: what was signed, the signer's certificate and the results
    /// of verifying it
    /// </summary>
    public class SignerInformation
    {
        private SigContentDataObject signatureData;
        private Certificate signerCertificate;
        private VerifyResult[] verificationResults;

        public SigContentDataObject SignatureData
        {
            get { return signatureData; }
            set { signatureData = value; }
        }

        public Certificate SignerCertificate
        {
            get { return signerCertificate; }
            set { signerCertificate = value; }
        }

        public VerifyResult[] VerificationResults
        {
            get { return verificationResults; }
            set { verificationResults = value; }
        }
    }
}
