/*
 * Sends plain or HTML e-mail through one SMTP client that Setup creates. Every SendMail and
 * SendHtmlMail overload funnels into one of two core methods. Each core method builds a
 * MailMessage, drops receivers outside the two company domains when the environment checks say so,
 * sends, and on a SmtpFailedRecipientsException retries after 15 seconds. Setup must run before
 * any send, and Dispose releases the client; Setup may be called again afterwards and clears the
 * disposed flag. CanRetry decides retries from the exception text and from the status codes that
 * GetSmtpStatusCodes collects. Before a message that will be retried is disposed, the caller's
 * attachments are detached from it, so disposing it does not dispose them.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading;
using valreza.AF.Common.Tools;

namespace valreza.AF.Common.Mail
{
    public class MailSender : IMailSender, IDisposable
    {
        private static readonly log4net.ILog _log =
             log4net.LogManager.GetLogger(typeof(MailSender));

        private string _senderAddress;
        private string _senderName;
        private SmtpClientFqdn _smtpClient;
        /// <summary>
        /// Set only by Setup; the core send methods throw OperationCanceledException while it is
        /// false.
        /// </summary>
        private bool _isSetup;
        /// <summary>
        /// Set by Dispose and cleared again by Setup; the core send methods throw
        /// ObjectDisposedException while it is true.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Computed once in the constructor from the environment checks; when true, SendMailCore
        /// drops receivers outside the two company domains. SendHtmlMailCore does not read this
        /// field: it recomputes the flag on each attempt and also counts supporter PCs.
        /// </summary>
        private bool _filterNonValrezaMails;

        public MailSender()
        {
            _filterNonValrezaMails = DebugTools.IsValrezaPC() || Debugger.IsAttached ||
                                     DebugTools.IsTestPC() || DebugTools.IsDemoPC();
        }

        public bool IsSetup
        {
            get { return _isSetup; }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        /// <summary>
        /// Throws ArgumentNullException when hostname, sender address or sender name is null or
        /// whitespace; username and password are not checked. An empty username makes the client
        /// use the default credentials of the process instead of a NetworkCredential. Returns this
        /// so the call can be chained after the constructor.
        /// </summary>
        public MailSender Setup(string senderAddress, string senderName, string hostname, int port, bool ssl, string username, string password)
        {
            if (string.IsNullOrWhiteSpace(hostname)) throw new ArgumentNullException("hostname");
            if (string.IsNullOrWhiteSpace(senderAddress)) throw new ArgumentNullException("senderAddress");
            if (string.IsNullOrWhiteSpace(senderName)) throw new ArgumentNullException("senderName");

            _senderAddress = senderAddress;
            _senderName = senderName;
            _smtpClient = new SmtpClientFqdn(hostname, port);
            if (string.IsNullOrWhiteSpace(username))
            {
                _smtpClient.UseDefaultCredentials = true;
            }
            else
            {
                _smtpClient.Credentials = new NetworkCredential(username, password);
            }
            _smtpClient.EnableSsl = ssl;

            // ServicePointManager is process-wide, so the OR adds TLS 1.2 to the allowed protocols
            // for every connection in the process while keeping those already enabled.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            // Clearing the flag lets a disposed instance be set up again with a fresh client.
            _isDisposed = false;
            _isSetup = true;
            return this;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null config, then hands its fields to the other
        /// Setup, which applies its own argument checks.
        /// </summary>
        public MailSender Setup(MailSenderConfig mailSenderConfig)
        {
            if (mailSenderConfig == null)
            {
                throw new ArgumentNullException("mailSenderConfig");
            }

            return Setup(mailSenderConfig.SenderAddress, mailSenderConfig.SenderName, mailSenderConfig.Hostname,
                         mailSenderConfig.Port, mailSenderConfig.UseSSL, mailSenderConfig.Username,
                         mailSenderConfig.Password);
        }

        /// <summary>
        /// Disposes the client and nulls it. Later sends therefore fail in the public method's null
        /// check with OperationCanceledException, before the core's disposed check is reached. A
        /// second call only sets the flag again.
        /// </summary>
        public void Dispose()
        {
            if (_smtpClient != null)
            {
                _smtpClient.Dispose();
                _smtpClient = null;
            }
            _isDisposed = true;
        }

        /// <summary>
        /// These overloads only fill in defaults (plain text, normal priority, no attachments) and
        /// all end in the overload that takes attachments.
        /// </summary>
        public bool SendMail(string header, string body, params string[] receivers)
        {
            return SendMail(header, body, false, MailPriority.Normal, receivers);
        }

        public bool SendMail(string header, string body, bool isBodyHtml, params string[] receivers)
        {
            return SendMail(header, body, isBodyHtml, MailPriority.Normal, receivers);
        }

        public bool SendMail(string header, string body, bool isBodyHtml = false, MailPriority priority = MailPriority.Normal, params string[] receivers)
        {
            return SendMail(header, body, isBodyHtml, null, priority, receivers);
        }

        public bool SendMail(string header, string body, bool isBodyHtml, IEnumerable<Attachment> attachments, MailPriority priority = MailPriority.Normal, params string[] receivers)
        {
            // Catches a missing Setup or a client released by Dispose. The first attempt starts
            // with retry counter 0 and retrying allowed.
            if (_smtpClient == null) throw new OperationCanceledException("Use first Setup!");


            _log.DebugFormat("Sending Mail to {0}", string.Join("; ", receivers));
            return SendMailCore(header, body, priority, receivers, 0, attachments, isBodyHtml, true);
        }

        /// <summary>
        /// Builds and sends one message; on SmtpFailedRecipientsException it calls itself with the
        /// counter raised by one. Retries run while the counter is below 4, so one call makes at
        /// most five attempts with four 15-second waits. Attempts 0 to 3 may each be followed by a
        /// retry, while a failure on attempt 4 is logged and returns false. Other exception types
        /// are not caught and reach the caller.
        /// </summary>
        private bool SendMailCore(string header, string body, MailPriority priority, string[] receivers,
                                  int retryCounter, IEnumerable<Attachment> attachments = null, bool isBodyHtml = false,
                                  bool allowRetry = true)
        {
            if (!IsSetup) throw new OperationCanceledException("Setup first!");
            if (IsDisposed) throw new ObjectDisposedException("Object is Disposed!");

            try
            {
                using (MailMessage message = new MailMessage())
                {
                    message.From = new MailAddress(_senderAddress, _senderName);
                    message.Subject = header;

                    // On the matching environment every receiver is replaced by one fixed
                    // developer address before filtering runs.
                    if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Marco))
                    {
                        receivers = new string[] { "developer@valreza.example" };
                    }
                    foreach (String receiver in receivers)
                    {
                        // Case-insensitive suffix match against the two company domains. A
                        // filtered receiver is only logged and skipped, so no receivers at all may
                        // be left.
                        if (_filterNonValrezaMails && !receiver.ToUpper().EndsWith("@VALREZA.EXAMPLE") && !receiver.ToUpper().EndsWith("@VALREZA-NET.EXAMPLE"))
                        {
                            _log.WarnFormat("Filtered: {0} by Environment Detection!", receiver);
                            continue;
                        }

                        // MailAddress throws FormatException for a malformed receiver, and this
                        // method does not catch it.
                        MailAddress mailAddress = new MailAddress(receiver);
                        message.To.Add(mailAddress);
                    }
                    message.IsBodyHtml = isBodyHtml;
                    message.Body = body;

                    message.Priority = priority;

                    // The caller's Attachment objects are added as they are; MailMessage.Dispose
                    // disposes them with the message when the using block ends.
                    if (attachments != null)
                    {
                        foreach (Attachment attachment in attachments)
                        {
                            message.Attachments.Add(attachment);
                        }
                    }

                    try
                    {
                        _smtpClient.Send(message);
                    }
                    catch (SmtpFailedRecipientsException sendEx)
                    {
                        // Keep the caller's attachments alive for the next attempt.
                        if (CanRetry(allowRetry, sendEx) && retryCounter < 4)
                        {
                            message.Attachments.Clear();
                        }
                        // The rethrow leaves the using block, disposing the message, and the outer
                        // catch then makes the retry decision.
                        throw;
                    }
                    _log.DebugFormat("Sent E-Mail to {0}", string.Join("; ", message.To));
                }

                return true;
            }
            catch (SmtpFailedRecipientsException ex)
            {
                // CanRetry is evaluated again on the same exception, giving the same verdict the
                // inner catch used to keep or detach the attachments.
                allowRetry = CanRetry(allowRetry, ex);

                if (allowRetry && retryCounter < 4)
                {
                    _log.WarnFormat(ex.Message);
                    // Blocks the calling thread for 15 seconds before each retry.
                    Thread.Sleep(TimeSpan.FromSeconds(15));

                    _log.DebugFormat("Sending RetryNo {0} Mail to {1}", retryCounter, string.Join("; ", receivers));
                    // receivers is the local array, so on the developer environment the
                    // replacement address is what gets passed on. The retry's result becomes this
                    // call's result.
                    return SendMailCore(header, body, priority, receivers, retryCounter + 1, attachments, isBodyHtml, allowRetry);

                }
                _log.Error(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns false when the lower-cased exception message mentions relaying or permissions,
        /// whatever allowRetry is. Otherwise the decision falls to the status codes of the inner
        /// exceptions.
        /// </summary>
        private static bool CanRetry(bool allowRetry, SmtpFailedRecipientsException ex)
        {
            string msg = ex.Message.ToLower();
            if (msg.Contains("unable to relay") || msg.Contains("permissions"))
            {
                return false;
            }
            List<SmtpStatusCode> smtpStatusCodes = GetSmtpStatusCodes(ex);
            allowRetry = CanRetry(smtpStatusCodes, allowRetry);
            return allowRetry;
        }

        /// <summary>
        /// Keeps allowRetry unchanged only while every code is MailboxBusy, MailboxUnavailable or
        /// ServiceNotAvailable. SyntaxError and BadCommandSequence leave the switch through break
        /// and reach the assignment after it, while the default case sets false itself. Example:
        /// MailboxBusy plus SyntaxError gives false, and an empty list returns allowRetry as passed
        /// in.
        /// </summary>
        private static bool CanRetry(List<SmtpStatusCode> smtpStatusCodes, bool allowRetry)
        {
            foreach (SmtpStatusCode statusCodesEntry in smtpStatusCodes)
            {
                switch (statusCodesEntry)
                {
                    case SmtpStatusCode.MailboxBusy:
                        // retry 
                        continue;
                    case SmtpStatusCode.MailboxUnavailable:
                        // retry 
                        continue;
                    case SmtpStatusCode.ServiceNotAvailable:
                        // retry 
                        continue;

                    case SmtpStatusCode.SyntaxError:
                    case SmtpStatusCode.BadCommandSequence:
                        // do not retry
                        break;

                    default:
                        // do not retry
                        allowRetry = false;
                        continue;
                }
                allowRetry = false;

            }
            return allowRetry;
        }

        /// <summary>
        /// Collects the StatusCode of each inner SmtpException in order, one entry per inner
        /// exception.
        /// </summary>
        private static List<SmtpStatusCode> GetSmtpStatusCodes(SmtpFailedRecipientsException ex)
        {
            List<SmtpStatusCode> statusCodes = new List<SmtpStatusCode>();
            int index;
            for (index = 0; index < ex.InnerExceptions.Length; index++)
            {
                SmtpException e = ex.InnerExceptions[index];
                SmtpStatusCode errorCode = e.StatusCode;
                statusCodes.Add(errorCode);
            }
            return statusCodes;
        }

        /// <summary>
        /// Passes normal priority and no regular attachments; the inline attachments become images
        /// embedded in the HTML view.
        /// </summary>
        public bool SendHtmlMail(string header, string body, IEnumerable<Attachment> inlineAttachments = null, params string[] receivers)
        {
            return SendHtmlMail(header, body, MailPriority.Normal, inlineAttachments, receivers);
        }

        public bool SendHtmlMail(string header, string body, MailPriority priority = MailPriority.Normal, IEnumerable<Attachment> inlineAttachments = null, params string[] receivers)
        {
            return SendHtmlMail(header, body, null, priority, inlineAttachments, receivers);
        }

        public bool SendHtmlMail(string header, string body, IEnumerable<Attachment> attachments, MailPriority priority = MailPriority.Normal, IEnumerable<Attachment> inlineAttachments = null, params string[] receivers)
        {
            if (_smtpClient == null) throw new OperationCanceledException("Use first Setup!");


            _log.DebugFormat("Sending Mail to {0}", string.Join("; ", receivers));
            return SendHtmlMailCore(header, body, priority, receivers, 0, attachments, inlineAttachments, true);
        }

        /// <summary>
        /// Same retry scheme as SendMailCore, at most five attempts with 15-second waits. Here,
        /// though, the body is set both as Body and inside an HTML alternate view with inline
        /// images. A message with no receivers left after filtering returns false without sending
        /// or retrying.
        /// </summary>
        private bool SendHtmlMailCore(string header, string htmlBody, MailPriority priority, string[] receivers,
                                      int retryCounter, IEnumerable<Attachment> attachments = null, IEnumerable<Attachment> inlineAttachments = null,
                                      bool allowRetry = true)
        {
            if (!IsSetup) throw new OperationCanceledException("Setup first!");
            if (IsDisposed) throw new ObjectDisposedException("Object is Disposed!");

            try
            {
                using (MailMessage message = new MailMessage())
                {
                    message.From = new MailAddress(_senderAddress, _senderName);
                    message.Subject = header;

                    if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Marco))
                    {
                        receivers = new string[] { "developer@valreza.example" };
                    }
                    // Recomputed on every attempt, unlike the field, and also true on supporter
                    // PCs.
                    bool filterNonValrezaMails = DebugTools.IsValrezaPC() || Debugger.IsAttached ||
                                                 DebugTools.IsTestPC() || DebugTools.IsDemoPC() ||
                                                 DebugTools.IsSupporterPC();

                    foreach (String receiver in receivers)
                    {
                        if (filterNonValrezaMails && !receiver.ToUpper().EndsWith("@VALREZA.EXAMPLE") && !receiver.ToUpper().EndsWith("@VALREZA-NET.EXAMPLE"))
                        {
                            _log.WarnFormat("Filtered: {0} by Environment Detection!", receiver);
                            continue;
                        }
                        MailAddress mailAddress = new MailAddress(receiver);
                        message.To.Add(mailAddress);
                    }
                    if (!message.To.Any())
                    {
                        _log.WarnFormat("No Mail-Receivers to send to!");
                        return false;
                    }

                    message.IsBodyHtml = true;
                    message.Body = htmlBody;

                    message.Priority = priority;

                    if (attachments!=null)
                    {
                        foreach (Attachment attachment in attachments)
                        {
                            message.Attachments.Add(attachment);
                        }
                    }

                    // Each inline attachment gets a new GUID as content ID and an img tag pointing
                    // at cid plus that GUID, appended after the body. With two attachments,
                    // inlineSrc holds two tags, each preceded by two line breaks. The
                    // LinkedResource reads the attachment's own ContentStream, and the attachment
                    // itself is not added to the message.
                    string inlineSrc = string.Empty;
                    List<LinkedResource> inlineResources = new List<LinkedResource>();
                    if (inlineAttachments != null)
                    {
                        foreach (Attachment attachment in inlineAttachments)
                        {
                            string inlineKey = Guid.NewGuid().ToString();
                            string inlineSrcEntry = string.Format(@"<br><br><img src=""cid:{0}"">", inlineKey);
                            inlineSrc += inlineSrcEntry;

                            var linkedResource = new LinkedResource(attachment.ContentStream, attachment.ContentType);
                            linkedResource.ContentId = inlineKey;
                            attachment.ContentDisposition.Inline = true;
                            inlineResources.Add(linkedResource);
                        }
                    }


                    // Wraps the body and image tags in html and body elements; the cid references
                    // resolve against the linked resources attached to this view.
                    var avHtml = AlternateView.CreateAlternateViewFromString($"<html><body>{htmlBody}{inlineSrc}</body></html>", null, "text/html");
                    foreach (var linkedResource in inlineResources)
                    {
                        avHtml.LinkedResources.Add(linkedResource);
                    }
                    message.AlternateViews.Add(avHtml);


                    try
                    {
                        _smtpClient.Send(message);
                    }
                    catch (SmtpFailedRecipientsException sendEx)
                    {
                        // Keep the caller's attachments and inline streams alive for the next attempt.
                        if (CanRetry(allowRetry, sendEx) && retryCounter < 4)
                        {
                            message.Attachments.Clear();
                            avHtml.LinkedResources.Clear();
                        }
                        throw;
                    }
                    _log.DebugFormat("Sent E-Mail to {0}", string.Join("; ", message.To));
                }

                return true;
            }
            catch (SmtpFailedRecipientsException ex)
            {
                allowRetry = CanRetry(allowRetry, ex);

                if (allowRetry && retryCounter < 4)
                {
                    _log.WarnFormat(ex.Message);

                    Thread.Sleep(TimeSpan.FromSeconds(15));

                    _log.DebugFormat("Sending RetryNo {0} Mail to {1}", retryCounter, string.Join("; ", receivers));
                    // A failed retry returns false here without logging again; only the deepest
                    // failing attempt logs through Error.
                    if (SendHtmlMailCore(header, htmlBody, priority, receivers, retryCounter + 1, attachments, inlineAttachments, allowRetry))
                    {
                        return true;
                    }

                }
                else
                {
                    _log.Error(ex.Message);
                }
            }

            return false;
        }
    }
}
