/*
 * Loads the revocation check, the revocation timeout, the logging switch and the panel colour from
 * the settings into its controls. The colour button lets the user pick a panel colour, previewed
 * on the header and footer. Clicking OK writes all four back and saves them; Cancel closes the
 * form without writing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VerifyDocumentSignature.Properties;

namespace VerifyDocumentSignature.GUI
{
    /// <summary>
    /// Edits the verifier's settings; OK saves them
    /// </summary>
    public class SettingsForm : Form
    {
        private Panel topPanel;
        private Label titleLabel;
        private CheckBox checkRevocationCheckBox;
        private Label timeoutLabel;
        private NumericUpDown timeoutUpDown;
        private CheckBox enableLoggingCheckBox;
        private Button colourButton;
        private Panel bottomPanel;
        private Button okButton;
        private Button cancelButton;

        public SettingsForm()
        {
            // This must run first, because the NumericUpDown's Maximum of 600 is set here.
            // Assigning Value earlier would check it against the default Maximum of 100.
            InitializeComponent();

            checkRevocationCheckBox.Checked = Settings.Default.CheckRevocation;
            // A timeout of 30 seconds shows as 30; a stored value outside 0 to 600 makes the Value
            // setter throw.
            timeoutUpDown.Value = (decimal)Settings.Default.RevocationTimeout.TotalSeconds;
            enableLoggingCheckBox.Checked = Settings.Default.EnableLogging;
            setPanelColour(Settings.Default.PanelColour);
        }

        private void setPanelColour(Color colour)
        {
            topPanel.BackColor = colour;
            bottomPanel.BackColor = colour;
        }

        private void colourButton_Click(object sender, EventArgs e)
        {
            ColorDialog dialog = new ColorDialog();
            // The dialog opens on the current preview colour, and Cancel leaves that colour
            // unchanged.
            dialog.Color = topPanel.BackColor;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                setPanelColour(dialog.Color);
        }

        /// <summary>
        /// This runs before okButton's DialogResult closes the form.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            Settings.Default.CheckRevocation = checkRevocationCheckBox.Checked;
            // Whole seconds are stored, so 45 becomes 00:00:45.
            Settings.Default.RevocationTimeout = TimeSpan.FromSeconds((double)timeoutUpDown.Value);
            Settings.Default.EnableLogging = enableLoggingCheckBox.Checked;
            Settings.Default.PanelColour = topPanel.BackColor;
            // Save persists the values so that later reads of Settings.Default see them.
            Settings.Default.Save();
        }

        private void InitializeComponent()
        {
            this.topPanel = new Panel();
            this.titleLabel = new Label();
            this.checkRevocationCheckBox = new CheckBox();
            this.timeoutLabel = new Label();
            this.timeoutUpDown = new NumericUpDown();
            this.enableLoggingCheckBox = new CheckBox();
            this.colourButton = new Button();
            this.bottomPanel = new Panel();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = SystemColors.ControlDark;
            this.titleLabel.Location = new Point(12, 9);
            this.titleLabel.Text = "Verification settings";
            // 
            // topPanel
            // 
            this.topPanel.BorderStyle = BorderStyle.FixedSingle;
            this.topPanel.Controls.Add(this.titleLabel);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Size = new Size(340, 46);
            // 
            // checkRevocationCheckBox
            // 
            this.checkRevocationCheckBox.Location = new Point(16, 60);
            this.checkRevocationCheckBox.Size = new Size(300, 20);
            this.checkRevocationCheckBox.Text = "Check certificate revocation";
            // 
            // timeoutLabel
            // 
            this.timeoutLabel.Location = new Point(16, 91);
            this.timeoutLabel.Size = new Size(200, 16);
            this.timeoutLabel.Text = "Revocation timeout (seconds)";
            // 
            // timeoutUpDown
            // 
            this.timeoutUpDown.Location = new Point(220, 88);
            this.timeoutUpDown.Maximum = 600;
            this.timeoutUpDown.Size = new Size(80, 20);
            // 
            // enableLoggingCheckBox
            // 
            this.enableLoggingCheckBox.Location = new Point(16, 118);
            this.enableLoggingCheckBox.Size = new Size(300, 20);
            this.enableLoggingCheckBox.Text = "Enable logging";
            // 
            // colourButton
            // 
            this.colourButton.Location = new Point(16, 148);
            this.colourButton.Size = new Size(140, 24);
            this.colourButton.Text = "Panel Colour...";
            this.colourButton.Click += new EventHandler(this.colourButton_Click);
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(100, 3);
            this.okButton.Size = new Size(113, 24);
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(219, 3);
            this.cancelButton.Size = new Size(113, 24);
            this.cancelButton.Text = "Cancel";
            // 
            // bottomPanel
            // 
            this.bottomPanel.BorderStyle = BorderStyle.FixedSingle;
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Size = new Size(340, 32);
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.BackColor = Color.White;
            this.ClientSize = new Size(340, 220);
            this.Controls.Add(this.checkRevocationCheckBox);
            this.Controls.Add(this.timeoutLabel);
            this.Controls.Add(this.timeoutUpDown);
            this.Controls.Add(this.enableLoggingCheckBox);
            this.Controls.Add(this.colourButton);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Teltalin AnySign Verifier";
            this.ResumeLayout(false);
        }
    }
}
