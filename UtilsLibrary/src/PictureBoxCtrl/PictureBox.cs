namespace PictureBoxCtrl
{
    /// <summary>
    /// The picture box that shows a policy's signature image at full size
    /// </summary>
    public class PictureBox : System.Windows.Forms.PictureBox
    {
    }
}
