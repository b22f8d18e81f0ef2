/*
 * Shows a fixed "Invalid Signature" heading with an error icon and the message the caller assigns
 * through ErrorMessage. PanelColour paints both the header and footer panels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VerifyDocumentSignature.GUI
{
    /// <summary>
    /// Tells that a file's signature did not verify
    /// </summary>
    public class InvalidSignatureForm : Form
    {
        private Panel topPanel;
        private Label titleLabel;
        private PictureBox errorPictureBox;
        private Label messageLabel;
        private Panel bottomPanel;
        private Button closeButton;

        public InvalidSignatureForm()
        {
            InitializeComponent();
        }

        public Color PanelColour
        {
            // Only the header's colour is read back; the setter keeps both panels the same colour.
            get { return topPanel.BackColor; }
            set
            {
                topPanel.BackColor = value;
                bottomPanel.BackColor = value;
            }
        }

        public string ErrorMessage
        {
            get { return messageLabel.Text; }
            set { messageLabel.Text = value; }
        }

        private void InitializeComponent()
        {
            this.topPanel = new Panel();
            this.titleLabel = new Label();
            this.errorPictureBox = new PictureBox();
            this.messageLabel = new Label();
            this.bottomPanel = new Panel();
            this.closeButton = new Button();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = SystemColors.ControlDark;
            this.titleLabel.Location = new Point(12, 9);
            this.titleLabel.Text = "Invalid Signature";
            // 
            // topPanel
            // 
            this.topPanel.BorderStyle = BorderStyle.FixedSingle;
            this.topPanel.Controls.Add(this.titleLabel);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Size = new Size(460, 46);
            // 
            // errorPictureBox
            // 
            this.errorPictureBox.Image = SystemIcons.Error.ToBitmap();
            this.errorPictureBox.Location = new Point(16, 62);
            this.errorPictureBox.Size = new Size(32, 32);
            // 
            // messageLabel
            // 
            this.messageLabel.Location = new Point(60, 62);
            this.messageLabel.Size = new Size(388, 130);
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = DialogResult.OK;
            this.closeButton.Location = new Point(339, 3);
            this.closeButton.Size = new Size(113, 24);
            this.closeButton.Text = "Close";
            // 
            // bottomPanel
            // 
            this.bottomPanel.BorderStyle = BorderStyle.FixedSingle;
            this.bottomPanel.Controls.Add(this.closeButton);
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Size = new Size(460, 32);
            // 
            // InvalidSignatureForm
            // 
            this.AcceptButton = this.closeButton;
            this.BackColor = Color.White;
            this.ClientSize = new Size(460, 240);
            this.Controls.Add(this.errorPictureBox);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Teltalin AnySign Verifier";
            this.ResumeLayout(false);
        }
    }
}
