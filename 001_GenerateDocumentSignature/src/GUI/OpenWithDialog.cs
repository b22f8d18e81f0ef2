using System.Runtime.InteropServices;
using System.IO;

namespace GenerateDocumentSignature.GUI
{
    /// <summary>
    /// Wraps the shell's "Open with" chooser so the user can pick which program opens a file.
    /// </summary>
    public class OpenWithDialog
    {
        #region Constants
        public const uint SW_NORMAL = 1;
        #endregion

        #region Imports
        [DllImport("shell32.dll", SetLastError = true)]
            public static extern bool ShellExecuteEx(ref ShellExecuteInfo lpExecInfo);
        #endregion

        public static void OpenAs(string file)
        {
            var info = new ShellExecuteInfo();

            // The shell reads the structure size to tell which layout it was given, so it must be
            // set before the call.
            info.Size = Marshal.SizeOf(info);
            // The "openas" verb makes the shell show the program chooser rather than run the
            // default handler.
            info.Verb = "openas";
            info.File = file;
            info.Show = SW_NORMAL;

            if (!ShellExecuteEx(ref info))
            {
                // Because the import sets SetLastError, this exception picks up the failing call's
                // error code.
                throw new System.ComponentModel.Win32Exception();
            }
        }
    }
}
