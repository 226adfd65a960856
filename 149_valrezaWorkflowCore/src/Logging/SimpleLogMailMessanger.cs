/*
 * Sends a plain-text, high-priority mail over SMTP. The sender, recipient and host come first from
 * per-call arguments, then from settings loaded by Initialize, then from built-in defaults. A
 * missing or malformed sender falls back to a fixed default address, while a missing or malformed
 * recipient makes Send return without sending. SMTP failures are logged as warnings and not
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Core.Logging
{
    public class SimpleLogMailMessanger
    {
        private MailAddress _address_from;
        private MailAddress _address_to;
        private readonly MailAddress _default_address_from = new MailAddress("workflow.service@mail.example");
        /// <summary>
        /// This host is used unless the constructor or Initialize supplies a non-empty one.
        /// </summary>
        private string _mailhost = "127.0.0.0";
        private static ILog _log = LogManager.GetLogger(typeof(SimpleLogMailMessanger));

        #region Konstruktoren--------------------------------------

        public SimpleLogMailMessanger()
        {
        }

        public SimpleLogMailMessanger(string mailServerIn)
        {
            if (!string.IsNullOrEmpty(mailServerIn)) _mailhost = mailServerIn;
        }

        #endregion


        #region Initialisierung--------------------------------------

        public virtual bool Initialize(Dictionary<string, string> settingsIn)
        {
            // With null settings, all fields stay unchanged and the method returns false.
            if (settingsIn == null) return false;

            string tmp_address = (settingsIn.ContainsKey("MailAddressFrom")) ? settingsIn["MailAddressFrom"] : "";
            try
            {
                // An empty or malformed address makes the MailAddress constructor throw, which
                // leaves the field null.
                _address_from = new MailAddress(tmp_address);
            }
            catch
            {
                _address_from = null;
            }
            tmp_address = (settingsIn.ContainsKey("MailAddressTo")) ? settingsIn["MailAddressTo"] : "";
            try
            {
                _address_to = new MailAddress(tmp_address);
            }
            catch
            {
                _address_to = null;
            }

            tmp_address = (settingsIn.ContainsKey("MailServerHost")) ? settingsIn["MailServerHost"] : "";
            // An empty host keeps the one set earlier.
            if (!string.IsNullOrEmpty(tmp_address)) _mailhost = tmp_address;

            return true;
        }

        #endregion


        public virtual void Send(string newMessageBodyIn, string subjectIn = "", string addressToIn = "", string addressFromIn = "")
        {
            MailMessage message = new MailMessage();
            message.Priority = MailPriority.High;

            // An invalid per-call sender falls back to the built-in default, not to the configured
            // _address_from.
            if (!string.IsNullOrEmpty(addressFromIn))
            {
                try
                {
                    message.From = new MailAddress(addressFromIn);
                }
                catch
                {
                    message.From = _default_address_from;
                }
            }
            else
            {
                if (_address_from != null)
                {
                    message.From = _address_from;
                }
                else message.From = _default_address_from;
            }

            if (!string.IsNullOrEmpty(addressToIn))
            {
                try
                {
                    // An unparsable recipient string makes the method return without sending.
                    message.To.Add(addressToIn);
                }
                catch
                {
                    return;
                }
            }
            else
            {
                if (_address_to != null)
                {
                    message.To.Add(_address_to);
                }
                else return;
            }

            message.Subject = subjectIn;

            message.Body = newMessageBodyIn;

            // Without a port, SmtpClient uses its default SMTP port.
            SmtpClient client = new SmtpClient(_mailhost);

            try
            {
                client.Send(message);
            }
            catch (Exception ex)
            {
                // Send errors are logged and swallowed.
                _log.Warn(ex);
            }
        }
    }
}
