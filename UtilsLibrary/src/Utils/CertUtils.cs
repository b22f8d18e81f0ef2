using System;
using CAPICOM;
using UtilsLibrary.DataProcessing;
using System.Windows.Forms;
using UtilsLibrary.GUI;

namespace UtilsLibrary.Utils
{
    /// <summary>
    /// Certificate Utility methods
    /// </summary>
    public class CertUtils
    {
        #region Constants

        public const string CURRENT_USER_STORE = "CurrentUserStore";
        public const string SMART_CARD_USER_STORE = "SmartCardUserStore";
        #endregion

        #region Fields

        private static Certificate[] currentUserCertificates = null;
        private static Certificate[] smartCardUserCertificates = null;        
        /// <summary>
        /// A single Store object is shared by both locations and reopened on every populate call.
        /// </summary>
        private static Store store = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a list of the signing certificates (i.e. those with private keys) in the Current User store
        /// </summary>
        public static Certificate[] CurrentUserSigningCertificates
        {
            get
            {
                try
                {
                    // A failed load returns null from populateCertsFromStore, and null is cached
                    // here too, so the next access tries again.
                    if (currentUserCertificates == null || currentUserCertificates.Length == 0)
                        currentUserCertificates = populateCertsFromStore(CAPICOM_STORE_LOCATION.CAPICOM_CURRENT_USER_STORE, true);

                    return currentUserCertificates;
                }
                catch (Exception e)
                {
                    Log.MSLogger.WriteError(Log.MSLogger.SOURCE_ANYSIGN_UTILS, "There was an error retrieving current user certificates", e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a list of the signing certificates (i.e. those with private keys) on a SmartCard
        /// </summary>
        public static Certificate[] SmartCardUserSigningCertificates
        {
            get
            {
                try
                {
                    if (smartCardUserCertificates == null || smartCardUserCertificates.Length == 0)
                        smartCardUserCertificates = populateCertsFromStore(CAPICOM_STORE_LOCATION.CAPICOM_SMART_CARD_USER_STORE, true);

                    return smartCardUserCertificates;
                }
                catch (Exception e)
                {
                    Log.MSLogger.WriteError(Log.MSLogger.SOURCE_ANYSIGN_UTILS, "There was an error retrieving smart card user certificates", e);
                    return null;
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Unknown store names return null.
        /// </summary>
        public static Certificate[] GetCertsFromStoreName(String storeName)
        {
            switch(storeName)
            {
                case CURRENT_USER_STORE:
                    {
                        return CurrentUserSigningCertificates;
                    }
                case SMART_CARD_USER_STORE:
                    {
                        return SmartCardUserSigningCertificates;
                    }
            }

            return null;
        }

        /// <summary>
        /// All three of subject, serial number and issuer must match exactly; the first match is
        /// returned. Null means no match, or a store that is unknown or could not be read.
        /// </summary>
        public static Certificate GetCert(String storeName, String issuer, String serialNumber, String subject)
        {
            Certificate[] certs = GetCertsFromStoreName(storeName);
            if (certs == null)
                return null;
            
            foreach (Certificate cert in certs)
            {
                if (( cert.SubjectName == subject) && (cert.SerialNumber == serialNumber) && (cert.IssuerName == issuer))
                    return cert;               
            }
            return null;
        }

        /// <summary>
        /// Opens the store object
        /// </summary>
        private static void openStore()
        {
            try
            {
                if (store == null)
                    store = new Store();
            }
            catch (Exception e)
            {
                Log.MSLogger.WriteError(Log.MSLogger.SOURCE_ANYSIGN_UTILS, "Error opening store", e);
            }
        }

        /// <summary>
        /// Returns the certificates found in the My store at the given location
        /// </summary>
        private static Certificate[] populateCertsFromStore(CAPICOM_STORE_LOCATION loc, bool signingCertsOnly)
        {
            // If constructing the Store failed, store stays null and Open throws below; that is
            // logged and null is returned.
            openStore();

            try
            {
                store.Open(loc, "My", CAPICOM_STORE_OPEN_MODE.CAPICOM_STORE_OPEN_READ_ONLY);

                // Sized for every certificate, then trimmed to only the ones with private keys.
                // For example, 5 certificates with 2 having keys give an array of 2.
                Certificate[] tempCerts = new Certificate[store.Certificates.Count];
                int count = 0;

                foreach (Certificate cert in store.Certificates)
                {
                    if (!signingCertsOnly || (signingCertsOnly && cert.HasPrivateKey()))
                    {
                        tempCerts[count] = cert;
                        count++;
                    }                   
                }

                Certificate[] finalCerts = new Certificate[count];
                for (int i = 0; i < count; i++)
                {
                    finalCerts[i] = tempCerts[i];
                }

                return finalCerts;
            }
            catch (Exception e)
            {
                Log.MSLogger.WriteError(Log.MSLogger.SOURCE_ANYSIGN_UTILS, "There was an error retrieving certificates from the selected store", e);
                return null;
            }
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Takes the input byte array and converts to the equivalent CString String type but with a hex Values string
        /// </summary>
        /// <param name="data">The byte array</param>
        /// <returns></returns>
        private static string ConvertByteArrayToHexString(byte[] data)
        {
            try
            {
                string retVal = "";

                foreach (byte b in data)
                {
                   // Each byte becomes two uppercase hex digits, for example 10 becomes "0A".
                   retVal += string.Format("{0:X2}", b);
                }

                return retVal;
            }
            catch (Exception e)
            {
                Log.MSLogger.WriteError(Log.MSLogger.SOURCE_ANYSIGN_UTILS, "Error converting byte array to hex string", e);
                return null;
            }
        }
        #endregion

        #region Public methods to access the utility methods

        public static string GetHexSerialNumber(byte[] data)
        {
            return ConvertByteArrayToHexString(data);
        }
        #endregion
    }

}
