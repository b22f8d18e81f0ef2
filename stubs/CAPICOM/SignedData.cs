// Stand-in for CAPICOM's Signer and SignedData: CMS signatures made and checked with SignedCms.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace CAPICOM
{
    public class Signer
    {
        private Certificate certificate;

        public Certificate Certificate
        {
            get { return certificate; }
            set { certificate = value; }
        }
    }

    public class SignedData
    {
        private string content;
        private List<Signer> signers = new List<Signer>();

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// The signers found by the last Verify.
        /// </summary>
        public List<Signer> Signers
        {
            get { return signers; }
        }

        private ContentInfo contentInfo()
        {
            return new ContentInfo(Encoding.Unicode.GetBytes(content));
        }

        /// <summary>
        /// Returns the CMS signature over the content's UTF-16 bytes, base64 encoded.
        /// </summary>
        public string Sign(Signer signer, bool detached, CAPICOM_ENCODING_TYPE encoding)
        {
            if (signer == null || signer.Certificate == null)
                throw new CryptographicException("The signer has no certificate.");

            SignedCms cms = new SignedCms(contentInfo(), detached);
            cms.ComputeSignature(new CmsSigner(signer.Certificate.X509));
            return Convert.ToBase64String(cms.Encode());
        }

        /// <summary>
        /// Throws when the signature does not match the content, and, when asked, when a signer's
        /// certificate does not chain to a trusted root.
        /// </summary>
        public void Verify(string signedMessage, bool detached, CAPICOM_SIGNED_DATA_VERIFY_FLAG flag)
        {
            signers = new List<Signer>();
            SignedCms cms = new SignedCms(contentInfo(), detached);
            cms.Decode(Convert.FromBase64String(signedMessage));
            cms.CheckSignature(true);

            foreach (SignerInfo info in cms.SignerInfos)
            {
                if (flag == CAPICOM_SIGNED_DATA_VERIFY_FLAG.CAPICOM_VERIFY_SIGNATURE_AND_CERTIFICATE)
                {
                    X509Chain chain = new X509Chain();
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    if (!chain.Build(info.Certificate))
                        throw new CryptographicException("The signer's certificate does not chain to a trusted root.");
                }

                Signer signer = new Signer();
                signer.Certificate = new Certificate(info.Certificate);
                signers.Add(signer);
            }
        }
    }
}
