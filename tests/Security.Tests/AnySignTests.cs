/*
 * Tests signing, policy storage, settings checks and email against real resources: the shared test
 * certificate, Mono's registry redirected to a temporary folder, and a loopback listener that
 * plays an SMTP server. Signed output is unpacked by decompressing and deserializing two nested
 * objects. Policies are saved through one PolicySetRegistry and read back through a new one.
 * Private members are reached by reflection, so renaming them breaks these tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GenerateDocumentSignature.Email;
using GenerateDocumentSignature.GUI.Options;
using GenerateDocumentSignature.Policies;
using GenerateDocumentSignature.Policies.Settings;
using Microsoft.Win32;
using UtilsLibrary.DataProcessing;
using UtilsLibrary.GUI;
using UtilsLibrary.Utils;
using Xunit;
using AnySignGenerator = GenerateDocumentSignature.DataProcessing.SignatureGenerator;

namespace Security.Tests
{
    /// <summary>
    /// Tests in this collection get its TestCertificate through the constructor and never run in
    /// parallel with each other, which matters because one of them trusts and then untrusts that
    /// certificate.
    /// </summary>
    [Collection("certificate")]
    public class AnySignSigningTests
    {
        private readonly TestCertificate cert;

        public AnySignSigningTests(TestCertificate cert)
        {
            this.cert = cert;
        }

        /// <summary>
        /// Builds a policy that picks the test certificate by store, issuer, serial and subject and
        /// sets the approval text the signing test expects to find again. Every other setting keeps
        /// Policy's defaults.
        /// </summary>
        public static Policy SignerPolicy(TestCertificate cert, string approval)
        {
            Policy p = new Policy();
            X509Name name = new X509Name(cert);
            p.IDSettings.Store = CertUtils.CURRENT_USER_STORE;
            p.IDSettings.Issuer = name.Issuer;
            p.IDSettings.SerialNumber = name.Serial;
            p.IDSettings.Subject = name.Subject;
            p.ApprovalSettings.ApprovalMessage = approval;
            return p;
        }

        [Fact]
        public void PolicySignsFileIntoKasThatReadsBack()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "Minutes, 3 May.");

            // Sign returns the finished file as bytes. The next two lines undo its layers in
            // reverse: first decompress and deserialize the SignatureObject, then base64-decode
            // and deserialize its Content.
            byte[] kas = new AnySignGenerator().Sign(file, SignerPolicy(cert, ApprovalSettings.I_HAVE_READ));

            SignatureObject sigObject = UtilsLibraryTests.Deserialize<SignatureObject>(Compression.DeCompress(kas));
            SigContentDataObject data = UtilsLibraryTests.Deserialize<SigContentDataObject>(Convert.FromBase64String(sigObject.Content));
            Assert.Equal(ApprovalSettings.I_HAVE_READ, data.AppprovalString);
            Assert.Equal(Path.GetFileName(file), data.OriginalFilename);
            // The document text is itself base64 inside the content object, and it decodes as
            // ASCII because the test text is ASCII.
            Assert.Equal("Minutes, 3 May.", Encoding.ASCII.GetString(Convert.FromBase64String(data.Content)));
            // With no image configured, the default ImageSettings image and a .png extension are
            // expected to be embedded.
            Assert.Equal(new ImageSettings().Base64ImageData, data.ImageData);
            Assert.Equal(".png", data.ImageExtension);

            // Signing again after the file changes checks that each Sign reads the file afresh.
            File.WriteAllText(file, "Approved");
            kas = new AnySignGenerator().Sign(file, SignerPolicy(cert, ApprovalSettings.I_HAVE_READ));
            sigObject = UtilsLibraryTests.Deserialize<SignatureObject>(Compression.DeCompress(kas));
            data = UtilsLibraryTests.Deserialize<SigContentDataObject>(Convert.FromBase64String(sigObject.Content));
            Assert.Equal("Approved", Encoding.ASCII.GetString(Convert.FromBase64String(data.Content)));
            File.Delete(file);
        }

        [Fact]
        public void VerifyAcceptsOnlyATrustedSigner()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "Order #7.");
            X509Name name = new X509Name(cert);
            string signed = new SignatureGenerator().Sign(file, CertUtils.CURRENT_USER_STORE, name.Issuer, name.Serial, name.Subject, "I am the author", "");
            AnySignGenerator generator = new AnySignGenerator();

            // Before Trust the signer is not trusted, so Verify is expected to return false rather
            // than throw.
            Assert.False(generator.Verify(signed));
            cert.Trust();
            // The finally block untrusts the certificate even when an assertion fails, so later
            // tests in the collection start from an untrusted certificate.
            try
            {
                Assert.True(generator.Verify(signed));
                Assert.False(generator.Verify("not a signature"));
            }
            finally
            {
                cert.Untrust();
            }
            File.Delete(file);
        }
    }

    /// <summary>
    /// Points Mono's registry at a temporary folder, so that the tests never touch a user's
    /// policies
    /// </summary>
    public class TemporaryRegistry : IDisposable
    {
        /// <summary>
        /// Each fixture gets its own folder from a fresh GUID, so separate runs never share
        /// registry data.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid());

        public TemporaryRegistry()
        {
            // The variable is set for the whole process, and Dispose leaves it set and removes
            // only the folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// One TemporaryRegistry serves the whole class and is disposed after its last test, so these
    /// tests share one registry folder and can see each other's policies.
    /// </summary>
    public class PolicySetRegistryTests : IClassFixture<TemporaryRegistry>
    {
        private const string POLICIES = @"SOFTWARE\Teltalin\AnySign\Policies";

        [Fact]
        public void FirstLoadMakesTheDefaultPolicyAndPoliciesCanBeAddedAndDeleted()
        {
            // Removing the policies tree first, with no exception when it is absent, makes the
            // first load start empty whatever the test order.
            Registry.LocalMachine.DeleteSubKeyTree(POLICIES, false);

            PolicySetRegistry policies = new PolicySetRegistry();
            Assert.Equal(1, policies.Count);
            Assert.Equal("Default", policies.CurrentPolicy.Name);

            Policy added = new Policy();
            added.Name = "Contracts";
            policies.AddPolicy(added);
            // Setting CurrentPolicyId is expected to persist at once, because a new
            // PolicySetRegistry reads Contracts back as the current policy.
            policies.CurrentPolicyId = added.ID;
            Assert.Equal("Contracts", new PolicySetRegistry().CurrentPolicy.Name);

            policies.DeletePolicy(added);
            PolicySetRegistry reloaded = new PolicySetRegistry();
            Assert.Equal(1, reloaded.Count);
            Assert.Null(reloaded.GetPolicyByName("Contracts"));
            Assert.Null(reloaded.GetPolicyByID(added.ID));

            Policy unsaved = new Policy();
            unsaved.Name = "Unsaved";
            reloaded.AddPolicy(unsaved);
            // This call throws if the key is absent, so it also proves that AddPolicy wrote the
            // key. DeletePolicy must then cope with the missing key and still drop the policy from
            // memory.
            Registry.LocalMachine.DeleteSubKeyTree(POLICIES + @"\" + unsaved.ID);
            reloaded.DeletePolicy(unsaved);
            Assert.Equal(1, reloaded.Count);
        }

        /// <summary>
        /// A PolicySet whose save always fails, used to drive the failure path of
        /// checkPolicyChanged.
        /// </summary>
        private class UnsavablePolicySet : PolicySet
        {
            public override void SavePolicy(Policy p)
            {
                throw new IOException("The disk is full.");
            }
        }

        [Fact]
        public void PolicyStaysChangedWhenItsSaveFailsAndTheUserStops()
        {
            Policy p = new Policy();
            p.Changed = true;
            // checkPolicyChanged is expected to ask through a modal ResultForm. This Windows Forms
            // timer ticks on the test thread's message loop while that dialog runs, and every 200
            // ms it answers No to each open ResultForm.
            System.Windows.Forms.Timer answerNo = new System.Windows.Forms.Timer();
            answerNo.Interval = 200;
            answerNo.Tick += (s, e) =>
            {
                foreach (ResultForm form in Application.OpenForms.OfType<ResultForm>().ToList())
                    form.DialogResult = DialogResult.No;
            };
            answerNo.Start();

            // With the save failing and the answer No, the call should return false and leave the
            // policy marked as changed, so its edits are not lost.
            Assert.False(new UnsavablePolicySet().checkPolicyChanged(p, false));
            answerNo.Stop();
            Assert.True(p.Changed);
        }

        [Fact]
        public void EverySettingIsSavedAndLoadedAgain()
        {
            // The policy is saved through this instance and read through a new one, so only values
            // that really reached the registry can pass.
            PolicySetRegistry policies = new PolicySetRegistry();
            Policy p = new Policy();
            p.Name = "All";
            p.IDSettings.Store = CertUtils.CURRENT_USER_STORE;
            p.IDSettings.Issuer = "CN=Issuer";
            p.IDSettings.SerialNumber = "0A";
            p.IDSettings.Subject = "CN=Subject";
            p.IDSettings.SimpleName = "Subject";
            p.ImageSettings.Base64ImageData = "R0lGODlh";
            p.ImageSettings.Extension = ".gif";
            p.ApprovalSettings.ApprovalMessage = "Checked by QA";
            p.SaveSettings.SameLocAsOriginal = false;
            p.SaveSettings.SaveFolder = "/srv/signed";
            EmailSettings mail = p.EmailSettings;
            mail.EmailAfterSigning = true;
            mail.Recipients = "a@example.com";
            mail.CCRecipients = "b@example.com";
            mail.IncludeDownloadLink = true;
            mail.Message = "Signed.";
            mail.Subject = "Contract";
            mail.DontSendJustOpenClient = false;
            mail.MailServerSettings.MailServer = "localhost";
            mail.MailServerSettings.MailServerPort = "2525";
            mail.MailServerSettings.MailServerRequiresAuthentication = true;
            mail.MailServerSettings.Username = "user";
            mail.MailServerSettings.Password = "secret";
            mail.MailServerSettings.SenderEmailAddress = "c@example.com";
            mail.MailServerSettings.UseSSL = true;
            policies.AddPolicy(p);

            Policy l = new PolicySetRegistry().GetPolicyByName("All");

            Assert.Equal(new[] { CertUtils.CURRENT_USER_STORE, "CN=Issuer", "0A", "CN=Subject", "Subject", "R0lGODlh", ".gif", "Checked by QA", "/srv/signed" },
                new[] { l.IDSettings.Store, l.IDSettings.Issuer, l.IDSettings.SerialNumber, l.IDSettings.Subject, l.IDSettings.SimpleName, l.ImageSettings.Base64ImageData, l.ImageSettings.Extension, l.ApprovalSettings.ApprovalMessage, l.SaveSettings.SaveFolder });
            Assert.False(l.SaveSettings.SameLocAsOriginal);
            EmailSettings m = l.EmailSettings;
            Assert.Equal(new[] { "a@example.com", "b@example.com", "Signed.", "Contract", "localhost", "2525", "user", "secret", "c@example.com" },
                new[] { m.Recipients, m.CCRecipients, m.Message, m.Subject, m.MailServerSettings.MailServer, m.MailServerSettings.MailServerPort, m.MailServerSettings.Username, m.MailServerSettings.Password, m.MailServerSettings.SenderEmailAddress });
            Assert.Equal(new[] { true, true, false, true, true }, new[] { m.EmailAfterSigning, m.IncludeDownloadLink, m.DontSendJustOpenClient, m.MailServerSettings.MailServerRequiresAuthentication, m.MailServerSettings.UseSSL });
        }
    }

    public class SettingsRulesTests
    {
        [Fact]
        public void ConfigErrorsNameTheFirstMissingSetting()
        {
            Policy p = new Policy();
            // A new policy has no signer, so IDSettings reports that, while the default approval
            // message is accepted.
            Assert.Contains("signer has not been specified", p.IDSettings.ConfigError);
            Assert.Null(p.ApprovalSettings.ConfigError);
            p.ApprovalSettings.ApprovalMessage = "";
            Assert.Contains("No approval message", p.ApprovalSettings.ConfigError);

            Assert.Null(p.SaveSettings.ConfigError);
            // Turning off saving beside the original needs a save folder, and none is set.
            p.SaveSettings.SameLocAsOriginal = false;
            Assert.Contains("No location", p.SaveSettings.ConfigError);
        }

        [Fact]
        public void EmailSettingsAreCheckedOnlyWhenSendingThroughTheServer()
        {
            EmailSettings mail = new EmailSettings();
            mail.EmailAfterSigning = true;
            // With the default send mode no further settings are needed, and errors appear only
            // once sending goes through the server.
            Assert.Null(mail.ConfigError);

            mail.DontSendJustOpenClient = false;
            // Each fix uncovers the next gap in turn: first recipients, then subject, then mail
            // server.
            Assert.Contains("no recipients", mail.ConfigError);
            mail.Recipients = "a@example.com";
            Assert.Contains("no subject", mail.ConfigError);
            mail.Subject = "Contract";
            Assert.Contains("mail server has not been specified", mail.ConfigError);

            MailServerSettings server = mail.MailServerSettings;
            server.MailServer = "localhost";
            server.MailServerPort = "25";
            server.SenderEmailAddress = "c@example.com";
            // Server, port and sender are enough while authentication is off, and turning it on
            // then demands a username.
            Assert.Null(mail.ConfigError);
            server.MailServerRequiresAuthentication = true;
            Assert.Contains("no username", mail.ConfigError);
        }
    }

    public class EmailOptionsFormTests
    {
        [Fact]
        public void CancelKeepsTheSendMode()
        {
            EmailSettings mail = new EmailSettings();
            mail.DontSendJustOpenClient = false;
            EmailOptionsForm form = new EmailOptionsForm();
            form.PolicyData = mail;
            // The form is shown before its private radio button and cancel button are fetched by
            // reflection and used.
            form.Show();

            ((RadioButton)typeof(EmailOptionsForm).GetField("dontSendRadioButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Checked = true;
            ((Button)typeof(EmailOptionsForm).GetField("cancelButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();

            // Cancel must leave the settings object as it was, even though the radio button on the
            // form was changed.
            Assert.False(mail.DontSendJustOpenClient);
        }
    }

    public class EmailFileTests
    {
        /// <summary>
        /// Settings that send through a loopback server on the given port, with two recipients
        /// separated by a semicolon.
        /// </summary>
        private static EmailSettings settings(int port)
        {
            EmailSettings mail = new EmailSettings();
            mail.EmailAfterSigning = true;
            mail.DontSendJustOpenClient = false;
            mail.Recipients = "a@example.com;b@example.com";
            mail.Subject = "Signed contract";
            mail.Message = "See attached.";
            mail.MailServerSettings.MailServer = "127.0.0.1";
            mail.MailServerSettings.MailServerPort = port.ToString();
            mail.MailServerSettings.SenderEmailAddress = "c@example.com";
            return mail;
        }

        [Fact]
        public void MailToTextCarriesRecipientsSubjectAndEscapedBody()
        {
            EmailSettings mail = settings(25);
            mail.CCRecipients = "d@example.com";
            mail.Message = "50% & more?";
            mail.IncludeDownloadLink = true;
            // getMailToString is private and static, so it is found by reflection and invoked with
            // a null target.
            MethodInfo getMailTo = typeof(EmailFile).GetMethod("getMailToString", BindingFlags.NonPublic | BindingFlags.Static);

            string mailTo = (string)getMailTo.Invoke(null, new object[] { mail });

            // The expected text shows the escaping: a space becomes %20, % becomes %25, & becomes
            // %26, ? becomes %3f and each line break becomes %0D%0A, while the semicolon between
            // recipients is left unescaped.
            Assert.StartsWith("mailto:a@example.com;b@example.com?cc=d@example.com&subject=Signed%20contract&body=50%25%20%26%20more%3f%0D%0A%0D%0ATo%20verify", mailTo);
            Assert.EndsWith("http://www.teltalin.example/verifier", mailTo);
        }

        [Fact]
        public void SendsTheSignedFileToTheSmtpServer()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string received = null;
            // The fake server runs on its own thread because Send blocks for the whole SMTP
            // conversation, and received is read only after Join.
            Thread server = new Thread(() => received = smtpSession(listener));
            server.Start();
            string file = Path.GetTempFileName() + ".kas";
            File.WriteAllText(file, "signature");

            // Send returns null on success and an error message otherwise.
            string error = EmailFile.Send(settings(((IPEndPoint)listener.LocalEndpoint).Port), file);

            server.Join(10000);
            listener.Stop();
            Assert.Null(error);
            Assert.Contains("Subject: Signed contract", received);
            Assert.Contains(Path.GetFileName(file), received);
            // This write throws if Send still holds the file open.
            File.WriteAllText(file, "signed again");
            File.Delete(file);
        }

        [Fact]
        public void SendTellsWhenNoServerAnswers()
        {
            // Opening and then closing a listener gives a free port that nothing answers, so the
            // connection is refused.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string error = EmailFile.Send(settings(port), Path.GetTempFileName());

            Assert.StartsWith("Sending the email failed.", error);
        }

        /// <summary>
        /// Answers one SMTP session and returns what the client sent
        /// </summary>
        private static string smtpSession(TcpListener listener)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream);
                // SMTP needs CRLF line ends and replies sent at once, hence NewLine and AutoFlush.
                StreamWriter writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
                StringBuilder all = new StringBuilder();
                // The client waits for this greeting before it sends any command.
                writer.WriteLine("220 localhost");
                string line;
                // Every command other than DATA and QUIT gets 250, which accepts EHLO, MAIL FROM
                // and RCPT TO alike.
                while ((line = reader.ReadLine()) != null)
                {
                    all.AppendLine(line);
                    // After DATA, every line up to the lone dot belongs to the message and is
                    // recorded without a reply.
                    if (line.StartsWith("DATA"))
                    {
                        writer.WriteLine("354 go on");
                        while ((line = reader.ReadLine()) != ".")
                            all.AppendLine(line);
                        writer.WriteLine("250 queued");
                    }
                    else if (line.StartsWith("QUIT"))
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    else
                        writer.WriteLine("250 ok");
                }
                return all.ToString();
            }
        }
    }
}
