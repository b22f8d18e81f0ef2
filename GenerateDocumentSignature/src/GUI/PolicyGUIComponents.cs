/*
 * Bundles references to the signing window's controls, so that one object can be handed to the
 * static PopulateDialog methods instead of a long parameter list. Each property only gets or sets
 * its backing field, so the controls themselves are owned by whoever assigns them.
 * PopulateWithCurrentPolicy and PopulateWithChosenPolicy read these properties to find the
 * controls they fill from a Policy.
 */
using System.Windows.Forms;

namespace GenerateDocumentSignature.GUI
{
    public class PolicyGUIComponents
    {
        /// <summary>
        /// The browse button is enabled or disabled together with OtherLocTextBox by
        /// setSaveLocationFromPolicy, and is enabled only when the policy does not save beside the
        /// original file.
        /// </summary>
        private System.Windows.Forms.Button otherLocBrowseButton;
        public System.Windows.Forms.Button OtherLocBrowseButton
        {
            get { return otherLocBrowseButton; }
            set { otherLocBrowseButton = value; }
        }
        /// <summary>
        /// May stay null; PopulateWithCurrentPolicy then skips filling the policy list and still
        /// fills every other control.
        /// </summary>
        private System.Windows.Forms.ComboBox policiesComboBox;
        public System.Windows.Forms.ComboBox PoliciesComboBox
        {
            get { return policiesComboBox; }
            set { policiesComboBox = value; }
        }
        private System.Windows.Forms.Label cnLabel;
        public System.Windows.Forms.Label CnLabel
        {
            get { return cnLabel; }
            set { cnLabel = value; }
        }
        /// <summary>
        /// PopulateWithChosenPolicy passes this to setImageDataFromPolicy, which returns without
        /// loading an image when it is null.
        /// </summary>
        private System.Windows.Forms.PictureBox signaturePictureBox;
        public System.Windows.Forms.PictureBox SignaturePictureBox
        {
            get { return signaturePictureBox; }
            set { signaturePictureBox = value; }
        }
        private System.Windows.Forms.RadioButton iamAuthorRadioButton;
        public System.Windows.Forms.RadioButton IamAuthorRadioButton
        {
            get { return iamAuthorRadioButton; }
            set { iamAuthorRadioButton = value; }
        }
        private System.Windows.Forms.RadioButton iApproveRadioButton;
        public System.Windows.Forms.RadioButton IApproveRadioButton
        {
            get { return iApproveRadioButton; }
            set { iApproveRadioButton = value; }
        }
        private System.Windows.Forms.RadioButton iHaveReadRadioButton;
        public System.Windows.Forms.RadioButton IHaveReadRadioButton
        {
            get { return iHaveReadRadioButton; }
            set { iHaveReadRadioButton = value; }
        }
        /// <summary>
        /// Selected by setApprovalButtonsFromPolicy for any approval message other than the three
        /// preset texts.
        /// </summary>
        private System.Windows.Forms.RadioButton otherApproveRadioButton;
        public System.Windows.Forms.RadioButton OtherApproveRadioButton
        {
            get { return otherApproveRadioButton; }
            set { otherApproveRadioButton = value; }
        }
        /// <summary>
        /// Always receives the policy's approval message, but it is editable only when
        /// OtherApproveRadioButton is the chosen option.
        /// </summary>
        private System.Windows.Forms.TextBox otherApproveTextBox;
        public System.Windows.Forms.TextBox OtherApproveTextBox
        {
            get { return otherApproveTextBox; }
            set { otherApproveTextBox = value; }
        }
        private System.Windows.Forms.RadioButton sameAsOrigRadioButton;
        public System.Windows.Forms.RadioButton SameAsOrigRadioButton
        {
            get { return sameAsOrigRadioButton; }
            set { sameAsOrigRadioButton = value; }
        }
        private System.Windows.Forms.RadioButton otherLocRadioButton;
        public System.Windows.Forms.RadioButton OtherLocRadioButton
        {
            get { return otherLocRadioButton; }
            set { otherLocRadioButton = value; }
        }
        /// <summary>
        /// Always shows the policy's save folder, even while it is disabled because the
        /// same-location option is chosen.
        /// </summary>
        private System.Windows.Forms.TextBox otherLocTextBox;
        public System.Windows.Forms.TextBox OtherLocTextBox
        {
            get { return otherLocTextBox; }
            set { otherLocTextBox = value; }
        }
        private System.Windows.Forms.CheckBox emailAfterCheckBox;
        public System.Windows.Forms.CheckBox EmailAfterCheckBox
        {
            get { return emailAfterCheckBox; }
            set { emailAfterCheckBox = value; }
        }
    }
}
