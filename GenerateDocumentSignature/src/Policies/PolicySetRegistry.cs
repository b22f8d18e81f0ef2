using System;
using Microsoft.Win32;
using UtilsLibrary.DataProcessing;

namespace GenerateDocumentSignature.Policies
{
    /// <summary>
    /// Keeps signing policies under HKEY_LOCAL_MACHINE, one subkey per policy named by its numeric
    /// ID, plus a LastUsed DWord on the parent key that holds the ID of the current policy. load
    /// rebuilds the in-memory list from those subkeys and save writes the list back. DeletePolicy
    /// removes a single subkey.
    /// </summary>
    public class PolicySetRegistry : PolicySet
    {
        /// <summary>
        /// Path is relative to HKEY_LOCAL_MACHINE. A policy with ID 3 is stored under this path
        /// with a final segment of 3.
        /// </summary>
        private const string REGISTRY_ENTRY = @"SOFTWARE\Teltalin\AnySign\Policies";

        /// <summary>
        /// Stored on the parent Policies key, not inside a policy subkey. It holds a policy ID, not
        /// a position in the list.
        /// </summary>
        private const string LAST_USED = "LastUsed";

        // PolicySettings
        private const string NAME = "Name";

        // IDSettings
        private const string CERT_ISSUER = "CertIssuer";
        /// <summary>
        /// load finds each value by these names. Renaming one leaves existing stored values unread,
        /// and the policy falls back to its defaults for that setting.
        /// </summary>
        private const string CERT_SERIAL_NUM = "CertSerialNumber";
        private const string CERT_SUBJECT = "CertSubject";
        private const string CERT_SIMPLE_NAME = "CertSimpleName";
        private const string CERT_STORE = "CertStore";

        // ImageSettings
        private const string IMAGE_DATA = "ImageData";
        private const string IMAGE_EXTENSION = "ImageExtension";

        // ApprovalSettings
        private const string APPROVAL = "Approval";

        // SaveSettings
        private const string SAVE_SAME_AS_ORIG = "SaveLocationSameAsOriginal";
        private const string SAVE_DIR = "SaveDirectory";

        // EmailSettings
        private const string EMAIL_SERVER = "EmailServer";
        /// <summary>
        /// The port is written and read as a string value, not a DWord.
        /// </summary>
        private const string EMAIL_SERVER_PORT = "EmailServerPort";

        private const string EMAIL_SERVER_REQUIRES_AUTH = "EmailServerRequiresAuthentication";
        private const string EMAIL_SERVER_USE_SSL = "EmailServerUseSSL";
        private const string EMAIL_SERVER_USERNAME = "EmailServerUsername";
        private const string EMAIL_SERVER_PASSWORD = "EmailServerPassword";
        private const string EMAIL_AFTER_SIGN = "EmailAfterSign";
        private const string EMAIL_TO = "EmailRecipients";
        private const string EMAIL_CC = "EmailCCRecipients";
        private const string EMAIL_INCLUDE_LINK = "EmailIncludeLink";
        private const string EMAIL_DEFAULT_MSG = "EmailDefaultMessage";
        private const string EMAIL_SUBJECT = "EmailSubject";
        private const string EMAIL_DONT_SEND = "EmailDontSend";
        /// <summary>
        /// Unlike the other email values, this name has no Email prefix, so data already stored
        /// under SenderEmail depends on it staying as it is.
        /// </summary>
        private const string EMAIL_SERVER_SENDER_EMAIL = "SenderEmail";

        /// <summary>
        /// Passed to AES.Encrypt when saving the mail password and to AES.Decrypt when loading it.
        /// Both sides must use the same value, or stored passwords no longer decrypt to the
        /// original text.
        /// </summary>
        private const string KEY = "<ENCRYPTION_KEY>";

        /// <summary>
        /// Writes only this policy's subkey. It leaves LastUsed and the other policies untouched.
        /// </summary>
        public override void SavePolicy(Policy p)
        {
            savePolicy(p);
        }

