/*
 * Shows the shell's Open With dialog for a file. It calls ShellExecuteEx with the "openas" verb
 * and turns a failed call into a Win32Exception.
 */
using System.Runtime.InteropServices;
using System.IO;

namespace UtilsLibrary.GUI
{
    /// <summary>
    /// The shell's SHELLEXECUTEINFO structure, as ShellExecuteEx reads it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ShellExecuteInfo
    {
        /// <summary>
        /// Must hold the structure's own size in bytes, which the shell checks; OpenAs sets it with
        /// Marshal.SizeOf.
        /// </summary>
        public int Size;
        public uint Mask;
        public System.IntPtr Window;
        public string Verb;
        public string File;
        public string Parameters;
        public string Directory;
        public uint Show;
        public System.IntPtr InstApp;
        public System.IntPtr IDList;
        public string Class;
        public System.IntPtr ClassKey;
        public uint HotKey;
        public System.IntPtr Icon;
        public System.IntPtr Process;
    }

    public class OpenWithDialog
    {
        #region Constants
        public const uint SW_NORMAL = 1;
        #endregion

        #region Imports
        /// <summary>
        /// SetLastError keeps the shell's error code for the Win32Exception thrown in OpenAs.
        /// </summary>
        [DllImport("shell32.dll", SetLastError = true)]
            public static extern bool ShellExecuteEx(ref ShellExecuteInfo lpExecInfo);
        #endregion

        public static void OpenAs(string file)
        {
            // Only size, verb, file and show are set; every other field stays zero or null.
            var info = new ShellExecuteInfo();

            info.Size = Marshal.SizeOf(info);
            info.Verb = "openas";
            info.File = file;
            info.Show = SW_NORMAL;

            if (!ShellExecuteEx(ref info))
            {
                // The parameterless constructor takes the last Win32 error as its code and
                // message.
                throw new System.ComponentModel.Win32Exception();
            }
        }
    }
}
