/*
 * Manages one current signature image, kept both as base64 text and as a temporary copy in the
 * application's startup directory. Either setImage overload replaces the current image: it first
 * deletes the previous temp file, then records the new data, extension and temp path.
 * chooseAnotherImage asks the user for a file, warns about large ones, and then hands the file to
 * the filename overload of setImage. deleteTempImage removes only the current copy.
 * deleteAllTempImages sweeps every file in the startup directory that matches the temp-name
 * pattern.
 */
using System;
using System.IO;
using System.Windows.Forms;
using UtilsLibrary.Utils;

namespace UtilsLibrary.Image
{
    /// <summary>
    /// Image Processor class
    /// </summary>
    public class ImageProcessor
    {
        #region Constants
        /// <summary>
        /// 256k
        /// </summary>
        private const int LARGEST_RECOMMENDED_FILESIZE = 262144;
        #endregion
        #region Fields
        private string m_imageData = null;
        private string m_imageExtension = null;
        private string m_imageFilename = null;
        #endregion
        #region Constructors
        public ImageProcessor()
        {
        }
        #endregion
        #region Properties
        public string ImageData
        {
            get { return m_imageData; }
            set { m_imageData = value; }
        }

        public string ImageFilename
        {
            get { return m_imageFilename; }
            set { m_imageFilename = value; }
        }

        public string ImageExtension
        {
            get { return m_imageExtension; }
            set { m_imageExtension = value; }
        }
        #endregion
        #region Methods

        public string setImage(string filename)
        {
            // The old temp file is deleted before m_imageFilename is overwritten, because after
            // that nothing would still refer to it.
            deleteTempImage();

            m_imageExtension = Path.GetExtension(filename);

            byte[] data = FileUtils.ReadFileToByteArray(filename);
            // If the file's bytes already form valid base64 text, that text is kept as it is
            // rather than encoded a second time.
            m_imageData = FileUtils.GetDataAsBase64String(data);

            // For example, a random 12345 and the extension ".png" give
            // "<StartupPath>\~12345.tmp.png", which is the shape deleteAllTempImages searches for.
            m_imageFilename = FileUtils.GetTmpFilename(true) + m_imageExtension;

            // File.Copy is called without overwrite, so it throws if the target already exists;
            // read and copy errors propagate to the caller, unlike the base64 overload.
            File.Copy(filename, m_imageFilename);

            return m_imageFilename;
        }

        /// <summary>
        /// Public method to pass an image to the class to write to a temp file in the app directory
        /// </summary>
        /// <param name="b64Data"></param>
        public string setImage(string b64Data, string extension)
        {
            // Any failure here, such as invalid base64 or a failed write, is logged and becomes a
            // null return instead of an exception.
            try
            {
                deleteTempImage();

                m_imageExtension = extension;
                m_imageData = b64Data;            

                // FromBase64String throws a FormatException on malformed input, which the catch
                // below handles.
                byte[] imageBytes = Convert.FromBase64String(b64Data);

                m_imageFilename = FileUtils.GetTmpFilename(true) + extension;

                // SaveDataAsBinary reports failure by returning a message rather than throwing; it
                // is thrown here so the catch logs it and returns null.
                string error = FileUtils.SaveDataAsBinary(imageBytes, m_imageFilename);
                if (error != null)
                    throw new IOException(error);

                return m_imageFilename;
            }
            catch (Exception e)
            {
                Log.MSLogger.WriteError(Log.MSLogger.SOURCE_ANYSIGN_UTILS, "Error setting temporary image", e);
                return null;
            }
        }

        /// <summary>
        /// Opens a file dialog to choose another image
        /// </summary>
        public string chooseAnotherImage(Form parent, System.Drawing.Color panelColour)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Image Files (*.gif,*.jpg,*.jpeg,*.jpeg,*.bmp,*.wmf,*.png)|*.gif;*.jpg;*.jpeg;*.jpeg;*.bmp;*.wmf;*.png|All Files (*.*)|*.*";
            dialog.Title = "Choose Signature Image";
            dialog.Multiselect = false;

            if (dialog.ShowDialog(parent) == DialogResult.OK)
            {
                FileInfo fileInfo = new FileInfo(dialog.FileName);

                // A file of 300,000 bytes prompts the user; a file of exactly 262,144 bytes does
                // not.
                if (fileInfo.Length > LARGEST_RECOMMENDED_FILESIZE)
                {
                    // Answering no returns null and leaves the current image untouched.
                    if (!GUI.ResultForm.ShowDialog(GUI.ResultFormType.YesNo, "Large Image", "You have selected an image that is large and may slow down processing and produce large signature files.  Are you sure you want to use this image?", false, true, panelColour))
                        return null;
                }

                deleteTempImage();

                // Exceptions from setImage, for example when the chosen file cannot be read,
                // propagate from here.
                m_imageFilename = setImage(dialog.FileName);

                // The temp path ends with the chosen file's extension, so this yields the same
                // extension that setImage already stored.
                m_imageExtension = Path.GetExtension(m_imageFilename);

                return m_imageFilename;
            }
            else
                return null;
        }

        /// <summary>
        /// Displays the image if there is one to display
        /// </summary>
        public void displayCurrentImage()
        {
            try
            {
                // Process.Start opens the file through the shell. When there is no current file,
                // the method does nothing.
                if (m_imageFilename != null && File.Exists(m_imageFilename))
                    System.Diagnostics.Process.Start(m_imageFilename);
            }
            catch (Exception)
            {
                try
                {
                    // This runs only when Process.Start threw; if this call fails as well, the
                    // error is only logged.
                    GUI.OpenWithDialog.OpenAs(m_imageFilename);
                }
                catch (Exception e)
                {
                    String message = "Error displaying image ";
                    if (m_imageFilename != null)
                        message += m_imageFilename;

                    Log.MSLogger.WriteError(Log.MSLogger.SOURCE_ANYSIGN_UTILS, message, e);
                }
            }
        }

        /// <summary>
        /// Deletes the current image temp file
        /// </summary>
        public void deleteTempImage()
        {
            try
            {
                // A null or already-missing file is a no-op. m_imageFilename is not cleared, so it
                // still holds the deleted path afterwards.
                if (m_imageFilename != null && File.Exists(m_imageFilename))
                    File.Delete(m_imageFilename);
            }
            catch (Exception e)
            {
                Log.MSLogger.WriteError(Log.MSLogger.SOURCE_ANYSIGN_UTILS, "Error when deleting last temporary image", e);
            }
        }

        public void deleteAllTempImages()
        {
            try
            {
                String dir = Application.StartupPath;
                // The pattern matches temp images left by any instance or earlier run, for example
                // "~12345.tmp.png". An exception on one file stops the loop and is logged.
                String[] files = Directory.GetFiles(dir, "~*.tmp.*");
                foreach (String f in files)
                {
                    if (File.Exists(f))
                        File.Delete(f);
                }
            }
            catch (Exception e)
            {
                Log.MSLogger.WriteError(Log.MSLogger.SOURCE_ANYSIGN_UTILS, "Error when deleting all temporary images", e);
            }
        }
        #endregion
    }
}
