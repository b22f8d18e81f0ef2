/*
 * Edits a MailServerSettings object that the caller assigns through ServerSettings before showing
 * the form. Load copies each field into the controls and OK copies them all back. Cancel closes
 * without writing, so the object keeps its earlier values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GenerateDocumentSignature.Policies.Settings;

namespace GenerateDocumentSignature.GUI.Options
{
    /// <summary>
    /// Edits the mail server settings. They are written back only on OK.
    /// </summary>
    public class MailServerForm : Form
    {
        /// <summary>
        /// Must be set before the form loads, because Load reads it without a null check.
        /// </summary>
        MailServerSettings settings;

        private Panel topPanel;
        private Label label10;
        private Panel bottomPanel;
        private Button okButton;
        private Button cancelButton;
        private TextBox serverTextBox;
        private TextBox portTextBox;
        private CheckBox useSSLCheckBox;
        private TextBox senderEmailTextBox;
        private CheckBox requiresAuthCheckBox;
        private TextBox usernameTextBox;
        private TextBox passwordTextBox;

        public MailServerForm()
        {
            InitializeComponent();
        }

        public MailServerSettings ServerSettings
        {
            get { return settings; }
            set { settings = value; }
        }

        private void MailServerForm_Load(object sender, EventArgs e)
        {
            topPanel.BackColor = Properties.Settings.Default.PanelColour;
            bottomPanel.BackColor = Properties.Settings.Default.PanelColour;

            serverTextBox.Text = settings.MailServer;
            portTextBox.Text = settings.MailServerPort;
            useSSLCheckBox.Checked = settings.UseSSL;
            senderEmailTextBox.Text = settings.SenderEmailAddress;
            requiresAuthCheckBox.Checked = settings.MailServerRequiresAuthentication;
            usernameTextBox.Text = settings.Username;
            passwordTextBox.Text = settings.Password;
            // Setting Checked to the value it already has raises no event, so the username and
            // password boxes get their enabled state from this explicit call.
            requiresAuthCheckBox_CheckedChanged(sender, e);
        }

        private void requiresAuthCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            usernameTextBox.Enabled = requiresAuthCheckBox.Checked;
            passwordTextBox.Enabled = requiresAuthCheckBox.Checked;
        }

        /// <summary>
        /// All fields are written back as typed, with the port kept as text. The form closes with
        /// the OK result set on the button.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            settings.MailServer = serverTextBox.Text;
            settings.MailServerPort = portTextBox.Text;
            settings.UseSSL = useSSLCheckBox.Checked;
            settings.SenderEmailAddress = senderEmailTextBox.Text;
            settings.MailServerRequiresAuthentication = requiresAuthCheckBox.Checked;
            settings.Username = usernameTextBox.Text;
            settings.Password = passwordTextBox.Text;

            this.Close();
        }

        /// <summary>
        /// The label sits 3 px below the row's y so its text lines up with the text box placed at
        /// that same y.
        /// </summary>
        private void addLabel(string text, int y)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(12, y + 3);
            label.Text = text;
            this.Controls.Add(label);
        }

        private TextBox addTextBox(int y)
        {
            TextBox textBox = new TextBox();
            textBox.Location = new Point(130, y);
            textBox.Size = new Size(230, 20);
            this.Controls.Add(textBox);
            return textBox;
        }

        private CheckBox addCheckBox(string text, int y)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.AutoSize = true;
            checkBox.Location = new Point(130, y);
            checkBox.Text = text;
            this.Controls.Add(checkBox);
            return checkBox;
        }

        /// <summary>
        /// The field rows are 26 px apart, starting at y = 60 below the top panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.topPanel = new Panel();
            this.label10 = new Label();
            this.bottomPanel = new Panel();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // fields
            // 
            addLabel("Mail server", 60);
            this.serverTextBox = addTextBox(60);
            addLabel("Port", 86);
            this.portTextBox = addTextBox(86);
            this.useSSLCheckBox = addCheckBox("Use SSL", 112);
            addLabel("Sender address", 138);
            this.senderEmailTextBox = addTextBox(138);
            this.requiresAuthCheckBox = addCheckBox("Server requires authentication", 164);
            this.requiresAuthCheckBox.CheckedChanged += new EventHandler(this.requiresAuthCheckBox_CheckedChanged);
            addLabel("Username", 190);
            this.usernameTextBox = addTextBox(190);
            addLabel("Password", 216);
            this.passwordTextBox = addTextBox(216);
            this.passwordTextBox.UseSystemPasswordChar = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = SystemColors.ControlDark;
            this.label10.Location = new Point(12, 9);
            this.label10.Text = "Set the mail server";
            // 
            // topPanel
            // 
            this.topPanel.BorderStyle = BorderStyle.FixedSingle;
            this.topPanel.Controls.Add(this.label10);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Size = new Size(380, 46);
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(140, 3);
            this.okButton.Size = new Size(113, 24);
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(259, 3);
            this.cancelButton.Size = new Size(113, 24);
            this.cancelButton.Text = "Cancel";
            // 
            // bottomPanel
            // 
            this.bottomPanel.BorderStyle = BorderStyle.FixedSingle;
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Size = new Size(380, 32);
            // 
            // MailServerForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.BackColor = Color.White;
            this.ClientSize = new Size(380, 290);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "MailServerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Teltalin AnySign";
            this.Load += new EventHandler(this.MailServerForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
