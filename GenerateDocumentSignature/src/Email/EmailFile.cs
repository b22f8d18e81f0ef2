/*
 * Sends a signed file by email in one of two ways chosen by the settings. It either builds a
 * mailto URL and hands it to the shell so the user's mail client opens prefilled, or it composes a
 * message with the file attached and sends it through the configured SMTP server. Send is the only
 * public entry point. It returns null on success or when emailing is off, and otherwise a
 * user-facing error string. The mailto path runs through getMailToString, which escapes text with
 * cleanMessage and reports failures through the static lastError field, which Send reads straight
 * after the call.
 */
using GenerateDocumentSignature.Policies.Settings;
using System;
using System.Linq;
using System.Web;
using UtilsLibrary.Log;

namespace GenerateDocumentSignature.Email
{
    using System.Net;
    using System.Net.Mail;

    public class EmailFile
    {
        /// <summary>
        /// Sentence put in front of the configured download link when IncludeDownloadLink is set,
        /// in both the mailto body and the SMTP body.
        /// </summary>
        private static String downloadText = "To verify the signature contained within the attachment download and install the Teltalin AnySign Verifier here: ";

        /// <summary>
        /// Holds the message of the last exception caught in getMailToString and is shared by every
        /// call; Send reads it only after getMailToString returns null.
        /// </summary>
        private static string lastError = null;

        #region Private methods

        /// <summary>
        /// Builds a percent-escape from the character code as lowercase hex, padded to two digits,
        /// e.g. '?' is 63 and gives "%3f", and '£' is 163 and gives "%a3".
        /// </summary>
        private static String getReplacementCode(Char character)
        {
            return "%" + String.Format("{0:x2}", ((int)character));
        }

        /// <summary>
        /// Escapes characters that would end or split a mailto URL part, with one Replace per
        /// character over the whole string.
        /// </summary>
        private static String cleanMessage(String message)
        {
            // '%' must go first, because every later replacement inserts a '%'; handled
            // afterwards, those would be escaped again, turning '?' into "%253f".
            String returnMessage = message.Replace("%", getReplacementCode('%'));
            returnMessage = returnMessage.Replace("?", getReplacementCode('?'));
            returnMessage = returnMessage.Replace("&", getReplacementCode('&'));
            returnMessage = returnMessage.Replace(">", getReplacementCode('>'));
            returnMessage = returnMessage.Replace("<", getReplacementCode('<'));
            returnMessage = returnMessage.Replace("\\", getReplacementCode('\\'));
            returnMessage = returnMessage.Replace("#", getReplacementCode('#'));
            returnMessage = returnMessage.Replace("\"", getReplacementCode('"'));
            returnMessage = returnMessage.Replace("{", getReplacementCode('{'));
            returnMessage = returnMessage.Replace("}", getReplacementCode('}'));
            returnMessage = returnMessage.Replace("|", getReplacementCode('|'));
            returnMessage = returnMessage.Replace("^", getReplacementCode('^'));
            returnMessage = returnMessage.Replace("~", getReplacementCode('~'));
            returnMessage = returnMessage.Replace("`", getReplacementCode('`'));
            returnMessage = returnMessage.Replace("£", getReplacementCode('£'));
            returnMessage = returnMessage.Replace("¦", getReplacementCode('¦'));
            returnMessage = returnMessage.Replace("¬", getReplacementCode('¬'));
            return returnMessage;
        }

