// Stand-in for CAPICOM's Store and Certificate, over the framework's X509 stores. A smart card is
// a device and is not rebuilt: its location reads the current user's store named "SmartCard".
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CAPICOM
{
    public class Store
    {
        private List<Certificate> certificates = new List<Certificate>();

        public List<Certificate> Certificates
        {
            get { return certificates; }
        }

        public void Open(CAPICOM_STORE_LOCATION location, string name, CAPICOM_STORE_OPEN_MODE mode)
        {
            if (location == CAPICOM_STORE_LOCATION.CAPICOM_SMART_CARD_USER_STORE)
                name = "SmartCard";

            X509Store store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            certificates = new List<Certificate>();
            foreach (X509Certificate2 cert in store.Certificates)
                certificates.Add(new Certificate(cert));
            store.Close();
        }
    }

    public class Certificate
    {
        private X509Certificate2 certificate;

        public Certificate(X509Certificate2 certificate)
        {
            this.certificate = certificate;
        }

        internal X509Certificate2 X509
        {
            get { return certificate; }
        }

        public string SubjectName
        {
            get { return certificate.Subject; }
        }

        public string IssuerName
        {
            get { return certificate.Issuer; }
        }

        public string SerialNumber
        {
            get { return certificate.SerialNumber; }
        }

        public bool HasPrivateKey()
        {
            return certificate.HasPrivateKey;
        }

        public string Export(CAPICOM_ENCODING_TYPE encoding)
        {
            return Convert.ToBase64String(certificate.RawData);
        }

        public string GetInfo(CAPICOM_CERT_INFO_TYPE type)
        {
            return certificate.GetNameInfo(X509NameType.SimpleName, false);
        }
    }
}
