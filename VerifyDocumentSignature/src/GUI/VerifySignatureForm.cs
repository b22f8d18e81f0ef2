/*
 * Shows the results of checking the signatures in one signed file and lists each signer as a row
 * in a growing panel. The file name comes from the first command-line argument or from an
 * open-file dialog. The Load handler then runs verifySignatures, which reads the file, verifies
 * it, adds one row per signer and writes the embedded unsigned content to the temp folder. Hover
 * handlers show each signer's signature image, and the closing handler deletes the extracted temp
 * file. On failure, a separate error form is shown and this form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using VerifyDocumentSignature.DataProcessing;

using UtilsLibrary.DataProcessing;
using UtilsLibrary.GUI;
using UtilsLibrary.Log;
using UtilsLibrary.Utils;
using UtilsLibrary.Image;

namespace VerifyDocumentSignature.GUI
{
    public class VerifySignatureForm : Form
    {
        private UtilsLibrary.GUI.Balloons.HoverBalloon m_settingsButtonHoverBalloon = new UtilsLibrary.GUI.Balloons.HoverBalloon();
        private UtilsLibrary.GUI.ImageHoverForm imageHoverDlg = new UtilsLibrary.GUI.ImageHoverForm();
        private UtilsLibrary.Image.ImageProcessor image = new UtilsLibrary.Image.ImageProcessor();

        /// <summary>
        /// Path of the signed file being checked; stays null if the user cancels the open dialog.
        /// </summary>
        private string m_filename;
        /// <summary>
        /// Original file name stored in the last signer's data; getOrigFilePath keeps only its
        /// file-name part.
        /// </summary>
        private string m_originalFileSigned;
        /// <summary>
        /// Set by MouseEnter and cleared by MouseLeave, so a hover only shows the signature image
        /// while the pointer is over a signer link.
        /// </summary>
        private bool mouseIn = false;

        private IContainer components = null;
        private Panel bottomPanel;
        private Button closeButton;
        private Panel panel4;
        private Button counterSignButton;
        private Panel panel3;
        private Panel detailsPanel;
        private Panel topPanel;
        private Label label1;
        private Panel panel5;
        private Label label;
        private LinkLabel filenameLinkLabel;
        private Button settingsButton;
        private Label label4;
        private Label label3;
        private Panel panel1;
        private Label label2;

        /// <summary>
        /// Only the first argument is used; any further arguments are ignored.
        /// </summary>
        public VerifySignatureForm(string[] args)
        {
            InitializeComponent();
            
            /* use, if existing, the passed in filename */
            if (args.Length > 0)
            {
                m_filename = args[0];
                return;
            }

            /* no filename was passed in, so the user has to select a file */
            chooseFileToVerify();
        }

        private void setHoverBalloons()
        {
            m_settingsButtonHoverBalloon.Title = "Settings";
            m_settingsButtonHoverBalloon.TitleIcon = UtilsLibrary.GUI.Balloons.TooltipIcon.Info;
            m_settingsButtonHoverBalloon.SetToolTip(settingsButton, "Click to update verification settings.");


        }
        
        /// <summary>
        /// Only sets m_filename when the user confirms; verification itself runs later from the
        /// Load handler.
        /// </summary>
        private void chooseFileToVerify()
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Title = "Teltalin 'Any Sign Verifier': Choose file to verify";
            openFile.Filter = "Teltalin 'Any Sign' Signed Files (*.kas)|*.kas";
            if (DialogResult.OK == openFile.ShowDialog())
            {
                m_filename = openFile.FileName;
            }
        }

        /// <summary>
        /// Runs from the Load handler, so rows are added before the form is shown. Every path
        /// closes the wait dialog before showing anything else. The success path fills the form,
        /// and the failure and exception paths show an error form and then close this one.
        /// </summary>
        private void verifySignatures()
        {
            // A missing or null file name ends the form without any message.
            if (!File.Exists(m_filename))
            {
                Close();
                return;
            }

            VerifierWaitInfoDialog waitInfoDialog = new VerifierWaitInfoDialog(this);

            try
            {
                
                string descriptionText = "Verifying signatures over file.";
                /* if we will be checking revocation, better clarify this to the user */
                if (VerifyDocumentSignature.Properties.Settings.Default.CheckRevocation)
                {
                    descriptionText = "Verifying signatures over file and checking certificate revocation.";
                }
                waitInfoDialog.ShowDialog("Verifying Signatures", descriptionText);
                
                byte[] signedFileData = FileUtils.ReadFileToByteArray(m_filename);

                SignatureVerifier verifier = new SignatureVerifier();
                if (verifier.Verify(signedFileData))
                {
                    MSLogger.WriteInfo("AnySign Verifier", m_filename + " verified");
                    /* now add each signer to the form */
                    int pos = 0;
                    SignerInformation si = null;
                    // getSignerInformation returns null past the last signer, which ends the loop;
                    // pos ends as the signer count.
                    while ((si = verifier.getSignerInformation(pos)) != null)
                    {
                        addSignerToForm(si);
                        pos++;
                    }
                    /* now we add the original unsigned file if it's there */
                    if (pos > 0)
                    {
                        setFileSigned(verifier.getSignerInformation(pos - 1).SignatureData);
                    }
                    waitInfoDialog.Close(); 
                }
                else
                {
                    waitInfoDialog.Close();
                    MSLogger.WriteInfo("AnySign Verifier", m_filename + " did not verify");
                    InvalidSignatureForm invSigForm = new InvalidSignatureForm();
                    invSigForm.PanelColour = VerifyDocumentSignature.Properties.Settings.Default.PanelColour;
                    // On a failed check, the message comes from the first verification result of
                    // the first signer.
                    invSigForm.ErrorMessage = "There was an error verifying the signature: " + Path.GetFileName(m_filename) + "\r\n\r\n" + verifier.getSignerInformation(0).VerificationResults[0].SignatureMsg;
                    invSigForm.ShowDialog();
                    Close();
                }
            }
            catch (Exception e)
            {
                waitInfoDialog.Close();
                MSLogger.WriteError("AnySign Verifier", m_filename + " did not verify", e);
                InvalidSignatureForm invSigForm = new InvalidSignatureForm();
                invSigForm.PanelColour = VerifyDocumentSignature.Properties.Settings.Default.PanelColour;
                invSigForm.ErrorMessage = "There was an error verifying the signature: " + Path.GetFileName(m_filename) + "The data could be corrupt or the file could have been altered.";
                invSigForm.ShowDialog();
                Close();
            }
        }

        /* this will return the full path of the unsigned file */
        private string getOrigFilePath()
        {
            // Path.GetTempPath ends with a separator, so plain concatenation forms a valid path.
            // When no file was extracted, GetFileName(null) yields null and the result is the temp
            // folder itself.
            return Path.GetTempPath() + Path.GetFileName(m_originalFileSigned);
        }

        /*
         * this sets the file as being signed. This sets a link to the file
         * and clicking it will open the file.
         */
        private void setFileSigned(SigContentDataObject signatureData)
        {
            // The link shows only the file name, while the same name also decides where the
            // content lands in the temp folder. An existing file with that name there is
            // overwritten.
            m_originalFileSigned = signatureData.OriginalFilename;
            filenameLinkLabel.Text = Path.GetFileName(m_originalFileSigned);
            string base64ContentString = signatureData.Content;
            byte[] contentAsByteArray = FileUtils.GetBase64StringAsByteArray(base64ContentString);
            FileUtils.SaveDataAsBinary(contentAsByteArray, getOrigFilePath());

        }

        /// <summary>
        /// Each call makes the panel and the form 35 pixels taller and places the new row in that
        /// added strip. With the designer height of 199, the first signer makes the panel 234 tall,
        /// so its row sits at y 199, just under the column headings at 171 and the rule at 188. A
        /// second signer's row goes to y 234, and so on.
        /// </summary>
        private void addSignerToForm(SignerInformation signer)
        {
            int ctrlHeight = 35;
            int ctrlSpacing = 35;

            /* expand the window to make space for the control */
            detailsPanel.Size = new Size(detailsPanel.Size.Width, detailsPanel.Size.Height + ctrlSpacing);
            Size = new Size(Size.Width, Size.Height + ctrlSpacing);

            // Read after both resizes so that it reflects the panel's height after layout.
            int bottom = detailsPanel.Size.Height;

            LinkLabel signerNameLabel = new LinkLabel();
            signerNameLabel.AutoSize = false;
            signerNameLabel.Font = new Font("Arial", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

            signerNameLabel.Size = new Size(125, 16);

            signerNameLabel.Text = signer.SignerCertificate.GetInfo(CAPICOM.CAPICOM_CERT_INFO_TYPE.CAPICOM_CERT_INFO_SUBJECT_SIMPLE_NAME);
            signerNameLabel.Location = new Point(51, bottom - ctrlHeight);
            signerNameLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(signerNameLabel_LinkClicked);

            Label timeLabel = new Label();
            timeLabel.Text = signer.SignatureData.SigningTime.ToShortDateString() + " " + signer.SignatureData.SigningTime.ToShortTimeString();
            timeLabel.Font = new Font("Arial", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            timeLabel.Location = new Point(420, bottom - ctrlHeight);
            signerNameLabel.MouseLeave += new EventHandler(signerNameLabel_MouseLeave);
            signerNameLabel.MouseMove += new MouseEventHandler(signerNameLabel_MouseMove);
            signerNameLabel.MouseHover += new EventHandler(signerNameLabel_MouseHover);
            signerNameLabel.MouseEnter += new EventHandler(signerNameLabel_MouseEnter);
            // The signer is kept in Tag so the click and hover handlers can recover it from the
            // sender.
            signerNameLabel.Tag = signer;

            Label approvalLabel = new Label();
            approvalLabel.AutoSize = false;
            approvalLabel.Text = signer.SignatureData.AppprovalString;
            approvalLabel.Font = new Font("Arial", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            approvalLabel.Location = new Point(184, bottom - ctrlHeight);
            approvalLabel.Size = new Size(230, 16);

            // Starts as the success image and switches to the error image on the first failed
            // verification result; a signer with no results keeps the success image.
            Panel greenTick = new Panel();
            greenTick.BackgroundImage = VerifyDocumentSignature.Properties.Resources.greenshd; 

            foreach (VerifyResult result in signer.VerificationResults)
            {
                if (!result.OK)
                {
                    greenTick.BackgroundImage = VerifyDocumentSignature.Properties.Resources.ErrorCircle;
                    break;
                }
            }

            greenTick.Size = new Size(24, 26);
            greenTick.BackgroundImageLayout = ImageLayout.Stretch;
            // Shifted 5 pixels above the text row so the taller icon lines up with the labels.
            greenTick.Location = new Point(21, bottom - ctrlHeight - 5);

            detailsPanel.Controls.Add(signerNameLabel);
            detailsPanel.Controls.Add(timeLabel);
            detailsPanel.Controls.Add(approvalLabel);
            detailsPanel.Controls.Add(greenTick);
        }


        public VerifySignatureForm()
        {
            InitializeComponent();
        }

        /* there are some parameters that we need to set after the constructor works */
        private void VerifySignatureForm_Load(object sender, EventArgs e)
        {
            // Logging is switched on or off before any other step can write to the log.
            MSLogger.ENABLE_LOGGING = VerifyDocumentSignature.Properties.Settings.Default.EnableLogging;
            setHoverBalloons();

            /* Firstly we centre this form */
            int originY, originHeight, newY;
            originY = Location.Y;
            originHeight = Size.Height;
            topPanel.BackColor = VerifyDocumentSignature.Properties.Settings.Default.PanelColour;
            bottomPanel.BackColor = VerifyDocumentSignature.Properties.Settings.Default.PanelColour;

            this.Text = "Teltalin AnySign Verifier - " + Path.GetFileName(m_filename);

            // May close the form on failure; the repositioning below still runs afterwards.
            verifySignatures();

            newY = originY - ((Size.Height - originHeight) / 2);

            if (newY < 0)
            {
                newY = 0;
            }

            Location = new Point(Location.X, newY);

        }
     
        private void label2_Click(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Opens a modal detail view for the clicked signer, passing the original file name, and
        /// disposes it after it is closed.
        /// </summary>
        private void signerNameLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                LinkLabel linkLabel = (LinkLabel)sender;
                SignerInformation si = (SignerInformation)linkLabel.Tag;
                IndividualSignatureForm isf = new IndividualSignatureForm();
                isf.SignerInfo = si;
                isf.OriginalFile = m_originalFileSigned;
                isf.ShowDialog();
                isf.Dispose();
            }
            catch (Exception ex)
            {
                
           
                MSLogger.WriteError("AnySign Verifier", "There was an error while trying to display the individual signature form", ex);
                ResultForm.ShowDialog(ResultForm.ERROR, "Individual Signature Display Error", "There was an error while attempting to display the individual signature details.", true, false, VerifyDocumentSignature.Properties.Settings.Default.PanelColour);
            }
        }

        /// <summary>
        /// Process.Start opens the extracted temp file with its associated program. A
        /// Win32Exception, such as a missing file association, falls back to the Open With dialog,
        /// and any error from that is ignored.
        /// </summary>
        private void filenameLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(this.getOrigFilePath());
            }
            catch (System.ComponentModel.Win32Exception)
            {
                try
                {
                    OpenWithDialog.OpenAs(getOrigFilePath());
                }
                catch (Exception)
                {
                    return;
                }
            }
           
        }

        /// <summary>
        /// Starts a separate signing executable from the application's startup folder, passing the
        /// signed file for counter-signing, and then closes this form.
        /// </summary>
        private void counterSignButton_Click(object sender, EventArgs e)
        {
            try
            {
                String appPath = Path.Combine(Application.StartupPath, "AnySign.exe");
                // Quoted so that a path containing spaces reaches the other program as one
                // argument.
                String filename = "\"" + m_filename + "\"";
                System.Diagnostics.Process.Start(appPath, filename);
                this.Close();
            }
            catch (Exception)
            {
                ResultForm.ShowDialog(ResultForm.ERROR, "AnySign not installed", "Teltalin AnySign is required in order to sign documents but is not installed on this system.\r\nPlease goto http://www.teltalin.example for purchase details", true, false, VerifyDocumentSignature.Properties.Settings.Default.PanelColour);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Removes the extracted temp copy so it does not outlive the form. With no extracted file,
        /// the path is the temp folder, which File.Exists reports as false for a directory, so
        /// nothing is deleted.
        /// </summary>
        private void VerifySignatureForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                /* delete extracted attached file if it exists */
                if (File.Exists(getOrigFilePath()))
                {
                    File.Delete(getOrigFilePath());
                }
            }
            catch (Exception err)
            {
                MSLogger.WriteError("AnySign Verifier", "Error removing temporary files", err);
            }
        }

        private void VerifySignatureForm_Activated(object sender, EventArgs e)
        {
        }

        private void VerifySignatureForm_Paint(object sender, PaintEventArgs e)
        {
            // Re-activates the form on every repaint of the form.
            Activate();   
        }

        /// <summary>
        /// Decodes the signer's base64 image and shows it next to the pointer. The hover dialog is
        /// reused across hovers, so each new bitmap replaces the last.
        /// </summary>
        private void signerNameLabel_MouseHover(object sender, EventArgs e)
        {
            if (mouseIn)
            {
                imageHoverDlg.MouseLocation = System.Windows.Forms.Control.MousePosition;
                LinkLabel linkLabel = (LinkLabel)sender;
                SignerInformation si = (SignerInformation)linkLabel.Tag;
                byte[] imagebuffer = System.Convert.FromBase64String(si.SignatureData.ImageData);

                Bitmap bitmap = new Bitmap(new MemoryStream(imagebuffer));
                // The bitmap of the previous hover is released once this one replaces it
                Image previous = imageHoverDlg.DisplayImage;
                imageHoverDlg.DisplayImage = bitmap;
                if (previous != null)
                    previous.Dispose();

                imageHoverDlg.Show();
            }
        }

        private void signerNameLabel_MouseLeave(object sender, EventArgs e)
        {
            imageHoverDlg.Hide();
            mouseIn = false;
        }

        private void signerNameLabel_MouseEnter(object sender, EventArgs e)
        {
            mouseIn = true;
        }

        /// <summary>
        /// Keeps the hover dialog's position tracking the pointer between hover events.
        /// </summary>
        private void signerNameLabel_MouseMove(object sender, MouseEventArgs e)
        {
            imageHoverDlg.MouseLocation = System.Windows.Forms.Control.MousePosition;
        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// The panel colour is re-applied only when the settings dialog returns OK; other changed
        /// settings take effect on the next verification.
        /// </summary>
        private void settingsButton_Click(object sender, EventArgs e)
        {
            SettingsForm settingsForm = new SettingsForm();
            if (settingsForm.ShowDialog() == DialogResult.OK)
            {
                topPanel.BackColor = VerifyDocumentSignature.Properties.Settings.Default.PanelColour;
                bottomPanel.BackColor = VerifyDocumentSignature.Properties.Settings.Default.PanelColour;
            }
        }

        private void VerifySignatureForm_Shown(object sender, EventArgs e)
        {
            /* this was necessary to have the form in focus */
            Activate();
            this.BringToFront();
        }

        /// <summary>
        /// Disposes the designer's component container; the hover balloon and hover dialog fields
        /// are not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed part of the form: a logo strip, a title bar with the settings button,
        /// the file link area and the column headings, inside a panel that fills the form above a
        /// bottom button bar. Signer rows are added later, below the headings.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VerifySignatureForm));
            this.bottomPanel = new Panel();
            this.counterSignButton = new Button();
            this.panel4 = new Panel();
            this.closeButton = new Button();
            this.detailsPanel = new Panel();
            this.label4 = new Label();
            this.label3 = new Label();
            this.panel1 = new Panel();
            this.label2 = new Label();
            this.panel5 = new Panel();
            this.label = new Label();
            this.filenameLinkLabel = new LinkLabel();
            this.topPanel = new Panel();
            this.settingsButton = new Button();
            this.label1 = new Label();
            this.panel3 = new Panel();
            this.bottomPanel.SuspendLayout();
            this.detailsPanel.SuspendLayout();
            this.panel5.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = SystemColors.ControlLight;
            this.bottomPanel.Controls.Add(this.counterSignButton);
            this.bottomPanel.Controls.Add(this.panel4);
            this.bottomPanel.Controls.Add(this.closeButton);
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Location = new Point(0, 199);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Padding = new Padding(3);
            this.bottomPanel.Size = new Size(548, 32);
            this.bottomPanel.TabIndex = 3;
            // 
            // counterSignButton
            // 
            this.counterSignButton.Dock = DockStyle.Right;
            this.counterSignButton.Location = new Point(311, 3);
            this.counterSignButton.Name = "counterSignButton";
            this.counterSignButton.Size = new Size(113, 26);
            this.counterSignButton.TabIndex = 4;
            this.counterSignButton.Text = "Counter Sign";
            this.counterSignButton.UseVisualStyleBackColor = true;
            this.counterSignButton.Click += new EventHandler(this.counterSignButton_Click);
            // 
            // panel4
            // 
            this.panel4.Dock = DockStyle.Right;
            this.panel4.Location = new Point(424, 3);
            this.panel4.MaximumSize = new Size(75, 81);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(8, 26);
            this.panel4.TabIndex = 1;
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.closeButton.Dock = DockStyle.Right;
            this.closeButton.Location = new Point(432, 3);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(113, 26);
            this.closeButton.TabIndex = 0;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            // 
            // detailsPanel
            // 
            this.detailsPanel.BackColor = Color.White;
            this.detailsPanel.BorderStyle = BorderStyle.FixedSingle;
            this.detailsPanel.Controls.Add(this.label4);
            this.detailsPanel.Controls.Add(this.label3);
            this.detailsPanel.Controls.Add(this.panel1);
            this.detailsPanel.Controls.Add(this.label2);
            this.detailsPanel.Controls.Add(this.panel5);
            this.detailsPanel.Controls.Add(this.topPanel);
            this.detailsPanel.Controls.Add(this.panel3);
            this.detailsPanel.Dock = DockStyle.Fill;
            this.detailsPanel.Location = new Point(0, 0);
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new Size(548, 199);
            this.detailsPanel.TabIndex = 21;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Arial", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = SystemColors.AppWorkspace;
            this.label4.Location = new Point(420, 171);
            this.label4.Name = "label4";
            this.label4.Size = new Size(79, 14);
            this.label4.TabIndex = 27;
            this.label4.Text = "Signing Time";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Arial", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = SystemColors.AppWorkspace;
            this.label3.Location = new Point(184, 171);
            this.label3.Name = "label3";
            this.label3.Size = new Size(110, 14);
            this.label3.TabIndex = 26;
            this.label3.Text = "Approval Message";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.ForeColor = SystemColors.AppWorkspace;
            this.panel1.Location = new Point(51, 188);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(455, 1);
            this.panel1.TabIndex = 25;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Arial", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = SystemColors.AppWorkspace;
            this.label2.Location = new Point(51, 171);
            this.label2.Name = "label2";
            this.label2.Size = new Size(43, 14);
            this.label2.TabIndex = 24;
            this.label2.Text = "Signer";
            // 
            // panel5
            // 
            this.panel5.BackColor = Color.White;
            this.panel5.Controls.Add(this.label);
            this.panel5.Controls.Add(this.filenameLinkLabel);
            this.panel5.Dock = DockStyle.Top;
            this.panel5.Location = new Point(0, 87);
            this.panel5.Name = "panel5";
            this.panel5.Size = new Size(546, 75);
            this.panel5.TabIndex = 23;
            // 
            // label
            // 
            this.label.AutoSize = true;
            this.label.Font = new Font("Verdana", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label.Location = new Point(21, 28);
            this.label.Name = "label";
            this.label.Size = new Size(325, 13);
            this.label.TabIndex = 5;
            this.label.Text = "The following people have signed this document:";
            // 
            // filenameLinkLabel
            // 
            this.filenameLinkLabel.AutoSize = true;
            this.filenameLinkLabel.Location = new Point(21, 50);
            this.filenameLinkLabel.Name = "filenameLinkLabel";
            this.filenameLinkLabel.Size = new Size(226, 13);
            this.filenameLinkLabel.TabIndex = 12;
            this.filenameLinkLabel.TabStop = true;
            this.filenameLinkLabel.Text = "DDES0593 SafeSign System Design V1.0.doc";
            this.filenameLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.filenameLinkLabel_LinkClicked);
            // 
            // topPanel
            // 
            this.topPanel.BackColor = Color.Linen;
            this.topPanel.BorderStyle = BorderStyle.FixedSingle;
            this.topPanel.Controls.Add(this.settingsButton);
            this.topPanel.Controls.Add(this.label1);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Location = new Point(0, 55);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new Size(546, 32);
            this.topPanel.TabIndex = 22;
            // 
            // settingsButton
            // 
            this.settingsButton.BackgroundImage = VerifyDocumentSignature.Properties.Resources.Copy__2__of_Screw;
            this.settingsButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.settingsButton.Location = new Point(515, 1);
            this.settingsButton.Name = "settingsButton";
            this.settingsButton.Size = new Size(28, 28);
            this.settingsButton.TabIndex = 2;
            this.settingsButton.UseVisualStyleBackColor = true;
            this.settingsButton.Click += new EventHandler(this.settingsButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = SystemColors.ControlDark;
            this.label1.Location = new Point(4, 3);
            this.label1.Name = "label1";
            this.label1.Size = new Size(263, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "File Verification Results";
            // 
            // panel3
            // 
            this.panel3.BackColor = Color.White;
            this.panel3.BackgroundImage = VerifyDocumentSignature.Properties.Resources.teltalin_anysign_verifier;
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Location = new Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(546, 55);
            this.panel3.TabIndex = 13;
            this.panel3.Paint += new PaintEventHandler(this.panel3_Paint);
            // 
            // VerifySignatureForm
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ActiveCaptionText;
            this.ClientSize = new Size(548, 231);
            this.Controls.Add(this.detailsPanel);
            this.Controls.Add(this.bottomPanel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "VerifySignatureForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Teltalin AnySign Verifier - ";
            this.Load += new EventHandler(this.VerifySignatureForm_Load);
            this.Paint += new PaintEventHandler(this.VerifySignatureForm_Paint);
            this.Shown += new EventHandler(this.VerifySignatureForm_Shown);
            this.Activated += new EventHandler(this.VerifySignatureForm_Activated);
            this.FormClosing += new FormClosingEventHandler(this.VerifySignatureForm_FormClosing);
            this.bottomPanel.ResumeLayout(false);
            this.detailsPanel.ResumeLayout(false);
            this.detailsPanel.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
