/*
 * Runs the main signing window: it gets the file to sign from the first command-line argument or a
 * file dialog, and closes itself on load if that file is missing or the licence check fails. The
 * controls mirror the current policy of the policy set. PopulateDialog copies a policy into them
 * through the comps bundle, with the populating flag raised so the change handlers don't write it
 * straight back. Edits go back into the current policy and set its Changed flag. Sign checks the
 * policy for configuration errors, signs the file, saves the result beside the original or in a
 * chosen folder, then e-mails it and reports the outcome.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CAPICOM;
using GenerateDocumentSignature.DataProcessing;
using GenerateDocumentSignature.Email;
using GenerateDocumentSignature.GUI.Options;
using GenerateDocumentSignature.GUI.Populate;
using GenerateDocumentSignature.License;
using GenerateDocumentSignature.Policies;
using GenerateDocumentSignature.Policies.Settings;
using UtilsLibrary.GUI;
using UtilsLibrary.Image;
using UtilsLibrary.Log;
using UtilsLibrary.Utils;

namespace GenerateDocumentSignature.GUI
{
    /// <summary>
    /// The main window: signs the chosen file with the settings of the current policy.
    /// </summary>
    public class GenerateSignatureForm : Form
    {
        /// <summary>
        /// Path of the file to sign; it stays null if the open dialog is cancelled, and Load then
        /// closes the form because File.Exists(null) returns false.
        /// </summary>
        private string m_filename;
        /// <summary>
        /// Created only in Load, after the file and licence checks pass, so every handler below
        /// relies on Load having run.
        /// </summary>
        private PolicySet policies;
        /// <summary>
        /// Holds the image picked by the user, whose data and extension are copied into the policy;
        /// its temporary image is deleted when the form closes.
        /// </summary>
        private ImageProcessor imageProc = new ImageProcessor();
        /// <summary>
        /// Bundle of controls handed to PopulateDialog; Load fills it before the first populate
        /// call.
        /// </summary>
        private PolicyGUIComponents comps = new PolicyGUIComponents();
        /// <summary>
        /// True while a policy is copied into the controls, so their change handlers don't write
        /// it back.
        /// </summary>
        private bool populating = false;

        private Panel topPanel;
        private Label titleLabel;
        private Label fileLabel;
        private Panel bottomPanel;
        private Button signButton;
        private Button closeButton;
        private ComboBox policiesComboBox;
        private Button newPolicyButton;
        private Button deletePolicyButton;
        private GroupBox signerGroupBox;
        private Label cnLabel;
        private Button chooseSignerButton;
        private GroupBox imageGroupBox;
        private PictureBox signaturePictureBox;
        private Button chooseImageButton;
        private GroupBox approvalGroupBox;
        private RadioButton iamAuthorRadioButton;
        private RadioButton iApproveRadioButton;
        private RadioButton iHaveReadRadioButton;
        private RadioButton otherApproveRadioButton;
        private TextBox otherApproveTextBox;
        private GroupBox saveGroupBox;
        private RadioButton sameAsOrigRadioButton;
        private RadioButton otherLocRadioButton;
        private TextBox otherLocTextBox;
        private Button otherLocBrowseButton;
        private CheckBox emailAfterCheckBox;
        private Button emailOptionsButton;

        public GenerateSignatureForm(string[] args)
        {
            InitializeComponent();

            // Only the first argument is used and any others are ignored; when one is given, the
            // file dialog is skipped.
            if (args.Length > 0)
            {
                m_filename = args[0];
                return;
            }

            // If the dialog is cancelled, m_filename stays null.
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Title = "Teltalin 'Any Sign': Choose file to sign";
            if (DialogResult.OK == openFile.ShowDialog())
                m_filename = openFile.FileName;
        }

        private Color PanelColour
        {
            get { return Properties.Settings.Default.PanelColour; }
        }

        private void GenerateSignatureForm_Load(object sender, EventArgs e)
        {
            topPanel.BackColor = PanelColour;
            bottomPanel.BackColor = PanelColour;

            // Because of the short-circuit, the licence check (called with true) runs only when
            // the file exists.
            if (!File.Exists(m_filename) || !CheckLicense.Check(true))
            {
                Close();
                return;
            }

            Text = "Teltalin AnySign - " + Path.GetFileName(m_filename);
            if (CheckLicense.IsEvaluation())
                Text += " (Evaluation)";
            fileLabel.Text = m_filename;

            policies = new PolicySetRegistry();

            // These must be set before populate, since PopulateDialog reaches the controls only
            // through comps.
            comps.PoliciesComboBox = policiesComboBox;
            comps.CnLabel = cnLabel;
            comps.SignaturePictureBox = signaturePictureBox;
            comps.IamAuthorRadioButton = iamAuthorRadioButton;
            comps.IApproveRadioButton = iApproveRadioButton;
            comps.IHaveReadRadioButton = iHaveReadRadioButton;
            comps.OtherApproveRadioButton = otherApproveRadioButton;
            comps.OtherApproveTextBox = otherApproveTextBox;
            comps.SameAsOrigRadioButton = sameAsOrigRadioButton;
            comps.OtherLocRadioButton = otherLocRadioButton;
            comps.OtherLocTextBox = otherLocTextBox;
            comps.OtherLocBrowseButton = otherLocBrowseButton;
            comps.EmailAfterCheckBox = emailAfterCheckBox;

            populate(null);
        }

        /// <summary>
        /// Shows the chosen policy, or the current one with the list of policies when none is given
        /// </summary>
        private void populate(Policy chosen)
        {
            // Setting Checked or Text on the controls fires their change events; the flag makes
            // those handlers return at once.
            populating = true;
            if (chosen == null)
                PopulateDialog.PopulateWithCurrentPolicy(policies, imageProc, comps);
            else
                PopulateDialog.PopulateWithChosenPolicy(chosen, imageProc, comps);
            populating = false;
        }

        private void policiesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Filling the list during populate changes the selection, which must not count as the
            // user switching policy.
            if (populating)
                return;

            Policy current = policies.CurrentPolicy;
            Policy chosen = policies.GetPolicyByName((string)policiesComboBox.SelectedItem);
            // Reselecting the current policy, or a name the set does not know, does nothing.
            if (chosen == null || chosen == current)
                return;

            // The outgoing policy is checked before the switch, so its unsaved edits are handled
            // while it is still current; the result is ignored here.
            policies.checkPolicyChanged(current, true);
            policies.CurrentPolicyId = chosen.ID;
            populate(chosen);
        }

        /// <summary>
        /// Writes every control back into the current policy
        /// </summary>
        private void policyControl_Changed(object sender, EventArgs e)
        {
            if (populating)
                return;

            // Every control is read back, whichever one fired, so a single handler serves all of
            // them. Switching radio buttons fires it twice, and both calls leave the same state.
            Policy p = policies.CurrentPolicy;
            // The text box supplies the message whenever none of the three fixed statements is
            // checked, including when no radio button is checked.
            if (iamAuthorRadioButton.Checked)
                p.ApprovalSettings.ApprovalMessage = ApprovalSettings.I_AM_AUTHOR;
            else if (iApproveRadioButton.Checked)
                p.ApprovalSettings.ApprovalMessage = ApprovalSettings.I_APPROVE;
            else if (iHaveReadRadioButton.Checked)
                p.ApprovalSettings.ApprovalMessage = ApprovalSettings.I_HAVE_READ;
            else
                p.ApprovalSettings.ApprovalMessage = otherApproveTextBox.Text;
            otherApproveTextBox.Enabled = otherApproveRadioButton.Checked;

            p.SaveSettings.SameLocAsOriginal = sameAsOrigRadioButton.Checked;
            // The folder is stored even when "same location" is chosen, so a typed folder is kept
            // for later.
            p.SaveSettings.SaveFolder = otherLocTextBox.Text;
            otherLocTextBox.Enabled = otherLocRadioButton.Checked;
            otherLocBrowseButton.Enabled = otherLocRadioButton.Checked;

            p.EmailSettings.EmailAfterSigning = emailAfterCheckBox.Checked;
            p.Changed = true;
        }

        private void otherLocBrowseButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            // The dialog opens at the typed folder. Setting the text box fires TextChanged, which
            // writes the chosen folder into the policy.
            dialog.SelectedPath = otherLocTextBox.Text;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                otherLocTextBox.Text = dialog.SelectedPath;
        }

        private void chooseSignerButton_Click(object sender, EventArgs e)
        {
            // The menu is rebuilt on each click, listing current-user certificates first and
            // smart-card ones after.
            ContextMenuStrip menu = new ContextMenuStrip();
            addSigners(menu, CertUtils.CURRENT_USER_STORE);
            addSigners(menu, CertUtils.SMART_CARD_USER_STORE);

            if (menu.Items.Count == 0)
            {
                ResultForm.ShowDialog(ResultForm.ERROR, "No Signer", "No signing certificates were found.\r\nPlease install a certificate with its private key.", true, false, PanelColour);
                return;
            }
            // Opens the menu just below the button.
            menu.Show(chooseSignerButton, new Point(0, chooseSignerButton.Height));
        }

        /// <summary>
        /// Lists the signing certificates of the store by their simple names
        /// </summary>
        private void addSigners(ContextMenuStrip menu, string storeName)
        {
            // A store that yields null is skipped, and the other store is still listed.
            Certificate[] certs = CertUtils.GetCertsFromStoreName(storeName);
            if (certs == null)
                return;

            foreach (Certificate cert in certs)
            {
                // This per-iteration local is what the click handler captures, so each menu item
                // keeps its own certificate.
                Certificate signer = cert;
                string name = cert.GetInfo(CAPICOM_CERT_INFO_TYPE.CAPICOM_CERT_INFO_SUBJECT_SIMPLE_NAME);
                // The handler writes into whichever policy is current when the item is clicked,
                // then refreshes the signer label.
                menu.Items.Add(name).Click += delegate
                {
                    IDSettings id = policies.CurrentPolicy.IDSettings;
                    id.Store = storeName;
                    id.Issuer = signer.IssuerName;
                    id.Subject = signer.SubjectName;
                    id.SerialNumber = signer.SerialNumber;
                    id.SimpleName = name;
                    policies.CurrentPolicy.Changed = true;
                    PopulateDialog.setIDInfoFromPolicy(policies.CurrentPolicy, cnLabel);
                };
            }
        }

        private void chooseImageButton_Click(object sender, EventArgs e)
        {
            // Null means the user cancelled, and the policy is left unchanged.
            string file = imageProc.chooseAnotherImage(this, PanelColour);
            if (file == null)
                return;

            Policy p = policies.CurrentPolicy;
            p.ImageSettings.Base64ImageData = imageProc.ImageData;
            p.ImageSettings.Extension = imageProc.ImageExtension;
            p.Changed = true;
            // The preview loads from the chosen file path, while the policy keeps the encoded data
            // from imageProc.
            signaturePictureBox.Load(file);
        }

        private void signaturePictureBox_Click(object sender, EventArgs e)
        {
            imageProc.displayCurrentImage();
        }

        private void emailOptionsButton_Click(object sender, EventArgs e)
        {
            EmailOptionsForm form = new EmailOptionsForm();
            form.PolicyData = policies.CurrentPolicy.EmailSettings;
            // The policy is marked changed only when the dialog returns OK.
            if (form.ShowDialog(this) == DialogResult.OK)
                policies.CurrentPolicy.Changed = true;
        }

        private void newPolicyButton_Click(object sender, EventArgs e)
        {
            // The new policy takes its name from the text typed into the policy combo box, so "
            // Draft " becomes "Draft".
            string name = policiesComboBox.Text.Trim();
            // Rejects an empty name or one that already exists.
            if (name.Length == 0 || policies.GetPolicyByName(name) != null)
            {
                ResultForm.ShowDialog(ResultForm.ERROR, "New Policy", "Type a name that no other policy has in the policy box, then click New.", true, false, PanelColour);
                return;
            }

            // Checks the outgoing policy before the new one becomes current.
            policies.checkPolicyChanged(policies.CurrentPolicy, true);
            Policy p = new Policy();
            p.Name = name;
            policies.AddPolicy(p);
            policies.CurrentPolicyId = p.ID;
            // Passing null also refreshes the policy list, so the new name appears in it.
            populate(null);
        }

        private void deletePolicyButton_Click(object sender, EventArgs e)
        {
            // At least one policy always remains.
            if (policies.Count <= 1)
            {
                ResultForm.ShowDialog(ResultForm.ERROR, "Delete Policy", "The last policy cannot be deleted.", true, false, PanelColour);
                return;
            }

            Policy p = policies.CurrentPolicy;
            if (!ResultForm.ShowDialog(ResultFormType.YesNo, "Delete Policy?", "Do you wish to delete the policy " + p.Name + "?", false, true, PanelColour))
                return;

            policies.DeletePolicy(p);
            // After the deletion, the ID of the policy the set now reports as current is stored as
            // the current ID, before the controls and list are refreshed.
            policies.CurrentPolicyId = policies.CurrentPolicy.ID;
            populate(null);
        }

        private void signButton_Click(object sender, EventArgs e)
        {
            Policy p = policies.CurrentPolicy;
            // Returns the first non-null error in the order ID, approval, save, email; if both ID
            // and save settings are incomplete, only the ID message is shown.
            string error = p.IDSettings.ConfigError ?? p.ApprovalSettings.ConfigError ?? p.SaveSettings.ConfigError ?? p.EmailSettings.ConfigError;
            if (error != null)
            {
                ResultForm.ShowDialog(ResultForm.ERROR, "Policy Incomplete", error, true, false, PanelColour);
                return;
            }

            // A false result stops signing before anything is written.
            if (!policies.checkPolicyChanged(p, true))
                return;

            try
            {
                // Any exception from signing, saving or sending is caught below, logged and shown.
                byte[] signature = new SignatureGenerator().Sign(m_filename, p);

                // GetFullPath is needed because GetDirectoryName("doc.pdf") returns an empty
                // string; with it, a bare name resolves to the working directory.
                string folder = p.SaveSettings.SameLocAsOriginal ? Path.GetDirectoryName(Path.GetFullPath(m_filename)) : p.SaveSettings.SaveFolder;
                // For example, C:\docs\report.pdf is saved as C:\docs\report.pdf.kas.
                string signedFile = Path.Combine(folder, Path.GetFileName(m_filename) + ".kas");
                // A null result means the save succeeded; on an error, the method returns before
                // any e-mail is sent.
                string saveError = FileUtils.SaveDataAsBinary(signature, signedFile);
                if (saveError != null)
                {
                    ResultForm.ShowDialog(ResultForm.ERROR, "Error Saving", saveError, true, false, PanelColour);
                    return;
                }

                // An e-mail error is shown, but the success message still follows, because the
                // file was saved.
                string emailError = EmailFile.Send(p.EmailSettings, signedFile);
                if (emailError != null)
                    ResultForm.ShowDialog(ResultForm.ERROR, "Email Error", emailError, true, false, PanelColour);

                ResultForm.ShowDialog(ResultForm.INFORMATION, "File Signed", "The signed file has been saved as:\r\n" + signedFile, true, false, PanelColour);
            }
            catch (Exception ex)
            {
                MSLogger.WriteError(MSLogger.SOURCE_ANYSIGN, "Error signing " + m_filename, ex);
                ResultForm.ShowDialog(ResultForm.ERROR, "Error Signing", "The file could not be signed.\r\n" + ex.Message, true, false, PanelColour);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void GenerateSignatureForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Also runs when Load closes the form early.
            imageProc.deleteTempImage();
        }

        /// <summary>
        /// Sets the text, position and size, adds the control to its parent and returns it with its
        /// own type, so the caller can store it in a field in one line.
        /// </summary>
        private T add<T>(Control parent, T control, string text, int x, int y, int width, int height) where T : Control
        {
            control.Text = text;
            control.Location = new Point(x, y);
            control.Size = new Size(width, height);
            parent.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// The change handlers are attached only after every control has its initial text.
        /// Otherwise policyControl_Changed would fire here, before policies exists.
        /// </summary>
        private void InitializeComponent()
        {
            this.topPanel = new Panel();
            this.bottomPanel = new Panel();
            this.signerGroupBox = new GroupBox();
            this.imageGroupBox = new GroupBox();
            this.approvalGroupBox = new GroupBox();
            this.saveGroupBox = new GroupBox();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.BorderStyle = BorderStyle.FixedSingle;
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Size = new Size(520, 58);
            this.titleLabel = add(topPanel, new Label(), "Sign a document", 12, 4, 400, 26);
            this.titleLabel.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = SystemColors.ControlDark;
            this.fileLabel = add(topPanel, new Label(), "", 14, 34, 490, 16);
            // 
            // policies
            // 
            add(this, new Label(), "Policy", 12, 73, 60, 16);
            this.policiesComboBox = add(this, new ComboBox(), "", 80, 70, 250, 21);
            this.policiesComboBox.SelectedIndexChanged += new EventHandler(this.policiesComboBox_SelectedIndexChanged);
            this.newPolicyButton = add(this, new Button(), "New", 338, 69, 80, 24);
            this.newPolicyButton.Click += new EventHandler(this.newPolicyButton_Click);
            this.deletePolicyButton = add(this, new Button(), "Delete", 426, 69, 80, 24);
            this.deletePolicyButton.Click += new EventHandler(this.deletePolicyButton_Click);
            // 
            // signerGroupBox
            // 
            add(this, signerGroupBox, "Signer", 12, 102, 245, 100);
            this.cnLabel = add(signerGroupBox, new Label(), "<No Signer Selected>", 10, 24, 225, 30);
            this.chooseSignerButton = add(signerGroupBox, new Button(), "Choose Signer...", 10, 64, 130, 24);
            this.chooseSignerButton.Click += new EventHandler(this.chooseSignerButton_Click);
            // 
            // imageGroupBox
            // 
            add(this, imageGroupBox, "Signature Image", 263, 102, 245, 100);
            this.signaturePictureBox = add(imageGroupBox, new PictureBox(), "", 10, 20, 120, 70);
            this.signaturePictureBox.BorderStyle = BorderStyle.FixedSingle;
            this.signaturePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.signaturePictureBox.Click += new EventHandler(this.signaturePictureBox_Click);
            this.chooseImageButton = add(imageGroupBox, new Button(), "Choose Image...", 136, 64, 100, 24);
            this.chooseImageButton.Click += new EventHandler(this.chooseImageButton_Click);
            // 
            // approvalGroupBox
            // 
            add(this, approvalGroupBox, "Approval", 12, 210, 496, 124);
            this.iamAuthorRadioButton = add(approvalGroupBox, new RadioButton(), ApprovalSettings.I_AM_AUTHOR, 10, 20, 300, 20);
            this.iApproveRadioButton = add(approvalGroupBox, new RadioButton(), ApprovalSettings.I_APPROVE, 10, 42, 300, 20);
            this.iHaveReadRadioButton = add(approvalGroupBox, new RadioButton(), ApprovalSettings.I_HAVE_READ, 10, 64, 300, 20);
            this.otherApproveRadioButton = add(approvalGroupBox, new RadioButton(), "Other", 10, 88, 70, 20);
            this.otherApproveTextBox = add(approvalGroupBox, new TextBox(), "", 84, 88, 400, 20);
            // 
            // saveGroupBox
            // 
            add(this, saveGroupBox, "Save Signed File", 12, 342, 496, 80);
            this.sameAsOrigRadioButton = add(saveGroupBox, new RadioButton(), "Same location as the original", 10, 20, 300, 20);
            this.otherLocRadioButton = add(saveGroupBox, new RadioButton(), "Other", 10, 46, 70, 20);
            this.otherLocTextBox = add(saveGroupBox, new TextBox(), "", 84, 46, 310, 20);
            this.otherLocBrowseButton = add(saveGroupBox, new Button(), "Browse...", 402, 44, 82, 24);
            this.otherLocBrowseButton.Click += new EventHandler(this.otherLocBrowseButton_Click);
            // 
            // email
            // 
            this.emailAfterCheckBox = add(this, new CheckBox(), "Email the signed file after signing", 16, 434, 260, 20);
            this.emailOptionsButton = add(this, new Button(), "Email Options...", 376, 431, 130, 24);
            this.emailOptionsButton.Click += new EventHandler(this.emailOptionsButton_Click);
            // 
            // change handlers
            // 
            foreach (RadioButton radio in new RadioButton[] { iamAuthorRadioButton, iApproveRadioButton, iHaveReadRadioButton, otherApproveRadioButton, sameAsOrigRadioButton, otherLocRadioButton })
                radio.CheckedChanged += new EventHandler(this.policyControl_Changed);
            this.otherApproveTextBox.TextChanged += new EventHandler(this.policyControl_Changed);
            this.otherLocTextBox.TextChanged += new EventHandler(this.policyControl_Changed);
            this.emailAfterCheckBox.CheckedChanged += new EventHandler(this.policyControl_Changed);
            // 
            // bottomPanel
            // 
            this.bottomPanel.BorderStyle = BorderStyle.FixedSingle;
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Size = new Size(520, 32);
            this.signButton = add(bottomPanel, new Button(), "Sign", 280, 3, 113, 24);
            this.signButton.Click += new EventHandler(this.signButton_Click);
            this.closeButton = add(bottomPanel, new Button(), "Close", 399, 3, 113, 24);
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            // 
            // GenerateSignatureForm
            // 
            this.AcceptButton = this.signButton;
            this.BackColor = Color.White;
            this.ClientSize = new Size(520, 500);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "GenerateSignatureForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Teltalin AnySign";
            this.FormClosing += new FormClosingEventHandler(this.GenerateSignatureForm_FormClosing);
            this.Load += new EventHandler(this.GenerateSignatureForm_Load);
            this.ResumeLayout(false);
        }
    }
}
