/*
 * Shows a modal message box with a title, an icon chosen by type, a message, and either one OK
 * button or Yes and No buttons. The static ShowDialog builds the form, runs it modally and turns
 * OK or Yes into true. The overload without a colour paints the header and footer with the system
 * light control colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UtilsLibrary.GUI
{
    /// <summary>
    /// The kinds of message that ResultForm shows
    /// </summary>
    public class ResultFormType
    {
        public const int Error = 0;
        public const int OK = 1;
        /// <summary>
        /// The type only chooses the icon; the buttons are set by the okOnly and yesNo flags.
        /// </summary>
        public const int YesNo = 3;
    }

    /// <summary>
    /// The message box of both programs: a message with OK, or a question with Yes and No.
    /// </summary>
    public class ResultForm : Form
    {
        /// <summary>
        /// ERROR is 0 and INFORMATION is 1, the same values as Error and OK.
        /// </summary>
        public const int ERROR = ResultFormType.Error;
        public const int INFORMATION = ResultFormType.OK;

        private Panel topPanel;
        private Label titleLabel;
        private PictureBox iconPictureBox;
        private Label messageLabel;
        private Panel bottomPanel;
        private Button okButton;
        private Button noButton;

        public ResultForm(int type, string title, string message, bool okOnly, bool yesNo, Color panelColour)
        {
            InitializeComponent();

            Text = title;
            titleLabel.Text = title;
            messageLabel.Text = message;
            topPanel.BackColor = panelColour;
            bottomPanel.BackColor = panelColour;

            // Any other type, such as 1 or 2, gets the Information icon.
            if (type == ResultFormType.Error)
                iconPictureBox.Image = SystemIcons.Error.ToBitmap();
            else if (type == ResultFormType.YesNo)
                iconPictureBox.Image = SystemIcons.Question.ToBitmap();
            else
                iconPictureBox.Image = SystemIcons.Information.ToBitmap();

            // okOnly takes precedence, so passing both flags as true still shows only OK.
            if (yesNo && !okOnly)
            {
                okButton.Text = "Yes";
                // The single button becomes Yes by swapping its DialogResult; the No button's
                // result closes the form with No.
                okButton.DialogResult = DialogResult.Yes;
                noButton.Visible = true;
            }
        }

        /// <summary>
        /// Returns true when the user answers OK or Yes
        /// </summary>
        public static bool ShowDialog(int type, string title, string message, bool okOnly, bool yesNo, Color panelColour)
        {
            ResultForm form = new ResultForm(type, title, message, okOnly, yesNo, panelColour);
            DialogResult result = form.ShowDialog();
            // Closing the window from its title bar gives Cancel, so ShowDialog returns false.
            return result == DialogResult.OK || result == DialogResult.Yes;
        }

        public static bool ShowDialog(int type, string title, string message, bool okOnly, bool yesNo)
        {
            return ShowDialog(type, title, message, okOnly, yesNo, SystemColors.ControlLight);
        }

        private void InitializeComponent()
        {
            this.topPanel = new Panel();
            this.titleLabel = new Label();
            this.iconPictureBox = new PictureBox();
            this.messageLabel = new Label();
            this.bottomPanel = new Panel();
            this.okButton = new Button();
            this.noButton = new Button();
            this.topPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = SystemColors.ControlDark;
            this.titleLabel.Location = new Point(12, 9);
            this.titleLabel.Name = "titleLabel";
            // 
            // topPanel
            // 
            this.topPanel.BorderStyle = BorderStyle.FixedSingle;
            this.topPanel.Controls.Add(this.titleLabel);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new Size(420, 46);
            // 
            // iconPictureBox
            // 
            this.iconPictureBox.Location = new Point(16, 62);
            this.iconPictureBox.Name = "iconPictureBox";
            this.iconPictureBox.Size = new Size(32, 32);
            // 
            // messageLabel
            // 
            this.messageLabel.Location = new Point(60, 62);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new Size(348, 110);
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(180, 4);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(113, 24);
            this.okButton.Text = "OK";
            // 
            // noButton
            // 
            this.noButton.DialogResult = DialogResult.No;
            this.noButton.Location = new Point(299, 4);
            this.noButton.Name = "noButton";
            this.noButton.Size = new Size(113, 24);
            this.noButton.Text = "No";
            this.noButton.Visible = false;
            // 
            // bottomPanel
            // 
            this.bottomPanel.BorderStyle = BorderStyle.FixedSingle;
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Controls.Add(this.noButton);
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new Size(420, 34);
            // 
            // ResultForm
            // 
            this.AcceptButton = this.okButton;
            this.BackColor = Color.White;
            this.ClientSize = new Size(420, 220);
            this.Controls.Add(this.iconPictureBox);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ResultForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
