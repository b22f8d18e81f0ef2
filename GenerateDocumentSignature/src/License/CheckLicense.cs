/*
 * Decides whether the program may run by checking a license file kept under the shared
 * application-data folder, and installs new license files that the user chooses. Check is the
 * entry point. It verifies an existing file, or, when no file exists, uses a machine-wide registry
 * key to tell a first run from a later run whose file has gone missing. On a first run it
 * generates an evaluation license and creates the key. Failures show an error dialog and send the
 * user through EnterValidLicense, which collects a file path and hands it to ProcessLicenseFile to
 * copy into place and verify. The license type read by Check is kept in a static field for
 * IsEvaluation.
 */
using System;
using System.Security;
using System.Security.Principal;
using Microsoft.Win32;
using UtilsLibrary.GUI;

namespace GenerateDocumentSignature.License
{
    class CheckLicense
    {
        /// <summary>
        /// Passed to the generate call and to every verify call, so a file generated here is
        /// checked against the same value.
        /// </summary>
        private const string licenseCode = "xxxx-xxxx-xxxx-xxxx";
        private static string licenseFilename = "AnySign.lic";
        /// <summary>
        /// Looked up under HKEY_LOCAL_MACHINE; once it exists, a missing license file leads to the
        /// error and entry dialog instead of a new evaluation license.
        /// </summary>
        private const string REGISTRY_ENTRY = @"SOFTWARE\Teltalin\AnySign\Installed";
        /// <summary>
        /// Set by Check from the last license file it read and read by IsEvaluation; it stays null
        /// until Check has found a file.
        /// </summary>
        private static string licenseType;

        public static bool IsEvaluation()
        {
            // Check is called only to refresh licenseType, and its result is ignored. Even with
            // showWindow false, Check still shows error dialogs and the license prompt when
            // verification fails.
            bool isValid = Check(false);
            if (licenseType == "Evaluation 30 Day")
            {
                return true;
            }
            return false;
        }

        public static bool EnterValidLicense()
        {
            // Returns true only when the user confirms the dialog and the chosen file verifies;
            // cancelling returns false and leaves the installed license untouched.
            EnterLicenseForm f = new EnterLicenseForm();
            if (System.Windows.Forms.DialogResult.OK == f.ShowDialog())
            {
                // A null result means the new file was saved over the installed path and verified.
                string res = ProcessLicenseFile(f.LicenseFile);
                if (res == null)
                {
                    ResultForm.ShowDialog(ResultForm.INFORMATION, "License Accepted", "Thank you for registering your copy of Teltalin AnySign.\r\nPlease direct any support queries to support@teltalin.example", true, false, Properties.Settings.Default.PanelColour);

                    return true;
                }
                else
                {
                    ResultForm.ShowDialog(ResultForm.ERROR, "Invalid License", "The license file provided was invalid.\r\nPlease contact support@teltalin.example to resolve this issue", true, false, Properties.Settings.Default.PanelColour);
                    return false;
                }
            }
            return false;
        }

        // Returns null for no error or error string
        public static string ProcessLicenseFile(string filename)
        {
            try
            {
                // This is the same path Check reads, so a successful install is picked up by the
                // next Check.
                string licenseFile = System.Windows.Forms.Application.CommonAppDataPath + @"\" + CheckLicense.licenseFilename;

                Random r = new Random();
                int rand = r.Next();
                // The random suffix gives each backup its own name, e.g. AnySign.lic12345.tmp next
                // to the license, because File.Copy throws if the target already exists.
                string backupLicense = licenseFile + rand + ".tmp";
                if (System.IO.File.Exists(licenseFile))
                {
                    LicenseTool.KLicense lic = new LicenseTool.KLicense();
                    string res = lic.verify(licenseFile, licenseCode);
                    // Only a license that currently verifies is backed up, so a restore brings
                    // back a working file.
                    if (res == null)
                    {
                        // Backup the existing license in case the new one doesn't work
                        System.IO.File.Copy(licenseFile, backupLicense);
                    }
                }

                LicenseTool.KLicense l = new LicenseTool.KLicense();
                l.load(filename);
                // verify works on a path, so the chosen file is written over the installed path
                // before it is tested, and the old license is replaced during the test.
                l.save(licenseFile);

                string verifyRes = l.verify(licenseFile, licenseCode);
                if (verifyRes == null)
                {
                    return null;
                }
                else
                {
                    // The new license was bogus
                    System.IO.File.Delete(licenseFile);
                    // The failed file is removed and the backup copied back. The reason from
                    // verify is returned to the caller.
                    System.IO.File.Copy(backupLicense, licenseFile);
                    return verifyRes;
                }
            }
            catch (Exception)
            {
                // An exception from loading, saving, verifying or restoring is reduced to this one
                // message.
                return "There was an error processing the license file";
            }
        }

