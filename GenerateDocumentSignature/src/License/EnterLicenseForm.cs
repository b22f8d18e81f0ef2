/*
 * Asks the user for a licence file path, either typed in or picked through a file browser limited
 * by default to .lic files. The caller reads LicenseFile after the dialog returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GenerateDocumentSignature.License
{
    /// <summary>
    /// Asks for the licence file to install
    /// </summary>
    public class EnterLicenseForm : Form
    {
        private Panel topPanel;
        private Label label10;
        private Panel bottomPanel;
        private Button okButton;
        private Button cancelButton;
        private Label fileLabel;
        private TextBox licenseFileTextBox;
        private Button browseButton;

        public EnterLicenseForm()
        {
            InitializeComponent();
            topPanel.BackColor = Properties.Settings.Default.PanelColour;
            bottomPanel.BackColor = Properties.Settings.Default.PanelColour;
        }

        public string LicenseFile
        {
            // Returns the raw text of the box, which may be empty or point to a file that does not
            // exist.
            get { return licenseFileTextBox.Text; }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "Choose License File";
            dialog.Filter = "License Files (*.lic)|*.lic|All Files (*.*)|*.*";
            if (dialog.ShowDialog(this) == DialogResult.OK)
                licenseFileTextBox.Text = dialog.FileName;
        }

        private void InitializeComponent()
        {
            this.topPanel = new Panel();
            this.label10 = new Label();
            this.bottomPanel = new Panel();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.fileLabel = new Label();
            this.licenseFileTextBox = new TextBox();
            this.browseButton = new Button();
            this.SuspendLayout();
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = SystemColors.ControlDark;
            this.label10.Location = new Point(12, 9);
            this.label10.Text = "Enter your license";
            // 
            // topPanel
            // 
            this.topPanel.BorderStyle = BorderStyle.FixedSingle;
            this.topPanel.Controls.Add(this.label10);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Size = new Size(420, 46);
            // 
            // fileLabel
            // 
            this.fileLabel.AutoSize = true;
            this.fileLabel.Location = new Point(12, 64);
            this.fileLabel.Text = "License file";
            // 
            // licenseFileTextBox
            // 
            this.licenseFileTextBox.Location = new Point(90, 61);
            this.licenseFileTextBox.Size = new Size(230, 20);
            // 
            // browseButton
            // 
            this.browseButton.Location = new Point(326, 59);
            this.browseButton.Size = new Size(82, 24);
            this.browseButton.Text = "Browse...";
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(180, 3);
            this.okButton.Size = new Size(113, 24);
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(299, 3);
            this.cancelButton.Size = new Size(113, 24);
            this.cancelButton.Text = "Cancel";
            // 
            // bottomPanel
            // 
            this.bottomPanel.BorderStyle = BorderStyle.FixedSingle;
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Size = new Size(420, 32);
            // 
            // EnterLicenseForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.BackColor = Color.White;
            this.ClientSize = new Size(420, 130);
            this.Controls.Add(this.fileLabel);
            this.Controls.Add(this.licenseFileTextBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "EnterLicenseForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Teltalin AnySign License";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
