/*
 * Copies the settings of a Policy into Windows Forms controls. PopulateWithCurrentPolicy takes the
 * PolicySet's current policy, fills the policy combo box if one is given, and then hands that
 * policy to PopulateWithChosenPolicy, which calls one setter per tab with controls taken from a
 * PolicyGUIComponents. The setters are also public, so each tab can be refreshed on its own. Most
 * of them tolerate a null policy, either by showing placeholder values or by leaving the controls
 * as they are; setEmailTabFromPolicy reads the policy without a null check.
 */
using System.Windows.Forms;
using GenerateDocumentSignature.Policies;
using UtilsLibrary.Image;



namespace GenerateDocumentSignature.GUI.Populate
{
    public class PopulateDialog
    {
        public static void PopulateTabsWithChosenPolicy(Policy policy, PolicyGUIComponents comps)
        {
            // Can do nothing right now here
        }// End of PopulateTabsWithChosenPolicy

        /// <summary>
        /// Only the small picture box is given a control here; the large picture box argument is
        /// null, so setImageDataFromPolicy loads the image into one box.
        /// </summary>
        public static void PopulateWithChosenPolicy(Policy policy, ImageProcessor imageProc,
                                                    PolicyGUIComponents comps)
        {
            // Tab 1
            setIDInfoFromPolicy(policy, comps.CnLabel);
            setImageDataFromPolicy(policy, imageProc, comps.SignaturePictureBox, null);

            // Tab 3
            setApprovalButtonsFromPolicy(policy, comps.IamAuthorRadioButton, comps.IApproveRadioButton,
                                       comps.IHaveReadRadioButton, comps.OtherApproveRadioButton,
                                       comps.OtherApproveTextBox);

            // Tab 4
            setSaveLocationFromPolicy(policy, comps.SameAsOrigRadioButton, comps.OtherLocRadioButton,
                                      comps.OtherLocTextBox, comps.OtherLocBrowseButton);

            // Tab 5
            setEmailCheckFromPolicy(policy, comps.EmailAfterCheckBox);
        }// End of PopulateWithChosenPolicy

        /// <summary>
        /// Needs a non-null PolicySet, because CurrentPolicy is read from it before any check; the
        /// current policy itself may be null and is passed on as it is.
        /// </summary>
        public static void PopulateWithCurrentPolicy(PolicySet policies, ImageProcessor imageProc,
                                                     PolicyGUIComponents comps)
        {
            Policy current = policies.CurrentPolicy;

            if (comps.PoliciesComboBox != null)
                populateComboWithPolicies(policies, current, comps.PoliciesComboBox);

            PopulateWithChosenPolicy(current, imageProc, comps);
        }// End of PopulateWithCurrentPolicy

        public static void populateComboWithPolicies(PolicySet policies, Policy currentPolicy, ComboBox combo)
        {
            combo.Items.Clear();
            // i tracks the index of the next added item until the current policy is found. For
            // names A, B, C with current B: A does not match so i becomes 1, then B matches and
            // SelectedIndex is set to 1.
            int i = 0;
            policies.Reset();
            foreach (Policy p in policies)
            {
                combo.Items.Add(p.Name);
                // Policies are matched by Name, not by reference. When currentPolicy is null no
                // SelectedIndex is assigned here.
                if ((currentPolicy != null) && (currentPolicy.Name == p.Name))
                    combo.SelectedIndex = i;
                else
                    i++;
            }
        }// End of populateComboWithPolicies

        public static void setChosenIDTabFromPolicy(Policy p, System.Windows.Forms.Label cn, Label subject,
                                            Label serialNum, Label issuer)
        {
            // A policy whose IDSettings carries a ConfigError is shown the same way as no policy
            // at all.
            if ((p != null) && (p.IDSettings.ConfigError == null))
            {
                cn.Text = p.IDSettings.SimpleName;
                subject.Text = "Subject: " + p.IDSettings.Subject;
                serialNum.Text = "Serial Num: " + p.IDSettings.SerialNumber;
                issuer.Text = "Issuer: " + p.IDSettings.Issuer;
            }
            else
            {
                // The other three labels are blanked so that details from a previously shown
                // signer do not remain.
                cn.Text = "<No Signer Selected>";
                subject.Text = "";
                serialNum.Text = "";
                issuer.Text = "";
            }
        }// End of setChosenIDTabFromPolicy

        public static void setIDInfoFromPolicy(Policy p, System.Windows.Forms.Label cnLabel)
        {
            if ((p != null) && (p.IDSettings.ConfigError == null))
                cnLabel.Text = p.IDSettings.SimpleName;
            else
                cnLabel.Text = "<No Signer Selected>";
        }// End of setIDInfoFromPolicy

        public static void setEmailCheckFromPolicy(Policy p, System.Windows.Forms.CheckBox emailAfterCheck)
        {
            // A null policy clears the check box rather than leaving its previous state.
            if ((p != null) && p.EmailSettings.EmailAfterSigning)
                emailAfterCheck.Checked = true;
            else
                emailAfterCheck.Checked = false;
        }// End of setEmailCheckFromPolicy

