/*
 * Displays one signer's details. The caller sets SignerInfo and OriginalFile before showing the
 * form, and the Load handler then fills the header with the certificate subject's simple name,
 * decodes the base64 signature image and builds a text report. The report lists the file name, the
 * approval and the signing time, then one block per VerifyResult with the certificate fields, a
 * verified line when all checks passed, and each failing check's message.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CAPICOM;
using VerifyDocumentSignature.DataProcessing;

namespace VerifyDocumentSignature.GUI
{
    /// <summary>
    /// Shows one signer: the signature, the signer's certificate and the results of verifying it
    /// </summary>
    public class IndividualSignatureForm : Form
    {
        private SignerInformation signerInfo;
        private string originalFile;

        private Panel topPanel;
        private Label nameLabel;
        private PictureBox signaturePictureBox;
        private TextBox detailsTextBox;
        private Panel bottomPanel;
        private Button closeButton;

        public IndividualSignatureForm()
        {
            InitializeComponent();
        }

        public SignerInformation SignerInfo
        {
            get { return signerInfo; }
            set { signerInfo = value; }
        }

        public string OriginalFile
        {
            get { return originalFile; }
            set { originalFile = value; }
        }

        /// <summary>
        /// This runs once at load, so SignerInfo must already be set or the first access throws
        /// NullReferenceException.
        /// </summary>
        private void IndividualSignatureForm_Load(object sender, EventArgs e)
        {
            topPanel.BackColor = Properties.Settings.Default.PanelColour;
            bottomPanel.BackColor = Properties.Settings.Default.PanelColour;

            nameLabel.Text = signerInfo.SignerCertificate.GetInfo(CAPICOM_CERT_INFO_TYPE.CAPICOM_CERT_INFO_SUBJECT_SIMPLE_NAME);
            // The MemoryStream is left open because a GDI+ Bitmap needs its source stream for the
            // Bitmap's whole lifetime.
            signaturePictureBox.Image = new Bitmap(new MemoryStream(Convert.FromBase64String(signerInfo.SignatureData.ImageData)));

            StringBuilder details = new StringBuilder();
            // Only the last path segment is kept, so "C:\docs\a.pdf" gives "a.pdf".
            details.AppendLine("Signed file: " + Path.GetFileName(originalFile));
            details.AppendLine("Approval: " + signerInfo.SignatureData.AppprovalString);
            details.AppendLine("Signing time: " + signerInfo.SignatureData.SigningTime);
            foreach (VerifyResult result in signerInfo.VerificationResults)
            {
                details.AppendLine();
                // A result may have no certificate; its block then holds only the verified line or
                // the messages.
                if (result.Certificate != null)
                {
                    details.AppendLine("Certificate: " + result.Certificate.Subject);
                    details.AppendLine("Issuer: " + result.Certificate.Issuer);
                    details.AppendLine("Serial number: " + result.Certificate.SerialNumber);
                    details.AppendLine("Valid from " + result.Certificate.NotBefore + " to " + result.Certificate.NotAfter);
                }
                // OK is true only when all three messages are null, so the verified line and a
                // message never appear together.
                if (result.OK)
                    details.AppendLine("Verified: the signature and the certificate path are valid.");
                foreach (string message in new string[] { result.PathMsg, result.RevocationMsg, result.SignatureMsg })
                {
                    if (message != null)
                        details.AppendLine(message);
                }
            }
            // Every CRLF becomes LF and then every LF becomes CRLF, so bare LFs in messages also
            // break lines in the TextBox without existing CRLFs being doubled.
            detailsTextBox.Text = details.ToString().Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        private void InitializeComponent()
        {
            this.topPanel = new Panel();
            this.nameLabel = new Label();
            this.signaturePictureBox = new PictureBox();
            this.detailsTextBox = new TextBox();
            this.bottomPanel = new Panel();
            this.closeButton = new Button();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.nameLabel.ForeColor = SystemColors.ControlDark;
            this.nameLabel.Location = new Point(12, 9);
            // 
            // topPanel
            // 
            this.topPanel.BorderStyle = BorderStyle.FixedSingle;
            this.topPanel.Controls.Add(this.nameLabel);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Size = new Size(520, 46);
            // 
            // signaturePictureBox
            // 
            this.signaturePictureBox.BorderStyle = BorderStyle.FixedSingle;
            this.signaturePictureBox.Location = new Point(12, 56);
            this.signaturePictureBox.Size = new Size(160, 80);
            this.signaturePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // detailsTextBox
            // 
            this.detailsTextBox.Location = new Point(12, 146);
            this.detailsTextBox.Multiline = true;
            this.detailsTextBox.ReadOnly = true;
            this.detailsTextBox.ScrollBars = ScrollBars.Vertical;
            this.detailsTextBox.Size = new Size(496, 220);
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = DialogResult.OK;
            this.closeButton.Location = new Point(399, 3);
            this.closeButton.Size = new Size(113, 24);
            this.closeButton.Text = "Close";
            // 
            // bottomPanel
            // 
            this.bottomPanel.BorderStyle = BorderStyle.FixedSingle;
            this.bottomPanel.Controls.Add(this.closeButton);
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Size = new Size(520, 32);
            // 
            // IndividualSignatureForm
            // 
            this.AcceptButton = this.closeButton;
            this.BackColor = Color.White;
            this.ClientSize = new Size(520, 410);
            this.Controls.Add(this.signaturePictureBox);
            this.Controls.Add(this.detailsTextBox);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Teltalin AnySign Verifier - Signature Details";
            this.Load += new EventHandler(this.IndividualSignatureForm_Load);
            this.ResumeLayout(false);
        }
    }
}