        /// <summary>
        /// Opens the policy's subkey for writing, or creates it, then overwrites every value from
        /// the Policy. Booleans are written as DWord 1 or 0 to match load's comparison with 1.
        /// RegistryKey.SetValue throws on a null value, so every string property written here must
        /// be non-null.
        /// </summary>
        private void savePolicy(Policy p)
        {
            // The subkey name is the ID in decimal, the same form load passes to int.Parse and
            // DeletePolicy passes to DeleteSubKeyTree.
            string policyEntry = REGISTRY_ENTRY + @"\" + p.ID;
            RegistryKey policyKey = Registry.LocalMachine.OpenSubKey(policyEntry, true);
            // OpenSubKey returns null when the subkey is missing. CreateSubKey then makes it,
            // along with any missing parent keys.
            if (policyKey == null)
            {
                policyKey = Registry.LocalMachine.CreateSubKey(policyEntry);
            }

            // PolicySettings
            policyKey.SetValue(NAME, p.Name, RegistryValueKind.String);

            // IDSettings
            policyKey.SetValue(CERT_ISSUER, p.IDSettings.Issuer, RegistryValueKind.String);
            policyKey.SetValue(CERT_SERIAL_NUM, p.IDSettings.SerialNumber, RegistryValueKind.String);
            policyKey.SetValue(CERT_SUBJECT, p.IDSettings.Subject, RegistryValueKind.String);
            policyKey.SetValue(CERT_SIMPLE_NAME, p.IDSettings.SimpleName, RegistryValueKind.String);
            policyKey.SetValue(CERT_STORE, p.IDSettings.Store, RegistryValueKind.String);

            // ImageSettings
            policyKey.SetValue(IMAGE_DATA, p.ImageSettings.Base64ImageData, RegistryValueKind.String);
            policyKey.SetValue(IMAGE_EXTENSION, p.ImageSettings.Extension, RegistryValueKind.String);

            // ApprovalSettings
            policyKey.SetValue(APPROVAL, p.ApprovalSettings.ApprovalMessage, RegistryValueKind.String);

            // SaveSettings
            policyKey.SetValue(SAVE_SAME_AS_ORIG, p.SaveSettings.SameLocAsOriginal ? 1 : 0, RegistryValueKind.DWord);
            policyKey.SetValue(SAVE_DIR, p.SaveSettings.SaveFolder, RegistryValueKind.String);

            // EmailSettings
            policyKey.SetValue(EMAIL_AFTER_SIGN, p.EmailSettings.EmailAfterSigning ? 1 : 0, RegistryValueKind.DWord);
            policyKey.SetValue(EMAIL_TO, p.EmailSettings.Recipients, RegistryValueKind.String);
            policyKey.SetValue(EMAIL_CC, p.EmailSettings.CCRecipients, RegistryValueKind.String);
            // Passed through as is, unlike the neighbouring flags that use a ternary. load still
            // turns it back into a flag by comparing the stored int with 1.
            policyKey.SetValue(EMAIL_INCLUDE_LINK, p.EmailSettings.IncludeDownloadLink, RegistryValueKind.DWord);
            policyKey.SetValue(EMAIL_DEFAULT_MSG, p.EmailSettings.Message, RegistryValueKind.String);
            policyKey.SetValue(EMAIL_SUBJECT, p.EmailSettings.Subject, RegistryValueKind.String);
            policyKey.SetValue(EMAIL_DONT_SEND, p.EmailSettings.DontSendJustOpenClient ? 1 : 0, RegistryValueKind.DWord);


            // MailServerSettings
            policyKey.SetValue(EMAIL_SERVER, p.EmailSettings.MailServerSettings.MailServer, RegistryValueKind.String);
            policyKey.SetValue(EMAIL_SERVER_PORT, p.EmailSettings.MailServerSettings.MailServerPort,
                RegistryValueKind.String);
            policyKey.SetValue(EMAIL_SERVER_REQUIRES_AUTH,
                p.EmailSettings.MailServerSettings.MailServerRequiresAuthentication ? 1 : 0, RegistryValueKind.DWord);
            policyKey.SetValue(EMAIL_SERVER_USERNAME, p.EmailSettings.MailServerSettings.Username, RegistryValueKind.String);
            // Only the encrypted text reaches the registry. load reverses it with AES.Decrypt and
            // the same KEY.
            policyKey.SetValue(EMAIL_SERVER_PASSWORD, AES.Encrypt(p.EmailSettings.MailServerSettings.Password, KEY), RegistryValueKind.String);
            policyKey.SetValue(EMAIL_SERVER_SENDER_EMAIL, p.EmailSettings.MailServerSettings.SenderEmailAddress, RegistryValueKind.String);
            policyKey.SetValue(EMAIL_SERVER_USE_SSL, p.EmailSettings.MailServerSettings.UseSSL ? 1 : 0,
                RegistryValueKind.DWord);
        }

