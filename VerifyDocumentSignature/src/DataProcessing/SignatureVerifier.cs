/*
 * Checks a signature made of nested layers. Each layer is a compressed XML SignatureObject whose
 * Content is a base-64 XML SigContentDataObject, and that object's Content is handed back to
 * deserialiseSignature to get the next layer. For each layer, CAPICOM SignedData checks the
 * detached signature over the layer's content. The first signer's certificate is then turned into
 * an X509Certificate2 and chain-built with X509Chain, and the resulting path and revocation
 * messages are stored in a SignerInformation that is added to a list kept on the instance. Callers
 * run Verify and then read the entries by index through getSignerInformation.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

using CAPICOM;
using UtilsLibrary;
using UtilsLibrary.DataProcessing;
using UtilsLibrary.Log;
using VerifyDocumentSignature.Properties;

namespace VerifyDocumentSignature.DataProcessing
{
	internal class SignatureVerifier
	{
        /// <summary>
        /// Holds one SignerInformation for each processed layer, or for each failure, in the order
        /// they were met. It is never cleared, so repeated Verify calls on one instance keep
        /// appending to the same list.
        /// </summary>
        private ArrayList signerInformation = new ArrayList();

        #region Class Members

        public SignatureVerifier()
        {
        }

        #endregion


        #region External API

        /// <summary>
        /// Indexes follow the order in which Verify added entries. An index at or past Count gives
        /// null, while a negative index reaches ArrayList and throws ArgumentOutOfRangeException.
        /// </summary>
        public SignerInformation getSignerInformation(int i)
        {
            if (i<signerInformation.Count)
            {
                return (SignerInformation)signerInformation[i];
            }
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Decodes the text from base 64, then XML-deserialises it. Any exception, including
        /// malformed base 64 or XML, is turned into a null result rather than being thrown.
        /// </summary>
        private SigContentDataObject deserialiseSignatureContent(string content)
        {
            SigContentDataObject sigContent = new SigContentDataObject();

            try
            {
                byte[] bytes = Convert.FromBase64String(content);
                MemoryStream ms = new MemoryStream(bytes);
                XmlSerializer xs = new XmlSerializer(typeof(SigContentDataObject));
                TextReader reader = new StreamReader(ms);

                // Get the contents of the xml file
                sigContent = (SigContentDataObject)xs.Deserialize(reader);
                reader.Close();
            }
            catch (Exception)
            {
                // If there was an error loading the file, then return null
                return null;
                
            }

            // Everything went fine, return the object
            return sigContent;
		}

        /// <summary>
        /// The base-64 decode here sits outside any try block, so null or malformed text throws to
        /// the caller instead of giving null. In Verify that exception lands in the outer catch.
        /// </summary>
        private SignatureObject deserialiseSignature(string compressedSignature)
        {
            byte[] bytes = Convert.FromBase64String(compressedSignature);            
            return deserialiseSignature(bytes);
        }

        /// <summary>
        /// A null or empty array gives null, and a null result is the condition that ends Verify's
        /// loop over the layers.
        /// </summary>
        private SignatureObject deserialiseSignature(byte[] compressedSignature)
        {
            if (compressedSignature == null || compressedSignature.Length == 0)
                return null;

            SignatureObject sigObject = new SignatureObject();

            try
            {
                // The bytes are decompressed first, and the result is read as XML text for
                // SignatureObject. A failure in either step gives null through the catch below.
                byte[] bytes = Compression.DeCompress(compressedSignature);
                MemoryStream ms = new MemoryStream(bytes);
                XmlSerializer xs = new XmlSerializer(typeof(SignatureObject));
                TextReader reader = new StreamReader(ms);

                // Get the contents of the xml file
                sigObject = (SignatureObject)xs.Deserialize(reader);
                reader.Close();
            }
            catch (Exception)
            {
                // If there was an error loading the file, then return null
                return null;

            }

            // Everything went fine, return the object
            return sigObject;
        }

        /// <summary>
        /// Builds one VerifyResult per chain element, in ChainElements order, which starts at the
        /// end certificate. Each element's statuses are mapped to messages one by one and merged.
        /// For example, NotTimeValid followed by RevocationStatusUnknown first gives the expiry
        /// path message with "No revocation checking performed". The second status sets PathMsg to
        /// null, so the expiry text is restored, and its revocation text replaces the placeholder.
        /// The same pair in the reverse order ends with the same two messages.
        /// </summary>
        private VerifyResult[] getPathResults(X509Chain chain)
        {
            X509ChainElementCollection chainElementCollection = chain.ChainElements;
            VerifyResult[] vrs = new VerifyResult[chainElementCollection.Count];

            int cnt = 0;

            foreach (X509ChainElement chainElement in chainElementCollection)
            {
                // An element with no statuses gets a fresh VerifyResult with only its Certificate
                // set.
                vrs[cnt] = new VerifyResult();

                vrs[cnt].Certificate = chainElement.Certificate;

                X509ChainStatus[] chainErrors = chainElement.ChainElementStatus;   

		        foreach (X509ChainStatus chainError in chainErrors)
	            {
                    // These hold the messages from earlier statuses of this same element, so that
                    // the merge after the switch can restore them.
                    string pathMsg = vrs[cnt].PathMsg;
                    string revocationMsg = vrs[cnt].RevocationMsg;
                    switch (chainError.Status)
                    {
                        case X509ChainStatusFlags.CtlNotSignatureValid:
                            vrs[cnt].PathMsg = "No valid path was built";
                            vrs[cnt].RevocationMsg = "The certificate trust list contains an invalid signature.";
                            break;

                        case X509ChainStatusFlags.CtlNotTimeValid:
                            vrs[cnt].PathMsg = "No valid path was built";
                            vrs[cnt].RevocationMsg = "The CTL (certificate trust list) is not valid because of an invalid time value, such as one that indicates the CTL has expired.";
                            break;

                        case X509ChainStatusFlags.CtlNotValidForUsage:
                            vrs[cnt].PathMsg = "No valid path was built";
                            vrs[cnt].RevocationMsg = "The certificate trust list is not valid for this use";
                            break;

                        case X509ChainStatusFlags.Cyclic:
                            vrs[cnt].PathMsg = "The certificate could not be traced back to a trusted entity.\nThis could be because not all certificates required (to complete the certificate path) to achieve this could be found.\nYou should not trust this certificate.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.HasExcludedNameConstraint:
                            vrs[cnt].PathMsg = "The path is invalid because a certificate in the path has excluded a Name Constraint.";
                            vrs[cnt].RevocationMsg = "No revocation performed";
                            break;

                        case X509ChainStatusFlags.HasNotDefinedNameConstraint:
                            vrs[cnt].PathMsg = "The path is invalid because the certificate has an undefined Name Constraint.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.HasNotPermittedNameConstraint:
                            vrs[cnt].PathMsg = "The path is invalid because the certificate has an impermissible Name Constraint.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.HasNotSupportedNameConstraint:
                            vrs[cnt].PathMsg = "The path is invalid because a certificate in the path has an unsupported Name Constraint.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.InvalidBasicConstraints:
                            vrs[cnt].PathMsg = "The path is invalid because the certificate has invalid Basic Constraints set.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.InvalidExtension:
                            vrs[cnt].PathMsg = "The path is invalid because of an invalid Extension.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.InvalidNameConstraints:
                            vrs[cnt].PathMsg = "The path is invalid due to invalid Name Constraints.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.InvalidPolicyConstraints:
                            vrs[cnt].PathMsg = "The path is invalid due to invalid Policy Constraints.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.NoError:
                            vrs[cnt].PathMsg = "Undefined path build error.  This certificate should not be trusted.";
                            vrs[cnt].RevocationMsg = "Undefined revocation error.  There is a risk that this certificate has been revoked.";
                            break;

                        case X509ChainStatusFlags.NoIssuanceChainPolicy:
                            vrs[cnt].PathMsg = "There is no Certificate Policy Extension in the certificate.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.NotSignatureValid:
                            vrs[cnt].PathMsg = "The path is invalid due to an invalid certificate signature.  Certificate may have been altered.  This certificate cannot be trusted.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.NotTimeNested:
                            vrs[cnt].PathMsg = "The path is invalid as the validity periods are not nested.  E.g. CA may expire before issued certificates.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.NotTimeValid:
                            vrs[cnt].PathMsg = "The certificate has expired or is not yet valid.  The certificate may have been valid at the time of signing.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.NotValidForUsage:
                            vrs[cnt].PathMsg = "The Certificate is not permitted for this use.  The certificate has been used to sign when it is not permitted to do so.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.OfflineRevocation:
                            // The revocation-only statuses set PathMsg to null, so the merge below
                            // keeps any path error that an earlier status already recorded.
                            vrs[cnt].PathMsg = null;
                            vrs[cnt].RevocationMsg = "Revocation could not be checked as the server hosting the CRL (Certificate Revocation List) is offline.\nThere is a risk that this certificate has been revoked.";
                            break;

                        case X509ChainStatusFlags.PartialChain:
                            vrs[cnt].PathMsg = "A path was built but it did not terminate in a trusted root.\nYou should not trust this certificate.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        case X509ChainStatusFlags.RevocationStatusUnknown:
                            vrs[cnt].PathMsg = null;
                            vrs[cnt].RevocationMsg = "Revocation status could not be determined.  This could be because a resource is unavailable\nor a server is unreachable.\nThere is a risk that this certificate has been revoked.";
                            break;

                        case X509ChainStatusFlags.Revoked:
                            vrs[cnt].PathMsg = null;
                            vrs[cnt].RevocationMsg = "The certificate has been revoked!  This certificate should not be trusted.";
                            break;

                        case X509ChainStatusFlags.UntrustedRoot:
                            vrs[cnt].PathMsg = "The certifiate path terminated in an Untrusted Root!  The certificate must not be trusted.";
                            vrs[cnt].RevocationMsg = "No revocation checking performed";
                            break;

                        default:
                            vrs[cnt].PathMsg = "Undefined path build error.  This certificate should not be trusted.";
                            vrs[cnt].RevocationMsg = "Undefined revocation error.  There is a risk that this certificate has been revoked.";
                            break;
	                }
                    // A certificate can have several statuses. A later one erases neither a path
                    // error nor a revocation finding that an earlier one gave.
                    if (vrs[cnt].PathMsg == null)
                        vrs[cnt].PathMsg = pathMsg;
                    // Placeholders starting with "No revocation" are not restored, so a later real
                    // revocation finding stays in place.
                    if (revocationMsg != null && !revocationMsg.StartsWith("No revocation"))
                        vrs[cnt].RevocationMsg = revocationMsg;
                }

                cnt++;
            }

            return vrs;
        }

        /// <summary>
        /// Returns a single entry that carries only the certificate when the chain builds cleanly.
        /// When the build fails, it returns one entry per chain element from getPathResults.
        /// Problems are reported only through the message fields; nothing is thrown to the caller.
        /// </summary>
        private VerifyResult[] verifyPathAndRevocation(Certificate signerCert)
        {
            VerifyResult[] vrs = new VerifyResult[1];
            vrs[0] = new VerifyResult();

            try
            {
                // CAPICOM exports the certificate as base-64 text, and decoding it gives the bytes
                // that X509Certificate2 needs for .NET chain building.
                string exportedCert = signerCert.Export(CAPICOM_ENCODING_TYPE.CAPICOM_ENCODE_BASE64);
                byte[] certAsBytes = Convert.FromBase64String(exportedCert);
                X509Certificate2 x509 = new X509Certificate2(certAsBytes);
                vrs[0].Certificate = x509;

                bool valid = false;

                X509Chain chain = new X509Chain();
                // With the setting on, every certificate except the root is checked online. With
                // it off, no revocation check is made, and the revocation statuses from
                // getPathResults cannot appear.
                if (Settings.Default.CheckRevocation)
                {
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                }
                else
                {
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                }

                // The same configured timeout limits the fetching of revocation data and of
                // missing issuer certificates.
                chain.ChainPolicy.UrlRetrievalTimeout = Settings.Default.RevocationTimeout;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                
                valid = chain.Build(x509);

                if (!valid)
                {
                    // The single-entry array is replaced here, so after a failed build vrs[0]
                    // describes the first chain element and no longer the initial entry.
                    vrs = getPathResults(chain);
                    MSLogger.WriteInfo("AnySign Verifier", "Path build error for certificate " + signerCert.SubjectName);
                }

                // A chain with one element means no issuer was found above the certificate. A
                // further check is made only when no path message has been set yet.
                if (chain.ChainElements.Count == 1)
                {
                    //This is a self signed certificate, check that it can be verified
                    if (vrs != null && vrs[0].PathMsg==null && !vrs[0].Certificate.Verify())
                    {
                        vrs[0].PathMsg = "A path could not be built back to a trusted root.  You should not trust this certificate";
                    }
                }
                
            }
            catch (Exception ex)
            {
                // The messages go on whatever vrs[0] is at the time of the exception, which can be
                // the first element from getPathResults if the failure came after it.
                MSLogger.WriteError("AnySign Verifier", "Error verifying path and revocation status for certificate " + signerCert.SubjectName, ex);
                vrs[0].RevocationMsg = "Revocation could not be checked.";
                vrs[0].PathMsg = "No valid path could be built.";
            }

            return vrs;
        }

        #endregion

        #region Public API

        /// <summary>
        /// Verify signature
        /// </summary>
        /// <param name="signature"></param>
        /// <returns></returns>
        public bool Verify(byte[] signature)
        {
            // One SignedData is reused for every layer, and its Content is replaced before each
            // check.
            SignedData signedData = new SignedData();
            SigContentDataObject sigContent = null;
            Certificate signerCert = null;
            // A single-entry array that the error branches fill in before wrapping it in a
            // SignerInformation.
            VerifyResult[] vrs = new VerifyResult[1];

            SignatureObject signatureObject = null;
            try
            {
                // The byte-array overload usually reports bad data as null, so both this catch and
                // the null check below record the same reading error.
                signatureObject = deserialiseSignature(signature);
            }
            catch (Exception ex)
            {
                MSLogger.WriteError("AnySign Verifier", "There was an error while deserialising signature", ex);
                vrs[0] = new VerifyResult();
                vrs[0].SignatureMsg = "There was an error reading the signature data.\r\nFile may have been altered or data is corrupt.  ";
                SignerInformation si = new SignerInformation();
                si.VerificationResults = vrs;
                signerInformation.Add(si);
                return false;
            }

            if (signatureObject == null)
            {
                MSLogger.WriteInfo("AnySign Verifier", "Null was returned when deserialising signature");
                vrs[0] = new VerifyResult();
                vrs[0].SignatureMsg = "There was an error reading the signature data.\r\nFile may have been altered or data is corrupt.";
                SignerInformation si = new SignerInformation();
                si.VerificationResults = vrs;
                signerInformation.Add(si);
                return false;
            }
            
            try
            {
                // Each pass handles one layer. The loop stops when the next layer deserialises to
                // null, and with the byte-array overload that includes null or empty data.
                while (signatureObject != null)
                {
                    // Try to deserialise the next SigContentDataObject and update the SignatureObject.

                    try
                    {
                        // The decoded content supplies both the data stored for the signer and the
                        // source of the next layer.
                        sigContent = deserialiseSignatureContent(signatureObject.Content);
                    }
                    catch (Exception ex)
                    {
                        MSLogger.WriteError("AnySign Verifier", "Error deserialising signature content",ex);

                        vrs[0] = new VerifyResult();
                        vrs[0].SignatureMsg = "There was an error reading the signature data.\r\nFile may have been altered or data is corrupt.  ";
                        SignerInformation si = new SignerInformation();
                        si.VerificationResults = vrs;
                        signerInformation.Add(si);
                        signatureObject = deserialiseSignature(sigContent.Content);
                        continue;
                    }
                    
                    // The layer's content, still as its base-64 string, is the data the detached
                    // signature is checked against.
                    signedData.Content = signatureObject.Content;

                    // We need to verify the signature here in order for get the signer's certificate.
                    // Otherwise we end up with a base-64 encoded string which we would then need to decode.
                    
                    SignerInformation sigInfo = new SignerInformation();
                    try
                    {

                        // The true argument marks the signature as detached from the content set
                        // above. The flag limits CAPICOM to the signature itself, which is why the
                        // certificate path and revocation are checked separately. A signature that
                        // does not match throws into the catch below.
                        signedData.Verify(signatureObject.Signature, true, CAPICOM_SIGNED_DATA_VERIFY_FLAG.CAPICOM_VERIFY_SIGNATURE_ONLY);
                        // Only the first signer is examined, because the loop breaks after it.
                        foreach (Signer s in signedData.Signers)
                        {
                            signerCert = s.Certificate;
                            vrs = verifyPathAndRevocation(signerCert);
                            break;
                        }

                        // The content and certificate are attached only when the signature check
                        // succeeds. On failure the entry holds just the error results.
                        sigInfo.SignatureData = sigContent;
                        sigInfo.SignerCertificate = signerCert;
                    }
                    catch (Exception ex)
                    {
                        MSLogger.WriteError("AnySign Verifier", "Error verifying signature", ex);
                        vrs = new VerifyResult[] { new VerifyResult() };
                        vrs[0].SignatureMsg = "There was an error verifying the signature.\r\nFile may have been altered or data is corrupt.  " + ex.Message;                        
                        // The finally still records this signer before the file is reported invalid
                        return false;
                    }
                    finally
                    {
                        // This finally block runs both after success and before the failing
                        // return, so every attempted layer leaves exactly one entry.
                        sigInfo.VerificationResults = vrs;
                        signerInformation.Add(sigInfo);
                    }
                    
                    
                    // The content of the current layer is fed back in to get the next signature
                    // layer.
                    signatureObject = deserialiseSignature(sigContent.Content);
                }
            }
            catch (Exception ex)
            {
                MSLogger.WriteError("AnySign Verifier", "Error verifying signature",ex);

                vrs[0] = new VerifyResult();
                vrs[0].SignatureMsg = "There was an error reading the signature data.\r\nFile may have been altered or data is corrupt.  ";
                SignerInformation si = new SignerInformation();
                si.VerificationResults = vrs;
                signerInformation.Add(si);
                return false;
            }
            // True means every layer's signature matched its content. Path and revocation problems
            // do not change this result; they appear only in the stored messages.
            return true;
        }

        #endregion
	}
}
