using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace valreza.AF.Common.Mail
{
    /// <summary>
    /// Setup returns the configured MailSender so setup and a send can be chained in one
    /// expression.
    /// </summary>
    public interface IMailSender : IDisposable
    {
        #region Setup

        /// <summary>
        /// Einrichtung die keine Sicherheitsoptionen beeinhaltet
        /// </summary>
        /// <param name="senderAddress">Absender eMail</param>
        /// <param name="senderName">Absender Name</param>
        /// <param name="hostname">Name des Servers (einer mail-domain) "mail.gmx.net" </param>
        /// <param name="port">Port "587"</param>
        /// <param name="ssl">SSL benutzen</param>
        /// <param name="username">Benutzername</param>
        /// <param name="password">Passwort</param>
        MailSender Setup(string senderAddress, string senderName, string hostname, int port, bool ssl, string username, string password);

        /// <summary>
        /// Konfiguriert die SMTP-eMail Einstellungen
        /// </summary>
        /// <param name="mailSenderConfig"></param>
        /// <returns></returns>
        MailSender Setup(MailSenderConfig mailSenderConfig);

        #endregion

        #region Send Stuff

        /// <summary>
        /// versendet eine mail (nur Empängeradresse) ohne Anhang
        /// </summary>
        bool SendMail(string header, string body, bool isBodyHtml = false, params string[] receivers);

        /// <summary>
        /// A call that passes only header, body and receivers matches the shorter overload first;
        /// this one is picked once a MailPriority is given.
        /// </summary>
        bool SendMail(string header, string body, bool isBodyHtml = false, MailPriority priority = MailPriority.Normal, params string[] receivers);

        /// <summary>
        /// versendet eine mail (nur Empängeradresse) mit Anhang.
        /// </summary>
        bool SendMail(string header, string body, bool isBodyHtml, IEnumerable<Attachment> attachments, MailPriority priority = MailPriority.Normal, params string[] receivers);

        #endregion
    }
}
