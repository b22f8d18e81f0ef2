using System.Security.Cryptography.X509Certificates;

namespace VerifyDocumentSignature.DataProcessing
{
    /// <summary>
    /// The result of verifying one certificate of a signer's path. Each message is null when its
    /// check found nothing wrong.
    /// </summary>
    public class VerifyResult
    {
        private X509Certificate2 certificate;
        private string pathMsg;
        private string revocationMsg;
        private string signatureMsg;

        public X509Certificate2 Certificate
        {
            get { return certificate; }
            set { certificate = value; }
        }

        public string PathMsg
        {
            get { return pathMsg; }
            set { pathMsg = value; }
        }

        public string RevocationMsg
        {
            get { return revocationMsg; }
            set { revocationMsg = value; }
        }

        public string SignatureMsg
        {
            get { return signatureMsg; }
            set { signatureMsg = value; }
        }

        public bool OK
        {
            get { return pathMsg == null && revocationMsg == null && signatureMsg == null; }
        }
    }
}
