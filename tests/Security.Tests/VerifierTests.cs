/*
 * Tests the VerifyDocumentSignature SignatureVerifier against .kas files made by the
 * GenerateDocumentSignature generator with the fixture's signer. Signing an existing .kas again
 * wraps it in a countersignature. Verify returns whether every signature passed and keeps
 * per-signer details, which getSignerInformation reads with the newest signer at index 0. The last
 * class checks that the verifier's wait dialog leaves no form behind when closed at once.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using GenerateDocumentSignature.Policies.Settings;
using UtilsLibrary.DataProcessing;
using VerifyDocumentSignature.DataProcessing;
using VerifyDocumentSignature.GUI;
using Xunit;
using AnySignGenerator = GenerateDocumentSignature.DataProcessing.SignatureGenerator;

namespace Security.Tests
{
    [Collection("certificate")]
    public class VerifierTests
    {
        private readonly TestCertificate cert;

        public VerifierTests(TestCertificate cert)
        {
            this.cert = cert;
        }

        private string signFile(string file, string approval)
        {
            // The output name is the input name plus ".kas". So a signer's OriginalFilename is the
            // .kas name without its extension, and signing a .kas gives ".kas.kas".
            string kas = file + ".kas";
            File.WriteAllBytes(kas, new AnySignGenerator().Sign(file, AnySignSigningTests.SignerPolicy(cert, approval)));
            return kas;
        }

        private string signedDocument()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "Invoice, 12 lines.");
            return signFile(file, ApprovalSettings.I_APPROVE);
        }

        private static SignatureVerifier verify(byte[] data)
        {
            SignatureVerifier verifier = new SignatureVerifier();
            // Asserts success, so this helper suits only documents that are expected to verify.
            Assert.True(verifier.Verify(data));
            return verifier;
        }

        [Fact]
        public void SignedFileVerifiesAndGivesBackWhatWasSigned()
        {
            string kas = signedDocument();

            SignerInformation signer = verify(File.ReadAllBytes(kas)).getSignerInformation(0);

            Assert.Equal(ApprovalSettings.I_APPROVE, signer.SignatureData.AppprovalString);
            Assert.Equal(Path.GetFileNameWithoutExtension(kas), signer.SignatureData.OriginalFilename);
            Assert.Equal("Invoice, 12 lines.", Encoding.ASCII.GetString(Convert.FromBase64String(signer.SignatureData.Content)));
            // A null SignatureMsg is how a passing signature shows up.
            Assert.Null(signer.VerificationResults[0].SignatureMsg);
        }

        [Fact]
        public void CounterSignedFileGivesBothSignersCounterSignerFirst()
        {
            string counterSigned = signFile(signedDocument(), ApprovalSettings.I_HAVE_READ);

            SignatureVerifier verifier = verify(File.ReadAllBytes(counterSigned));

            Assert.Equal(ApprovalSettings.I_HAVE_READ, verifier.getSignerInformation(0).SignatureData.AppprovalString);
            Assert.Equal(ApprovalSettings.I_APPROVE, verifier.getSignerInformation(1).SignatureData.AppprovalString);
            // The countersigner comes first and the original signer second. An index past the last
            // signer gives null.
            Assert.Null(verifier.getSignerInformation(2));
        }

        [Fact]
        public void ChangedContentFailsTheSignature()
        {
            // A .kas file is the compressed XML of a SignatureObject. Its Content is base64 of the
            // UTF-8 XML that was signed.
            SignatureObject sigObject = UtilsLibraryTests.Deserialize<SignatureObject>(Compression.DeCompress(File.ReadAllBytes(signedDocument())));
            string content = Encoding.UTF8.GetString(Convert.FromBase64String(sigObject.Content));
            // Changes one letter of the approval text inside the signed content and serializes it
            // again, leaving the old signature in place.
            sigObject.Content = Convert.ToBase64String(Encoding.UTF8.GetBytes(content.Replace("I approve", "I apprOve")));
            MemoryStream altered = new MemoryStream();
            new XmlSerializer(typeof(SignatureObject)).Serialize(altered, sigObject);

            SignatureVerifier verifier = new SignatureVerifier();

            Assert.False(verifier.Verify(Compression.CompressData(altered.ToArray())));
            Assert.StartsWith("There was an error verifying the signature.", verifier.getSignerInformation(0).VerificationResults[0].SignatureMsg);

            string alteredFile = Path.GetTempFileName();
            File.WriteAllBytes(alteredFile, Compression.CompressData(altered.ToArray()));
            verifier = new SignatureVerifier();
            // Countersigns the altered file with a valid signature. The outer signer at index 0
            // passes, the inner one fails, and Verify still returns false overall.
            Assert.False(verifier.Verify(File.ReadAllBytes(signFile(alteredFile, ApprovalSettings.I_HAVE_READ))));
            Assert.Null(verifier.getSignerInformation(0).VerificationResults[0].SignatureMsg);
            Assert.StartsWith("There was an error verifying the signature.", verifier.getSignerInformation(1).VerificationResults[0].SignatureMsg);
        }

        [Fact]
        public void FileThatIsNoSignatureCannotBeRead()
        {
            SignatureVerifier verifier = new SignatureVerifier();

            Assert.False(verifier.Verify(Encoding.ASCII.GetBytes("just a text file")));
            // Bytes that are not a signature file are reported as a read error on signer 0.
            Assert.StartsWith("There was an error reading the signature data.", verifier.getSignerInformation(0).VerificationResults[0].SignatureMsg);
        }

        [Fact]
        public void OnlyASignerWithATrustedRootIsOK()
        {
            byte[] kas = File.ReadAllBytes(signedDocument());

            // With the root only in the CA store the chain is built but not trusted. The root is
            // removed from CA before it is added to Trust, so the second run sees it only as
            // trusted.
            cert.Change("CA", cert.Root, true);
            VerifyResult[] untrusted = verify(kas).getSignerInformation(0).VerificationResults;
            cert.Change("CA", cert.Root, false);
            cert.Trust();
            VerifyResult[] trusted = verify(kas).getSignerInformation(0).VerificationResults;
            // Untrusted right away so later tests in the collection start without a trusted root.
            cert.Untrust();

            Assert.All(trusted, result => Assert.True(result.OK));
            Assert.StartsWith("The certifiate path terminated in an Untrusted Root!", untrusted[1].PathMsg);
        }
    }

    public class VerifierWaitInfoDialogTests
    {
        [Fact]
        public void WaitDialogClosedRightAfterItOpensIsGone()
        {
            VerifierWaitInfoDialog dialog = new VerifierWaitInfoDialog(null);
            // ShowDialog returns at once here and the dialog is closed straight after. The sleep
            // gives its form time to go.
            dialog.ShowDialog("Verifying Signatures", "Verifying signatures over file.");
            dialog.Close();
            Thread.Sleep(1000);

            // Reads the private static m_infoForm by reflection. If a form is still there, KillMe
            // is run on the form's own thread through Invoke so it does not stay open, and then
            // the assertion fails.
            VerifierThreadInfoForm left = (VerifierThreadInfoForm)typeof(VerifierWaitInfoDialog).GetField("m_infoForm", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (left != null)
                left.Invoke(new EventHandler(left.KillMe));
            Assert.Null(left);
        }
    }
}