        /// <summary>
        /// Returns true when a license verifies, when the user installs a valid one after a
        /// failure, or on a first run after generating an evaluation license. showWindow only
        /// controls the evaluation reminder.
        /// </summary>
        public static bool Check(bool showWindow)
        {
            try
            {
                string licenseFile = System.Windows.Forms.Application.CommonAppDataPath + @"\" + CheckLicense.licenseFilename;

                LicenseTool.KLicense l = new LicenseTool.KLicense();
                if (System.IO.File.Exists(licenseFile))
                {
                    string res = l.verify(licenseFile, licenseCode);
                    // The type is read before the result is checked, so the error message can add
                    // purchase advice for a failing evaluation license.
                    licenseType = l.getLicenseTypeStr();
                    if (res == null)
                    {
                        if (licenseType == "Evaluation 30 Day")
                        {
                            if (showWindow)
                            {
                                // The remaining days come from the verified license object, not
                                // from the date stored in this class.
                                string txt = "Thank you for trying Teltalin AnySign.\r\nYou have " + l.getEvalTimeLeft() + " days left for this evaluation."
                                + "\n\nTo order a full license please visit http://www.teltalin.example/shop";
                                ResultForm.ShowDialog(ResultForm.INFORMATION, "Teltalin AnySign License", txt, true, false, Properties.Settings.Default.PanelColour);
                            }
                        }
                        return true;
                    }
                    else
                    {
                        string msg = "There was an error with the license: " + res;
                        if (licenseType == "Evaluation 30 Day")
                        {
                            msg += "\r\nA full license may be purchased from http://www.teltalin.example/shop";
                        }
                        ResultForm.ShowDialog(ResultForm.ERROR, "License Error", msg, true, false, Properties.Settings.Default.PanelColour);
                        // A failing license does not end the check by itself: a valid file entered
                        // here makes Check return true.
                        bool enter = EnterValidLicense();
                        if (enter == true)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                else
                {
                    // Has the software been installed before?
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(REGISTRY_ENTRY);
                    if (key != null)
                    {
                        // Installed before but the license file is missing
                        ResultForm.ShowDialog(ResultForm.ERROR, "No valid license", "There is no valid license associated with this product", true, false, Properties.Settings.Default.PanelColour);
                        bool enter = EnterValidLicense();
                        if (enter == true)
                        {
                            return true;
                        }
                        return false;
                    } 
                    else
                    {
                        // First run on this machine: an evaluation license starting now is
                        // created, then the key is created, so later runs without a file take the
                        // branch above instead of generating another one.
                        l.generate(licenseFile, "Teltalin Ltd", "AnySign", "1.0", licenseCode, "Evaluation 30 Day", System.DateTime.Now);
                        key = Registry.LocalMachine;
                        key.CreateSubKey(REGISTRY_ENTRY);
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // An exception, such as a failed file or registry access, reports no license and
                // returns false without offering the entry dialog.
                ResultForm.ShowDialog(ResultForm.ERROR, "No valid license", "There is no valid license associated with this product", true, false, Properties.Settings.Default.PanelColour);
                return false;
            }
        }
    }
}
