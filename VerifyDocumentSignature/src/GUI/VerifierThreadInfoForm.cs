using System;
using System.Drawing;
using System.Windows.Forms;

namespace VerifyDocumentSignature.GUI
{
    /// <summary>
    /// The wait dialog shown on its own thread while the signatures are verified
    /// </summary>
    public class VerifierThreadInfoForm : Form
    {
        private Label messageLabel;

        public VerifierThreadInfoForm()
        {
            this.messageLabel = new Label();
            this.messageLabel.Dock = DockStyle.Fill;
            this.messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(this.messageLabel);
            this.BackColor = Color.White;
            this.ClientSize = new Size(320, 80);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Teltalin AnySign Verifier";
            // The handle exists before ShowDialog, so an early Close can Invoke KillMe on this thread
            this.CreateHandle();
        }

        public string Message
        {
            get { return messageLabel.Text; }
            set { messageLabel.Text = value; }
        }

        public void KillMe(object sender, EventArgs e)
        {
            Close();
        }
    }
}
