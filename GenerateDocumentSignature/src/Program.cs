/*
 * Starts the Windows Forms application with GenerateSignatureForm, passing the command-line
 * arguments; any exception escaping the form ends the program silently.
 */
using System;
using System.Windows.Forms;

namespace GenerateDocumentSignature
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new GUI.GenerateSignatureForm(args));
            }
            catch (Exception) { }
        }
    }
}
