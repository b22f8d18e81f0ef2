using System.Drawing;
using System.Windows.Forms;

namespace UtilsLibrary.GUI
{
    /// <summary>
    /// A borderless form that shows an image beside the mouse pointer
    /// </summary>
    public class ImageHoverForm : Form
    {
        private PictureBox pictureBox;

        public ImageHoverForm()
        {
            this.pictureBox = new PictureBox();
            this.pictureBox.Dock = DockStyle.Fill;
            this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.Controls.Add(this.pictureBox);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
        }

        public System.Drawing.Image DisplayImage
        {
            get { return pictureBox.Image; }
            set
            {
                pictureBox.Image = value;
                ClientSize = value.Size;
            }
        }

        /// <summary>
        /// Places the form just beside the pointer
        /// </summary>
        public Point MouseLocation
        {
            set { Location = new Point(value.X + 16, value.Y + 16); }
        }
    }
}
