/*
 * Starts the Windows Forms message loop on the verifier's main form and passes it the command-line
 * arguments unchanged.
 */
using System;
using System.Windows.Forms;

namespace VerifyDocumentSignature
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new GUI.VerifySignatureForm(args));
        }
    }
}
