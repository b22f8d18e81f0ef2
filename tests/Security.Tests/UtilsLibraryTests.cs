/*
 * Tests the UtilsLibrary signing, certificate lookup, compression and AES helpers. The signing and
 * lookup tests use the test signer that the "certificate" collection fixture puts into the current
 * user's store. The signing test unpacks the result of Sign one layer at a time. The outer layer
 * is base64 of a serialized SignatureObject, whose Content decompresses to base64 of a serialized
 * SigContentDataObject. It then checks that content against the detached signature with CAPICOM
 * SignedData. X509Name carries the issuer, serial and subject strings that CertUtils uses to find
 * a certificate.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using CAPICOM;
using UtilsLibrary.DataProcessing;
using UtilsLibrary.Utils;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Joins the xUnit collection, so one TestCertificate instance is built for it and injected
    /// through the constructor.
    /// </summary>
    [Collection("certificate")]
    public class UtilsLibraryTests
    {
        private readonly TestCertificate cert;

        public UtilsLibraryTests(TestCertificate cert)
        {
            this.cert = cert;
        }

        /// <summary>
        /// Shared with VerifierTests to read XmlSerializer output from bytes.
        /// </summary>
        public static T Deserialize<T>(byte[] xml)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new MemoryStream(xml));
        }

        [Fact]
        public void SignedFileReadsBackAndItsSignatureCoversTheContent()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "Contract, v1.\r\n");
            X509Name name = new X509Name(cert);

            string signed = new SignatureGenerator().Sign(file, CertUtils.CURRENT_USER_STORE, name.Issuer, name.Serial, name.Subject, "I approve this document", "");

            // Sign returns base64 text, so this is decoded before the XML is read. The inner
            // Content is compressed and is decompressed on the next line.
            SignatureObject sigObject = Deserialize<SignatureObject>(Convert.FromBase64String(signed));
            string content = Compression.DeCompress(sigObject.Content);
            SigContentDataObject data = Deserialize<SigContentDataObject>(Convert.FromBase64String(content));
            Assert.Equal("I approve this document", data.AppprovalString);
            Assert.Equal(Path.GetFileName(file), data.OriginalFilename);
            // The signed data holds the file bytes as base64, so decoding them gives back the text
            // that was written.
            Assert.Equal("Contract, v1.\r\n", Encoding.ASCII.GetString(Convert.FromBase64String(data.Content)));

            SignedData signedData = new SignedData();
            signedData.Content = content;
            // The second argument marks the signature as detached, so the decompressed content
            // string is what was signed. CAPICOM_VERIFY_SIGNATURE_ONLY checks only the signature,
            // not the certificate chain.
            signedData.Verify(sigObject.Signature, true, CAPICOM_SIGNED_DATA_VERIFY_FLAG.CAPICOM_VERIFY_SIGNATURE_ONLY);
            Assert.Equal(name.Subject, signedData.Signers[0].Certificate.SubjectName);

            // Dropping the first character must make Verify throw. This shows the signature covers
            // exactly this string.
            signedData.Content = content.Substring(1);
            Assert.ThrowsAny<Exception>(() => signedData.Verify(sigObject.Signature, true, CAPICOM_SIGNED_DATA_VERIFY_FLAG.CAPICOM_VERIFY_SIGNATURE_ONLY));
            File.Delete(file);
        }

        [Fact]
        public void CertUtilsFindsTheSignerByStoreIssuerSerialAndSubject()
        {
            X509Name name = new X509Name(cert);

            Certificate found = CertUtils.GetCert(CertUtils.CURRENT_USER_STORE, name.Issuer, name.Serial, name.Subject);

            Assert.NotNull(found);
            // The fixture imports signer.pfx with its private key, so the certificate that was
            // found can sign.
            Assert.True(found.HasPrivateKey());
            // A wrong serial, an unknown store name and an unknown store in the lookup each give
            // null rather than an exception.
            Assert.Null(CertUtils.GetCert(CertUtils.CURRENT_USER_STORE, name.Issuer, "00", name.Subject));
            Assert.Null(CertUtils.GetCertsFromStoreName("NoSuchStore"));
            Assert.Null(CertUtils.GetCert("NoSuchStore", name.Issuer, name.Serial, name.Subject));
        }

        [Fact]
        public void SigningWithoutACertificateFails()
        {
            string file = Path.GetTempFileName();

            // No certificate matches these names, so Sign must throw instead of giving back an
            // unsigned result.
            Assert.ThrowsAny<Exception>(() => new SignatureGenerator().Sign(file, CertUtils.CURRENT_USER_STORE, "CN=nobody", "00", "CN=nobody", "I am the author", ""));
            File.Delete(file);
        }

        [Fact]
        public void CompressionRoundTripsAndRefusesUncompressedData()
        {
            byte[] data = Encoding.UTF8.GetBytes("some data some data some data");
            string b64 = Convert.ToBase64String(data);

            // The byte-array and string overloads each round-trip to the same type. Input that was
            // never compressed is rejected with an exception.
            Assert.Equal(data, Compression.DeCompress(Compression.CompressData(data)));
            Assert.Equal(b64, Compression.DeCompress(Compression.CompressData(b64)));
            Assert.ThrowsAny<Exception>(() => Compression.DeCompress(data));
        }

        [Fact]
        public void AesRoundTripsAndHidesTheText()
        {
            string secret = AES.Encrypt("p4ssw0rd", "key");

            // The output must not contain the plain text, and the empty string must round-trip
            // too.
            Assert.DoesNotContain("p4ssw0rd", secret);
            Assert.Equal("p4ssw0rd", AES.Decrypt(secret, "key"));
            Assert.Equal("", AES.Decrypt(AES.Encrypt("", "key"), "key"));
        }
    }

    /// <summary>
    /// The names that CertUtils matches a certificate by
    /// </summary>
    public class X509Name
    {
        public readonly string Issuer;
        public readonly string Serial;
        public readonly string Subject;

        public X509Name(TestCertificate cert)
        {
            Issuer = cert.Certificate.Issuer;
            Serial = cert.Certificate.SerialNumber;
            Subject = cert.Certificate.Subject;
        }
    }
}