        /// <summary>
        /// Returns a MailTo url to be used in the mail program
        /// </summary>
        /// <returns></returns>
        private static string getMailToString(EmailSettings settings)
        {
            try
            {
                String buffer = "mailto:";
                if (settings.Recipients != null && settings.Recipients.Length > 0)
                {
                    // Recipients are added as given, without going through cleanMessage.
                    buffer += settings.Recipients;
                }
                if (settings.CCRecipients != null && settings.CCRecipients.Length > 0)
                {
                    buffer += "?cc=" + cleanMessage(settings.CCRecipients);
                }
                if (settings.Subject != null && settings.Subject.Length > 0)
                {
                    // The first parameter opens the query with '?', and any later one joins with
                    // '&', chosen by whether the URL already holds a '?'.
                    buffer += (buffer.Contains("?") ? "&" : "?") + "subject=" + cleanMessage(settings.Subject);
                }
                String bodyText = settings.Message;
                bodyText = cleanMessage(bodyText);

                if (settings.IncludeDownloadLink)
                {
                    // "%0D%0A" is an escaped CR LF, so the link follows the message after a blank
                    // line; it is added after cleanMessage, so the link text itself is not
                    // escaped.
                    bodyText += "%0D%0A" + "%0D%0A" + downloadText + Properties.Settings.Default.AnySignVerifierDownloadLink;       
                }

                // An empty message with no link leaves out the body parameter altogether.
                if (bodyText != null && bodyText.Length > 0)
                {
                    buffer += (buffer.Contains("?") ? "&" : "?") + "body=" + bodyText;
                }

                // UrlPathEncode then escapes what cleanMessage left alone, such as spaces, before
                // the URL goes to the shell.
                return HttpUtility.UrlPathEncode(buffer);
            }
            catch (Exception e)
            {
                // Any exception turns into a null result, with its message kept for Send to
                // report.
                lastError = e.Message;
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Emails a file using the selected email toolkit
        /// In the case of mailto the email client will open and 
        /// the recipient email address, cc email addresses, subject and message will be prepopulated
        /// In the case of Smtp the email will be sent through the specified mail server
        /// </summary>
        /// <param name="filename">The file path of the attachment to email</param>
        /// <returns>Returns null or and error message string intended to be displayed to the user</returns>
        public static string Send(EmailSettings settings, string filename)
        {

            // Emailing switched off is not an error, so nothing is done and no message is shown.
            if (settings.EmailAfterSigning == false)
            {
                return null;
            }

            // A configuration error already found is returned as the user message instead of
            // trying to send.
            if (settings.ConfigError != null)
            {
                return settings.ConfigError;
            }

            if (settings.DontSendJustOpenClient)
            {
                // MailTo protocol supports opening of email clients
                // Cannot send/add attachments
                String mailToString = getMailToString(settings);

                // Null means getMailToString caught an exception, whose text is in lastError.
                if (mailToString == null)
                {
                    MSLogger.WriteError("AnySign", "There was an error opening the email client. " + EmailFile.lastError, null);
                    return "There was an error opening the email client. " + EmailFile.lastError + "\r\nEmail has not been sent.\r\nPlease send manually.";
                }
                else
                {

                    try
                    {
                        System.Diagnostics.Process p = new System.Diagnostics.Process();
                        // The mailto URL is started as if it were a file, so the program
                        // registered for mailto opens; the filename is not passed on this path.
                        p.StartInfo = new System.Diagnostics.ProcessStartInfo(mailToString);
                        p.Start();
                    }
                    catch (Exception e)
                    {
                        MSLogger.WriteError("AnySign", "There was an error opening the email client. ", e);
                        return "There was an error opening the email client." + e.Message + "\r\nEmail has not been sent.\r\nPlease send manually.";
                    }
                    MSLogger.WriteInfo("AnySign", "Email client was opened");
                    return null;
                }
            }
            else
            {
                // Set the email up and send it
                System.Net.Mail.MailMessage myMail = new System.Net.Mail.MailMessage();
                try
                {
                    // MailAddressCollection.Add takes a comma-separated list, so
                    // semicolon-separated addresses are converted first.
                    String to = settings.Recipients.Replace(';', ',');
                    myMail.To.Add(to);
                    if (settings.CCRecipients != null && settings.CCRecipients.Length > 0)
                    {
                        String cc = settings.CCRecipients.Replace(';', ',');
                        myMail.CC.Add(cc);
                    }

                    myMail.From = new System.Net.Mail.MailAddress(settings.MailServerSettings.SenderEmailAddress);

                    myMail.Subject = settings.Subject;
                    myMail.Body = settings.Message;
                    if (settings.IncludeDownloadLink)
                    {
                        myMail.Body += "\r\n\r\n" + downloadText + Properties.Settings.Default.AnySignVerifierDownloadLink;
                    }
                    // The attachment opens the file by path as generic binary data; a missing or
                    // unreadable file throws here and reaches the general catch.
                    myMail.Attachments.Add(new System.Net.Mail.Attachment(filename, "application/octet-stream"));

                    //Set the SMTP server
                    SmtpClient smtp = new SmtpClient(settings.MailServerSettings.MailServer, Int32.Parse(settings.MailServerSettings.MailServerPort));

                    //authenticate if necessary
                    if (settings.MailServerSettings.MailServerRequiresAuthentication)
                    {
                        // Credentials are set only when the server settings say authentication is
                        // needed.
                        smtp.Credentials = new NetworkCredential(settings.MailServerSettings.Username, settings.MailServerSettings.Password);
                    }

                    // The timeout is in milliseconds from application settings; exceeding it makes
                    // smtp.Send throw an SmtpException handled below.
                    smtp.Timeout = Properties.Settings.Default.EmailSendTimeoutInMs;
                    smtp.EnableSsl = settings.MailServerSettings.UseSSL;
                    smtp.Send(myMail);
                    MSLogger.WriteInfo("AnySign", "Email was sent succesfully");
                }
                catch (System.Net.Mail.SmtpException e)
                {
                    MSLogger.WriteError("AnySign", "There was an error emailing the signed file. ", e);
                    // The timeout case is recognised by exact message text; every other
                    // SmtpException is reported as an unresponsive server.
                    if (e.Message == @"The operation has timed out")
                    {
                        return "Sending the email timed out.\r\nThe image may be too large to send or there may be a network issue.\r\nPlease send manually.";
                    }
                    else
                    {
                        return "Sending the email failed.\r\nThe mail server is not responding.  \r\nThis could be due to a network or connectivity issue or the mail server could be down.\r\nPlease send manually.";
                    }
                }
                catch (Exception e1)
                {
                    // Other failures, such as a port string that Int32.Parse rejects or a
                    // malformed address, are shown with their own message.
                    MSLogger.WriteError("AnySign", "There was an error emailing the signed file. ", e1);
                    return "There was an error sending the message: " + e1.Message + "\r\nEmail has not been sent.\r\nPlease send manually.";
                }
                finally
                {
                    // Closes the attached file, which stays open otherwise, sent or not
                    myMail.Attachments.Dispose();
                }
                // Reached only after smtp.Send succeeds, since each catch returns.
                return null;
            }
        }
    }
}