        /// <summary>
        /// Reached only from openPoliciesKey when the Policies key did not exist. A first run
        /// therefore gets one policy with constructor defaults, stored under whatever ID the Policy
        /// constructor assigns, and LastUsed set to 0.
        /// </summary>
        private void createDefaultPolicy(RegistryKey policiesKey)
        {
            var p = new Policy();
            
            savePolicy(p);

            policiesKey.SetValue(LAST_USED, 0, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Records which policy is current without rewriting any policy subkeys.
        /// </summary>
        protected override void saveCurrentPolicyId(int id)
        {
            RegistryKey policiesKey = openPoliciesKey();
            policiesKey.SetValue(LAST_USED, id, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Removes the policy from the in-memory list before deleting its subkey tree. A null
        /// policy does nothing.
        /// </summary>
        public override void DeletePolicy(Policy p)
        {
            if (p != null)
            {
                policies.Remove(p);

                RegistryKey policiesKey = openPoliciesKey();
                if (policiesKey == null)
                {
                    return;
                }

                // A policy never saved has no subkey, which is not an error here.
                policiesKey.DeleteSubKeyTree(p.ID.ToString(), false);
            }
        }

        /// <summary>
        /// Opens the Policies key writable. If it is absent, creates it and seeds a default policy.
        /// As a side effect, even a first load writes to the registry.
        /// </summary>
        private RegistryKey openPoliciesKey()
        {
            RegistryKey policiesKey = Registry.LocalMachine.OpenSubKey(REGISTRY_ENTRY, true);
            if (policiesKey == null)
            {
                policiesKey = Registry.LocalMachine.CreateSubKey(REGISTRY_ENTRY);

                createDefaultPolicy(policiesKey);
            }

            return policiesKey;
        }

        /// <summary>
        /// Writes every policy in the list, then LastUsed. Subkeys of policies no longer in the
        /// list are not removed here; DeletePolicy handles that.
        /// </summary>
        public override void save()
        {
            RegistryKey policiesKey = openPoliciesKey();

            // save all policy
            foreach (Policy p in policies)
            {
                savePolicy(p);
            }

            policiesKey.SetValue(LAST_USED, currentPolicy, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Replaces the list with one policy per readable subkey. It sets nextId to one past the
        /// highest loaded ID and picks the current policy from LastUsed, falling back to the first
        /// loaded policy or a new default.
        /// </summary>
        public override void load()
        {
            RegistryKey policiesKey = openPoliciesKey();
            RegistryKey policyKey = null;
            bool foundCurrentPolicy = false;

            // If LastUsed is missing, GetValue returns null and Convert.ToInt32(null) gives 0, so
            // policy 0 is tried as current.
            currentPolicy = Convert.ToInt32(policiesKey.GetValue(LAST_USED));

            policies.Clear();
            // Reset so it is recomputed only from IDs that actually load.
            nextId = 0;

            // Subkeys come in GetSubKeyNames order. That order sets the list order and decides
            // which policy the fallback below picks.
            foreach (string id in policiesKey.GetSubKeyNames())
            {
                // Any exception in this block skips only that subkey, silently. Examples are a
                // name that int.Parse rejects, a value whose registry type fails the cast, or a
                // failing decryption.
                try
                {
                    // Opened read-only. The ID comes from the subkey name, not from a stored
                    // value.
                    policyKey = policiesKey.OpenSubKey(id);

                    // PolicySettings
                    var p = new Policy {ID = int.Parse(id)};
                    var name = (string) policyKey.GetValue(NAME);
                    if (name != null)
                    {
                        p.Name = name;
                    }
                    else
                    {
                        // A subkey without a Name value is skipped. It is not added, does not
                        // raise nextId and cannot become the current policy.
                        continue;
                    }

                    // IDSettings
                    p.IDSettings.SerialNumber = (string) policyKey.GetValue(CERT_SERIAL_NUM);
                    p.IDSettings.Subject = (string) policyKey.GetValue(CERT_SUBJECT);
                    p.IDSettings.SimpleName = (string) policyKey.GetValue(CERT_SIMPLE_NAME);
                    p.IDSettings.Issuer = (string) policyKey.GetValue(CERT_ISSUER);
                    p.IDSettings.Store = (string) policyKey.GetValue(CERT_STORE);


                    // ImageSettings
                    var imageData = (string) policyKey.GetValue(IMAGE_DATA);
                    if (imageData != null)
                    {

                        p.ImageSettings.Base64ImageData = imageData;
                    }
                    

                    var imageExtension = (string) policyKey.GetValue(IMAGE_EXTENSION);
                    if (imageExtension != null)
                    {
                        p.ImageSettings.Extension = imageExtension;
                    }
                    

                    // ApprovalSettings
                    var approval = (string) policyKey.GetValue(APPROVAL);
                    if (approval != null)
                    {
                        p.ApprovalSettings.ApprovalMessage = approval;
                    }
                    else
                    {
                        // Fallback approval text when the value is absent.
                        p.ApprovalSettings.ApprovalMessage = "I am the author";
                    }

                    // Save Settings
                    object saveSameAsOrig = policyKey.GetValue(SAVE_SAME_AS_ORIG);
                    if (saveSameAsOrig != null)
                    {
                        // A DWord comes back as an int. Any value other than 1, such as 2, reads
                        // as false. A string-typed value fails this cast and drops the whole
                        // policy through the catch.
                        p.SaveSettings.SameLocAsOriginal = ((int) saveSameAsOrig == 1);
                    }
                    else
                    {
                        // When the value is absent, signed files are saved beside the original by
                        // default.
                        p.SaveSettings.SameLocAsOriginal = true;
                    }

                    var saveDir = (string) policyKey.GetValue(SAVE_DIR);
                    if (saveDir != null)
                    {

                        p.SaveSettings.SaveFolder = saveDir;
                    }


                    // Email Settings
                    var emailAfterSign = policyKey.GetValue(EMAIL_AFTER_SIGN);
                    if (emailAfterSign != null)
                    {
                        p.EmailSettings.EmailAfterSigning = ((int) emailAfterSign == 1);
                    }
                    else
                    {
                        // Absent means no email after signing. Values absent below keep whatever
                        // the Policy constructor set.
                        p.EmailSettings.EmailAfterSigning = false;
                    }

                    var emailTo = (string) policyKey.GetValue(EMAIL_TO);
                    if (emailTo != null)
                    {

                        p.EmailSettings.Recipients = emailTo;
                    }
                    

                    var emailCC = (string) policyKey.GetValue(EMAIL_CC);
                    if (emailCC != null)
                    {

                        p.EmailSettings.CCRecipients = emailCC;
                    }

                    var emailIncludeLink = policyKey.GetValue(EMAIL_INCLUDE_LINK);
                    if (emailIncludeLink != null)
                    {

                        p.EmailSettings.IncludeDownloadLink = ((int) emailIncludeLink == 1);
                    }
                    

                    var emailDefaultMsg = (string) policyKey.GetValue(EMAIL_DEFAULT_MSG);
                    if (emailDefaultMsg != null)
                    {

                        p.EmailSettings.Message = emailDefaultMsg;
                    }
                   

                    var emailSubject = (string) policyKey.GetValue(EMAIL_SUBJECT);
                    if (emailSubject != null)
                    {

                        p.EmailSettings.Subject = emailSubject;
                    }


                    var emailDontSend = policyKey.GetValue(EMAIL_DONT_SEND);
                    if (emailDontSend != null)
                    {

                        p.EmailSettings.DontSendJustOpenClient = ((int) emailDontSend == 1);
                    }

                    // MailServer Settings

                    var emailServer = (string) policyKey.GetValue(EMAIL_SERVER);
                    if (emailServer != null)
                    {

                        p.EmailSettings.MailServerSettings.MailServer = emailServer;
                    }
                    

                    var emailServerPort = (string) policyKey.GetValue(EMAIL_SERVER_PORT);
                    if (emailServerPort != null)
                    {

                        p.EmailSettings.MailServerSettings.MailServerPort = emailServerPort;
                    }
                   

                    var emailServerUsername = (string) policyKey.GetValue(EMAIL_SERVER_USERNAME);
                    if (emailServerUsername != null)
                    {

                        p.EmailSettings.MailServerSettings.Username = emailServerUsername;
                    }
                   
                    var emailServerPassword = (string) policyKey.GetValue(EMAIL_SERVER_PASSWORD);
                    if (emailServerPassword != null)
                    {

                        // Decrypts with the same KEY that savePolicy used to encrypt.
                        p.EmailSettings.MailServerSettings.Password = AES.Decrypt(emailServerPassword, KEY);
                    }
                   

                    var emailServerRequiresAuth = policyKey.GetValue(EMAIL_SERVER_REQUIRES_AUTH);
                    if (emailServerRequiresAuth != null)
                    {

                        p.EmailSettings.MailServerSettings.MailServerRequiresAuthentication = ((int) emailServerRequiresAuth == 1);
                    }
                    

                    var emailServerUseSSL = policyKey.GetValue(EMAIL_SERVER_USE_SSL);
                    if (emailServerUseSSL != null)
                    {

                        p.EmailSettings.MailServerSettings.UseSSL = ((int) emailServerUseSSL == 1);
                    }
                    

                    var senderEmail = (string) policyKey.GetValue(EMAIL_SERVER_SENDER_EMAIL);
                    if (senderEmail != null)
                    {

                        p.EmailSettings.MailServerSettings.SenderEmailAddress = senderEmail;
                    }
                    

                    // add it
                    policies.Add(p);
                    // Only a policy that made it into the list counts as the current one.
                    if (currentPolicy == p.ID)
                    {
                        foundCurrentPolicy = true;

                    }

                    // Tracks one past the highest loaded ID, for example IDs 0, 3 and 1 give a
                    // nextId of 4. Skipped subkeys do not count, so a later ID can match a
                    // nameless subkey, and savePolicy would then write into that existing subkey.
                    if (p.ID >= nextId)
                    {
                        nextId = p.ID + 1;
                    }
                }
                catch (Exception)
                {
                }
            }

            // check we found the current policy, if not then select first available one, or add default always if non exist
            if (!foundCurrentPolicy)
            {
                // LastUsed named no loaded policy, so the first one in subkey enumeration order
                // becomes current.
                if (policies.Count > 0)
                {
                    Policy p = (Policy) policies[0];
                    currentPolicy = p.ID;
                }
                else
                {
                    var defaultPolicy = new Policy();
                    // Nothing is loaded, so a fresh policy is handed to AddPolicy and its ID, read
                    // after that call, becomes current. load itself writes neither this policy nor
                    // LastUsed to the registry; save does.
                    AddPolicy(defaultPolicy);

                    currentPolicy = defaultPolicy.ID;
                }
            }
        }
    }
}
