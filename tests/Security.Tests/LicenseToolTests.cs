/*
 * Tests the KLicense generate and verify pair through temporary files. Each test writes a license
 * for the key "ABCD-1234" and then checks the message verify returns, where null means the license
 * was accepted. Edits to the file and evaluation licenses that are too old must be refused.
 */
using System;
using System.IO;
using LicenseTool;
using Xunit;

namespace Security.Tests
{
    public class LicenseToolTests
    {
        /// <summary>
        /// Asserts that generate returns true, so every test starts from a license that was
        /// written. The caller deletes the returned temp file.
        /// </summary>
        private static string generate(string type, DateTime validFrom)
        {
            string file = Path.GetTempFileName();
            Assert.True(new KLicense().generate(file, "Vendor", "Product", "1.0", "ABCD-1234", type, validFrom));
            return file;
        }

        [Fact]
        public void GeneratedLicenseVerifiesWithItsKeyOnly()
        {
            string file = generate("Full", DateTime.Now);

            // Passes the key in lower case and expects null, so the key check is expected to
            // ignore case. A different key and a path with no file each give their own message.
            Assert.Null(new KLicense().verify(file, "abcd-1234"));
            Assert.Equal("License key is invalid.", new KLicense().verify(file, "ABCD-9999"));
            Assert.Equal("No license file found.", new KLicense().verify(file + ".missing", "ABCD-1234"));
            File.Delete(file);
        }

        [Fact]
        public void EditedLicenseIsCorrupt()
        {
            string file = generate("Evaluation 30 Day", DateTime.Now);
            // The license is plain text that holds the type string. Rewriting it in place is the
            // change verify must catch as corruption, not as a valid "Full" license.
            File.WriteAllText(file, File.ReadAllText(file).Replace("Evaluation 30 Day", "Full"));

            Assert.Equal("License file is corrupt.", new KLicense().verify(file, "ABCD-1234"));
            File.Delete(file);
        }

        [Fact]
        public void EvaluationLicenseExpiresAfter30Days()
        {
            // The 30-day boundary: a license that became valid 30 days ago still verifies, with 0
            // days left, while one from 31 days ago has expired.
            string current = generate("Evaluation 30 Day", DateTime.Now.AddDays(-30));
            string expired = generate("Evaluation 30 Day", DateTime.Now.AddDays(-31));
            KLicense license = new KLicense();

            Assert.Null(license.verify(current, "ABCD-1234"));
            // Read on the same instance that just ran verify, since the days left come from that
            // call.
            Assert.Equal(0, license.getEvalTimeLeft());
            Assert.Equal("Evaluation license has expired.", new KLicense().verify(expired, "ABCD-1234"));
            File.Delete(current);
            File.Delete(expired);
        }
    }
}
