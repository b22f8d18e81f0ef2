using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Puts the test signer (signer.pfx, self-signed) with its private key into the current user's
    /// My store for the tests of the collection, and takes it out again afterwards.
    /// </summary>
    public class TestCertificate : IDisposable
    {
        public const string Password = "test";
        public static readonly string PfxFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "signer.pfx");
        public readonly X509Certificate2 Certificate = new X509Certificate2(PfxFile, Password);

        public TestCertificate()
        {
            Process certmgr = Process.Start(new ProcessStartInfo("certmgr", "-add -c -p " + Password + " My " + PfxFile) { UseShellExecute = false, RedirectStandardOutput = true });
            certmgr.StandardOutput.ReadToEnd();
            certmgr.WaitForExit();
        }


        private void change(string storeName, bool add)
        {
            X509Store store = new X509Store(storeName, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            if (add)
                store.Add(Certificate);
            else
                store.Remove(Certificate);
            store.Close();
        }

        /// <summary>
        /// Adds the signer to the current user's Trust store, as a trusted root
        /// </summary>
        public void Trust()
        {
            change("Trust", true);
        }

        public void Untrust()
        {
            change("Trust", false);
        }

        public void Dispose()
        {
            Untrust();
            change("My", false);
        }
    }

    [CollectionDefinition("certificate")]
    public class CertificateCollection : ICollectionFixture<TestCertificate>
    {
    }
}
