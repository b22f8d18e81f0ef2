/*
 * Shows an editor for email settings. On load it copies an EmailSettings object into text boxes, a
 * check box and two radio buttons, and the OK handler writes those values back onto the same
 * object. The caller assigns PolicyData between construction and showing the form. The client-only
 * radio disables the button that opens a nested MailServerForm. That dialog's result replaces the
 * server settings at once and refreshes the two summary labels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GenerateDocumentSignature.Policies.Settings;

namespace GenerateDocumentSignature.GUI.Options
{
    /// <summary>
    /// Edits an EmailSettings object in place. Callers read the changes back through PolicyData,
    /// because the form does not copy it.
    /// </summary>
    public class EmailOptionsForm : Form
    {
        /// <summary>
        /// Null until PolicyData is assigned; the OK handler and the mail server dialog write into
        /// this object.
        /// </summary>
        EmailSettings settings;

        private IContainer components = null;
        private Button okButton;
        private Button cancelButton;
        private Panel bottomPanel;
        private Panel panel4;
        private Label label10;
        private Panel topPanel;
        private Panel panel3;
        private Panel panel5;
        private Label label7;
        private Label label6;
        private Label label5;
        private TextBox defaultMsgTextBox;
        private Label label3;
        private GroupBox groupBox1;
        private TextBox toTextBox;
        private Label label1;
        private Label label2;
        private TextBox ccTextBox;
        private CheckBox includeDownloadLinkCheckBox;
        private Button changeMailServerSettingsButton;
        private Label serverNameLabel;
        private Label senderEmailLabel;
        private GroupBox groupBox2;
        private Panel panel6;
        private Label label12;
        private RadioButton dontSendRadioButton;
        private RadioButton sendViaServerRadioButton;
        private Label label4;
        private TextBox subjectTextBox;
        private Label label8;

        public EmailOptionsForm()
        {
            // Builds the controls only; settings are read later, in Load, so PolicyData can be
            // assigned after construction.
            InitializeComponent();
        }

        /// <summary>
        /// Must be set before the form loads. The Load handler dereferences it and its
        /// MailServerSettings without null checks.
        /// </summary>
        public EmailSettings PolicyData
        {
            get
            {
                return this.settings;
            }

            set
            {
                this.settings = value;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            settings.Recipients = toTextBox.Text;
            settings.CCRecipients = ccTextBox.Text;
            settings.IncludeDownloadLink = includeDownloadLinkCheckBox.Checked;
            settings.Message = defaultMsgTextBox.Text;
            settings.Subject = subjectTextBox.Text;
            // The send mode follows the server radio alone: server checked stores false,
            // client-only checked stores true.
            settings.DontSendJustOpenClient = !sendViaServerRadioButton.Checked;

            // With ShowDialog, the button's designer DialogResult of OK is also what the caller
            // receives.
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Control values are never copied back on this path, so text edits and a radio switch
            // are lost.
            this.Close();
        }

        /// <summary>
        /// True while Load copies settings into the controls, so the radio handlers don't toggle
        /// the button mid-setup.
        /// </summary>
        private bool settingUp = false;

        private void EmailOptionsForm_Load(object sender, EventArgs e)
        {
            // Both panel colours come from the application settings and override the designer
            // colours.
            topPanel.BackColor = Properties.Settings.Default.PanelColour;
            bottomPanel.BackColor = Properties.Settings.Default.PanelColour;

            settingUp = true;

            // Recipient strings are shown as stored; no splitting or validation of the
            // semicolon-separated list happens here or on OK.
            toTextBox.Text = settings.Recipients;
            ccTextBox.Text = settings.CCRecipients;
            includeDownloadLinkCheckBox.Checked = settings.IncludeDownloadLink;
            defaultMsgTextBox.Text = settings.Message;
            // Both radios are set explicitly. Setting one to false does not check the other, and
            // the designer default checks the server option.
            sendViaServerRadioButton.Checked = !settings.DontSendJustOpenClient;
            dontSendRadioButton.Checked = settings.DontSendJustOpenClient;
            subjectTextBox.Text = settings.Subject;
            // Set directly because the radio handlers are suppressed during setup.
            changeMailServerSettingsButton.Enabled = !settings.DontSendJustOpenClient;

            // Replaces the placeholder text from the designer with the configured values.
            serverNameLabel.Text = "Server: " + settings.MailServerSettings.MailServer;
            senderEmailLabel.Text = "Sender: " + settings.MailServerSettings.SenderEmailAddress;

            // Cleared only after every control is filled, so later clicks on the radios update the
            // server button.
            settingUp = false;
        }

        private void changeMailServerSettingsButton_Click(object sender, EventArgs e)
        {
            MailServerForm form = new MailServerForm();
            form.ServerSettings = settings.MailServerSettings;

            // Server settings and labels change only on OK. Cancelling the sub-dialog leaves them
            // as they were.
            if (DialogResult.OK == form.ShowDialog())
            {
                // Stored at once on the edited object, so cancelling this form afterwards does not
                // undo a server change.
                this.settings.MailServerSettings = form.ServerSettings;

                serverNameLabel.Text = "Server: " + settings.MailServerSettings.MailServer;
                senderEmailLabel.Text = "Sender: " + settings.MailServerSettings.SenderEmailAddress;
            }
        }

        /// <summary>
        /// Both radios raise CheckedChanged on every switch, one unchecking and one checking. Each
        /// handler reads sendViaServerRadioButton, so the result is the same whichever fires. The
        /// send mode itself is written only by OK, so Cancel discards a switch.
        /// </summary>
        private void sendViaServerRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!settingUp)
            {
                changeMailServerSettingsButton.Enabled = sendViaServerRadioButton.Checked;
            }
        }

        private void dontSendRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!settingUp)
            {
                changeMailServerSettingsButton.Enabled = sendViaServerRadioButton.Checked;
            }
        }

        /// <summary>
        /// Disposes the designer container only when called through Dispose rather than a
        /// finalizer, then lets Form release its controls.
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
        /// Lays out the form between SuspendLayout and ResumeLayout so positions are applied in one
        /// pass. OK and Cancel carry dialog results. The server radio starts checked while the
        /// server button starts disabled, so Load must set the button from the settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.bottomPanel = new Panel();
            this.panel4 = new Panel();
            this.label10 = new Label();
            this.topPanel = new Panel();
            this.panel3 = new Panel();
            this.panel5 = new Panel();
            this.label7 = new Label();
            this.label6 = new Label();
            this.label5 = new Label();
            this.defaultMsgTextBox = new TextBox();
            this.label3 = new Label();
            this.groupBox1 = new GroupBox();
            this.toTextBox = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.ccTextBox = new TextBox();
            this.includeDownloadLinkCheckBox = new CheckBox();
            this.changeMailServerSettingsButton = new Button();
            this.serverNameLabel = new Label();
            this.senderEmailLabel = new Label();
            this.groupBox2 = new GroupBox();
            this.dontSendRadioButton = new RadioButton();
            this.sendViaServerRadioButton = new RadioButton();
            this.panel6 = new Panel();
            this.label12 = new Label();
            this.label4 = new Label();
            this.subjectTextBox = new TextBox();
            this.label8 = new Label();
            this.bottomPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Dock = DockStyle.Right;
            this.okButton.Location = new Point(279, 3);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(113, 24);
            this.okButton.TabIndex = 9;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Dock = DockStyle.Right;
            this.cancelButton.Location = new Point(400, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(113, 24);
            this.cancelButton.TabIndex = 10;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = SystemColors.ControlLight;
            this.bottomPanel.BorderStyle = BorderStyle.FixedSingle;
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Controls.Add(this.panel4);
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Location = new Point(0, 467);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Padding = new Padding(3);
            this.bottomPanel.Size = new Size(518, 32);
            this.bottomPanel.TabIndex = 9;
            // 
            // panel4
            // 
            this.panel4.Dock = DockStyle.Right;
            this.panel4.Location = new Point(392, 3);
            this.panel4.MaximumSize = new Size(75, 81);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(8, 24);
            this.panel4.TabIndex = 1;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = SystemColors.ControlDark;
            this.label10.Location = new Point(12, 9);
            this.label10.Name = "label10";
            this.label10.Size = new Size(205, 24);
            this.label10.TabIndex = 1;
            this.label10.Text = "Set the email options";
            // 
            // topPanel
            // 
            this.topPanel.BackColor = SystemColors.Info;
            this.topPanel.BorderStyle = BorderStyle.FixedSingle;
            this.topPanel.Controls.Add(this.label10);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Location = new Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new Size(518, 46);
            this.topPanel.TabIndex = 8;
            // 
            // panel3
            // 
            this.panel3.BorderStyle = BorderStyle.FixedSingle;
            this.panel3.ForeColor = SystemColors.ButtonFace;
            this.panel3.Location = new Point(316, 193);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(1, 262);
            this.panel3.TabIndex = 34;
            // 
            // panel5
            // 
            this.panel5.BorderStyle = BorderStyle.FixedSingle;
            this.panel5.Location = new Point(12, 455);
            this.panel5.Name = "panel5";
            this.panel5.Size = new Size(490, 1);
            this.panel5.TabIndex = 33;
            // 
            // label7
            // 
            this.label7.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = SystemColors.ControlDarkDark;
            this.label7.Location = new Point(323, 320);
            this.label7.Margin = new Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new Size(184, 63);
            this.label7.TabIndex = 32;
            this.label7.Text = "Set a message to be included in the email.  If using local client to send mails this may be left blank and added in when client is opened.";
            // 
            // label6
            // 
            this.label6.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = SystemColors.ControlDarkDark;
            this.label6.Location = new Point(323, 414);
            this.label6.Margin = new Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new Size(184, 44);
            this.label6.TabIndex = 31;
            this.label6.Text = "If this is set a download link to the verification engine will be included in the email.";
            // 
            // label5
            // 
            this.label5.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = SystemColors.ControlDarkDark;
            this.label5.Location = new Point(323, 193);
            this.label5.Margin = new Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new Size(184, 55);
            this.label5.TabIndex = 30;
            this.label5.Text = "Set these with the most commonly used recipients (seperated with semi-colons).  Can be left blank.";
            // 
            // defaultMsgTextBox
            // 
            this.defaultMsgTextBox.AcceptsReturn = true;
            this.defaultMsgTextBox.AcceptsTab = true;
            this.defaultMsgTextBox.Location = new Point(11, 320);
            this.defaultMsgTextBox.Margin = new Padding(2);
            this.defaultMsgTextBox.Multiline = true;
            this.defaultMsgTextBox.Name = "defaultMsgTextBox";
            this.defaultMsgTextBox.ScrollBars = ScrollBars.Both;
            this.defaultMsgTextBox.Size = new Size(300, 88);
            this.defaultMsgTextBox.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(9, 304);
            this.label3.Margin = new Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(50, 13);
            this.label3.TabIndex = 28;
            this.label3.Text = "Message";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.toTextBox);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.ccTextBox);
            this.groupBox1.Location = new Point(11, 193);
            this.groupBox1.Margin = new Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(2);
            this.groupBox1.Size = new Size(299, 70);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Recipients";
            // 
            // toTextBox
            // 
            this.toTextBox.Location = new Point(50, 17);
            this.toTextBox.Margin = new Padding(2);
            this.toTextBox.Name = "toTextBox";
            this.toTextBox.Size = new Size(245, 20);
            this.toTextBox.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(11, 20);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(20, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "To";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(11, 42);
            this.label2.Margin = new Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(21, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "CC";
            // 
            // ccTextBox
            // 
            this.ccTextBox.Location = new Point(50, 40);
            this.ccTextBox.Margin = new Padding(2);
            this.ccTextBox.Name = "ccTextBox";
            this.ccTextBox.Size = new Size(245, 20);
            this.ccTextBox.TabIndex = 5;
            // 
            // includeDownloadLinkCheckBox
            // 
            this.includeDownloadLinkCheckBox.AutoSize = true;
            this.includeDownloadLinkCheckBox.Location = new Point(11, 415);
            this.includeDownloadLinkCheckBox.Margin = new Padding(2);
            this.includeDownloadLinkCheckBox.Name = "includeDownloadLinkCheckBox";
            this.includeDownloadLinkCheckBox.Size = new Size(232, 17);
            this.includeDownloadLinkCheckBox.TabIndex = 8;
            this.includeDownloadLinkCheckBox.Text = "Include Link to Download Validation Engine";
            this.includeDownloadLinkCheckBox.UseVisualStyleBackColor = true;
            // 
            // changeMailServerSettingsButton
            // 
            this.changeMailServerSettingsButton.Enabled = false;
            this.changeMailServerSettingsButton.Location = new Point(321, 75);
            this.changeMailServerSettingsButton.Name = "changeMailServerSettingsButton";
            this.changeMailServerSettingsButton.Size = new Size(181, 26);
            this.changeMailServerSettingsButton.TabIndex = 3;
            this.changeMailServerSettingsButton.Text = "Change Mail Server Settings...";
            this.changeMailServerSettingsButton.UseVisualStyleBackColor = true;
            this.changeMailServerSettingsButton.Click += new EventHandler(this.changeMailServerSettingsButton_Click);
            // 
            // serverNameLabel
            // 
            this.serverNameLabel.AutoSize = true;
            this.serverNameLabel.Enabled = false;
            this.serverNameLabel.Location = new Point(28, 40);
            this.serverNameLabel.Name = "serverNameLabel";
            this.serverNameLabel.Size = new Size(145, 13);
            this.serverNameLabel.TabIndex = 36;
            this.serverNameLabel.Text = "Exchange Server: mailhost.example";
            // 
            // senderEmailLabel
            // 
            this.senderEmailLabel.AutoSize = true;
            this.senderEmailLabel.Enabled = false;
            this.senderEmailLabel.Location = new Point(28, 57);
            this.senderEmailLabel.Name = "senderEmailLabel";
            this.senderEmailLabel.Size = new Size(216, 13);
            this.senderEmailLabel.TabIndex = 37;
            this.senderEmailLabel.Text = "Sender: sender@mailhost.example";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.dontSendRadioButton);
            this.groupBox2.Controls.Add(this.sendViaServerRadioButton);
            this.groupBox2.Controls.Add(this.senderEmailLabel);
            this.groupBox2.Controls.Add(this.serverNameLabel);
            this.groupBox2.Location = new Point(10, 61);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(299, 112);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Mail Server Settings";
            // 
            // dontSendRadioButton
            // 
            this.dontSendRadioButton.AutoSize = true;
            this.dontSendRadioButton.Location = new Point(5, 77);
            this.dontSendRadioButton.Name = "dontSendRadioButton";
            this.dontSendRadioButton.Size = new Size(285, 17);
            this.dontSendRadioButton.TabIndex = 2;
            this.dontSendRadioButton.Text = "Don't send - just open local mail client (attach manually)";
            this.dontSendRadioButton.UseVisualStyleBackColor = true;
            this.dontSendRadioButton.CheckedChanged += new EventHandler(this.dontSendRadioButton_CheckedChanged);
            // 
            // sendViaServerRadioButton
            // 
            this.sendViaServerRadioButton.AutoSize = true;
            this.sendViaServerRadioButton.Checked = true;
            this.sendViaServerRadioButton.Location = new Point(9, 19);
            this.sendViaServerRadioButton.Name = "sendViaServerRadioButton";
            this.sendViaServerRadioButton.Size = new Size(147, 17);
            this.sendViaServerRadioButton.TabIndex = 1;
            this.sendViaServerRadioButton.Text = "Send email via mail server";
            this.sendViaServerRadioButton.UseVisualStyleBackColor = true;
            this.sendViaServerRadioButton.CheckedChanged += new EventHandler(this.sendViaServerRadioButton_CheckedChanged);
            // 
            // panel6
            // 
            this.panel6.BorderStyle = BorderStyle.FixedSingle;
            this.panel6.Location = new Point(10, 179);
            this.panel6.Name = "panel6";
            this.panel6.Size = new Size(490, 1);
            this.panel6.TabIndex = 39;
            // 
            // label12
            // 
            this.label12.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label12.ForeColor = SystemColors.ControlDarkDark;
            this.label12.Location = new Point(323, 118);
            this.label12.Margin = new Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new Size(184, 55);
            this.label12.TabIndex = 40;
            this.label12.Text = "These settings define either your Microsoft Exchange settings or your SMTP email provider.";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(9, 278);
            this.label4.Margin = new Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(43, 13);
            this.label4.TabIndex = 42;
            this.label4.Text = "Subject";
            // 
            // subjectTextBox
            // 
            this.subjectTextBox.Location = new Point(61, 275);
            this.subjectTextBox.Margin = new Padding(2);
            this.subjectTextBox.Name = "subjectTextBox";
            this.subjectTextBox.Size = new Size(245, 20);
            this.subjectTextBox.TabIndex = 6;
            // 
            // label8
            // 
            this.label8.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label8.ForeColor = SystemColors.ControlDarkDark;
            this.label8.Location = new Point(319, 275);
            this.label8.Margin = new Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new Size(184, 36);
            this.label8.TabIndex = 43;
            this.label8.Text = "The email subject";
            // 
            // EmailOptionsForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(518, 499);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.subjectTextBox);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.changeMailServerSettingsButton);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.defaultMsgTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.includeDownloadLinkCheckBox);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "EmailOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Teltalin AnySign";
            this.Load += new EventHandler(this.EmailOptionsForm_Load);
            this.bottomPanel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