        public static void setMailServerSettingsFromPolicy(Policy p, TextBox serverTextBox, TextBox portTextBox,
                                                           CheckBox useSSLCheckBox, TextBox senderEmailTextBox,
                                                           CheckBox requiresAuthCheckBox, TextBox usernameTextBox,
                                                           TextBox passwordTextBox)
        {
            // With a null policy every control keeps its current contents, unlike the ID setters,
            // which show a placeholder.
            if (p != null)
            {
                usernameTextBox.Text = p.EmailSettings.MailServerSettings.Username;
                passwordTextBox.Text = p.EmailSettings.MailServerSettings.Password;

                serverTextBox.Text = p.EmailSettings.MailServerSettings.MailServer;
                portTextBox.Text = p.EmailSettings.MailServerSettings.MailServerPort;
                senderEmailTextBox.Text = p.EmailSettings.MailServerSettings.SenderEmailAddress;
                requiresAuthCheckBox.Checked = p.EmailSettings.MailServerSettings.MailServerRequiresAuthentication;
                useSSLCheckBox.Checked = p.EmailSettings.MailServerSettings.UseSSL;
            }


        }// End of setMailServerSettingsFromPolicy

        /// <summary>
        /// Precondition: p and its EmailSettings and MailServerSettings must be non-null, since
        /// they are read directly.
        /// </summary>
        public static void setEmailTabFromPolicy(Policy p, CheckBox emailAfterCheckBox, RadioButton sendViaServerRadioButton,
                                                 RadioButton dontSendRadioButton, TextBox toTextBox, TextBox ccTextBox,
                                                 TextBox subjectTextBox, TextBox defaultMsgTextBox,
                                                 CheckBox includeDownloadLinkCheckBox, Label serverNameLabel,
                                                 Label senderEmailLabel)
        {
            emailAfterCheckBox.Checked = p.EmailSettings.EmailAfterSigning;
            // The two radio buttons always get opposite values from the one DontSendJustOpenClient
            // flag, so exactly one of them ends up checked.
            sendViaServerRadioButton.Checked = !p.EmailSettings.DontSendJustOpenClient;
            dontSendRadioButton.Checked = p.EmailSettings.DontSendJustOpenClient;
            toTextBox.Text = p.EmailSettings.Recipients;
            ccTextBox.Text = p.EmailSettings.CCRecipients;
            subjectTextBox.Text = p.EmailSettings.Subject;

            defaultMsgTextBox.Text = p.EmailSettings.Message;

            includeDownloadLinkCheckBox.Checked = p.EmailSettings.IncludeDownloadLink;

            serverNameLabel.Text =
                "Server: " + p.EmailSettings.MailServerSettings.MailServer;

            senderEmailLabel.Text =
                    "Sender: " + p.EmailSettings.MailServerSettings.SenderEmailAddress;
        }// End of setEmailTabFromPolicy

        public static void setImageDataFromPolicy(Policy p, ImageProcessor imageProc,
                                                   System.Windows.Forms.PictureBox signPicBox,
                                                   PictureBoxCtrl.PictureBox largePicBox)
        {
            // Nothing is loaded when the policy, the small picture box or the image data is null,
            // so a previously shown image remains.
            if ((p == null) || (signPicBox == null)) return;

            string base64ImageData = p.ImageSettings.Base64ImageData;
            if (base64ImageData == null) return;

            // The image reaches the picture boxes by way of a file: setImage is given the base64
            // data and extension, and both boxes then load from imageProc.ImageFilename.
            imageProc.setImage(base64ImageData, p.ImageSettings.Extension);
            // Display the image in the app
            signPicBox.Load(imageProc.ImageFilename);

            if (largePicBox != null)
                largePicBox.Load(imageProc.ImageFilename);
        }// End of setImageDataFromPolicy

        public static void setSaveLocationFromPolicy(Policy p, RadioButton sameAsOrigRadio,
                                              RadioButton otherLocRadio, TextBox otherLocTextBox,
                                              Button otherLocBrowseButton)
        {
            if (p == null)
                return;

            // Filled before the branch so the stored folder is visible if the user later switches
            // to the other-location option.
            otherLocTextBox.Text = p.SaveSettings.SaveFolder;

            if (p.SaveSettings.SameLocAsOriginal)
            {
                sameAsOrigRadio.Checked = true;
                otherLocTextBox.Enabled = false;
                otherLocBrowseButton.Enabled = false;
            }
            else
            {
                otherLocTextBox.Enabled = true;
                otherLocBrowseButton.Enabled = true;
                otherLocRadio.Checked = true;
            }
        }// End of setSaveLocationFromPolicy

        /// <summary>
        /// Precondition for a non-null policy: ApprovalSettings must be non-null, since its message
        /// is read without a check.
        /// </summary>
        public static void setApprovalButtonsFromPolicy(Policy p, RadioButton iAmAuthorRadio, RadioButton iApproveRadio,
                                                  RadioButton iHaveReadRadio, RadioButton otherApprovRadio,
                                                  TextBox approvalTextBox)
        {
            if (p == null)
                return;

            approvalTextBox.Text = p.ApprovalSettings.ApprovalMessage;
            switch (p.ApprovalSettings.ApprovalMessage)
            {
                case "I am the author":
                    iAmAuthorRadio.Checked = true;
                    approvalTextBox.Enabled = false;
                    break;
                case "I approve this document":
                    iApproveRadio.Checked = true;
                    approvalTextBox.Enabled = false;
                    break;
                case "I have read and understand this document":
                    iHaveReadRadio.Checked = true;
                    approvalTextBox.Enabled = false;
                    break;
                // Any other message, including an empty or null one, selects the custom option and
                // leaves the text box editable with that message in it.
                default:
                    otherApprovRadio.Checked = true;
                    approvalTextBox.Enabled = true;
                    approvalTextBox.Text = p.ApprovalSettings.ApprovalMessage;
                    break;
            }
        }// End of setApprovalButtonsFromPolicy

    }
}
