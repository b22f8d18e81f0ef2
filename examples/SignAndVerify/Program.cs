/*
 * Runs one round trip across two projects. The utilities library's SignatureGenerator makes a
 * base64 signature from a store name and the certificate's issuer, serial and subject, and the
 * generator project's SignatureGenerator then checks it.
 */
using System;
using CAPICOM;
using UtilsLibrary.Utils;

namespace SignAndVerify
{
    /// <summary>
    /// Signs a file with the first signing certificate of the current user's store, then verifies
    /// the signature.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Certificate[] certs = CertUtils.GetCertsFromStoreName(CertUtils.CURRENT_USER_STORE);
            if (certs == null || certs.Length == 0)
            {
                Console.WriteLine("No signing certificate in the current user's store.");
                return;
            }
            // Index zero is simply the first certificate the store lists, and no check for a
            // private key is made here.
            Certificate cert = certs[0];
            Console.WriteLine("Signer: " + cert.SubjectName);

            // The path of the file to sign must be passed as the first argument.
            string signature = new UtilsLibrary.DataProcessing.SignatureGenerator().Sign(args[0], CertUtils.CURRENT_USER_STORE,
                cert.IssuerName, cert.SerialNumber, cert.SubjectName, "I approve this document", "");
            Console.WriteLine("Signature: " + signature.Length + " characters of base64");

            bool valid = new GenerateDocumentSignature.DataProcessing.SignatureGenerator().Verify(signature);
            Console.WriteLine("Verified: " + valid);
        }
    }
}
