/*
 * Declares mail sending through many SendMail overloads and one SendMailHtml. The parameters range
 * from a header and text alone to explicit server settings with receivers and attachments. Every
 * send returns only a bool, and the LastError property is the one member that can carry an error
 * text back.
 */
using System.Collections.Generic;
using System.Net.Mail;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Mail;

namespace valreza.Learning.Core.IServices
{
    public interface IMailService : IService
    {

        string LastError { get; }
        bool SendMail(SendMailContainer sendMailContainer);
        /// <summary>
        /// Because of the optional parameters, SendMail(header, text) binds here and uses
        /// appendSenderDetails true at Normal priority.
        /// </summary>
        bool SendMail(string header, string text, bool appendSenderDetails = true, MailPriority mailPriority = MailPriority.Normal);
        bool SendMail(string header, string mailCategory, string text, bool appendSenderDetails = true, MailPriority mailPriority = MailPriority.Normal);
        bool SendMail(string header, string mailCategory, string text, Attachment[] attachments, bool appendSenderDetails = true, MailPriority mailPriority = MailPriority.Normal);
        bool SendMail(string header, string mailCategory, string text, List<string> receivers, Attachment[] attachments, bool appendSenderDetails = true, MailPriority mailPriority = MailPriority.Normal);
        bool SendMail(string header, string text, List<string> receivers, string password, string hostname, string senderAddress, int port, string username, bool useSSL, string prefix, bool appendSenderDetails = true, MailPriority mailPriority = MailPriority.Normal);
        /// <summary>
        /// This adds attachments and an isHTML switch, defaulting to false, after the priority.
        /// SendMailHtml below instead takes inline attachments and a sender name.
        /// </summary>
        bool SendMail(string header, string text, List<string> receivers, string password, string hostname, string senderAddress, int port, string username, bool useSSL, string prefix, Attachment[] attachments, bool appendSenderDetails = true, MailPriority mailPriority = MailPriority.Normal, bool isHTML = false);
        bool SendMail(string header, string mailCategory, string externalClientNumber, string text, List<string> receivers, Attachment[] attachments, bool appendSenderDetails = true, MailPriority mailPriority = MailPriority.Normal);
        bool SendMailHtml(string header, string text, List<string> receivers, string password, string hostname, string senderAddress, int port, string username, bool useSSL, string prefix, Attachment[] attachments, Attachment[] inlineAttachments, string senderName, bool appendSenderDetails = true, MailPriority mailPriority = MailPriority.Normal);
    }
}
