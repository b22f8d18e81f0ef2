using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Puts the test signer (signer.pfx, issued by the test root in root.cer) with its private key
    /// into the current user's My store for the tests of the collection, and takes it out again
    /// afterwards.
    /// </summary>
    public class TestCertificate : IDisposable
    {
        public const string Password = "test";
        public static readonly string PfxFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "signer.pfx");
        public readonly X509Certificate2 Certificate = new X509Certificate2(PfxFile, Password);
        public readonly X509Certificate2 Root = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "root.cer"));

        public TestCertificate()
        {
            Process certmgr = Process.Start(new ProcessStartInfo("certmgr", "-add -c -p " + Password + " My " + PfxFile) { UseShellExecute = false, RedirectStandardOutput = true });
            certmgr.StandardOutput.ReadToEnd();
            certmgr.WaitForExit();
        }


        public void Change(string storeName, X509Certificate2 certificate, bool add)
        {
            X509Store store = new X509Store(storeName, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            if (add)
                store.Add(certificate);
            else
                store.Remove(certificate);
            store.Close();
        }

        /// <summary>
        /// Adds the signer's root to the current user's Trust store
        /// </summary>
        public void Trust()
        {
            Change("Trust", Root, true);
        }

        public void Untrust()
        {
            Change("Trust", Root, false);
        }

        public void Dispose()
        {
            Untrust();
            Change("CA", Root, false);
            Change("My", Certificate, false);
        }
    }

    [CollectionDefinition("certificate")]
    public class CertificateCollection : ICollectionFixture<TestCertificate>
    {
    }
}
