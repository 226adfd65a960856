/*
 * Sends notification e-mails over SMTP, taking the on/off switch, the subject prefix, the
 * receivers and the server settings from the default profile's custom settings. The short public
 * SendMail overloads funnel into the one that takes an external client number. That overload
 * resolves receivers through GetReceivers when none are passed, chooses either the built-in server
 * settings or the profile's own, and hands everything to SendMailCore. SendMailCore builds the
 * sender name, cuts long plain-text bodies, appends a machine footer, applies the prefix and
 * product-name placeholder, sends through MailSender and records the attempt with WriteMailToLog.
 * The profile is cached in a static field shared by all instances, and SendMailHtml is a separate
 * path that takes every setting from its caller.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Mail;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Mail;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;

namespace valreza.Learning.Core.Services
{
    public class MailService : ServiceBase.ServiceBase, IMailService
    {
        #region Fields

        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(MailService));
        #endregion Fields

        #region Properties

        /// <summary>
        /// Cleared at the start of the SendMailCore overload that takes the prefix, and set only
        /// when that path throws. A send that merely returns false leaves it empty.
        /// </summary>
        public string LastError { get; protected set; } = "";
        #endregion Properties

        #region Methods

        #region Public methods
        /// <summary>
        /// Static, so it is shared by every instance and thread. Only TryGetProfile writes it, and
        /// only with a non-null profile.
        /// </summary>
        private static Profile _lastKownProfile = null;
        public bool SendMail(
            string header,
            string text,
            bool appendSenderDetails = true,
            MailPriority mailPriority = MailPriority.Normal
            )
        {
            // MailCategory.Valreza_Development is neither Enduser nor Administrator. GetReceivers
            // therefore reads no receiver settings for this overload and ends at its machine-based
            // fallback address.
            return SendMail(header, MailCategory.Valreza_Development, text, appendSenderDetails, mailPriority);
        }
        public bool SendMail(
            string header,
            string mailCategory,
            string text,
            bool appendSenderDetails = true,
            MailPriority mailPriority = MailPriority.Normal
            )
        {
            // The null here is the attachment array, and the call lands in the overload that takes
            // attachments.
            return this.SendMail(header, mailCategory, text, null, appendSenderDetails, mailPriority);
        }
        public bool SendMail(
            string header,
            string mailCategory,
            string text,
            Attachment[] attachments,
            bool appendSenderDetails = true,
            MailPriority mailPriority = MailPriority.Normal
            )
        {
            // The null is the receiver list. The empty list then makes the main overload resolve
            // receivers from the profile by category.
            return this.SendMail(header, mailCategory, text, null, attachments, appendSenderDetails, mailPriority);
        }
        public bool SendMail(SendMailContainer sendMailContainer)
        {
            // Every container field is passed through unchanged, including its own Receivers and
            // ExternalClientNumber.
            if (sendMailContainer == null) throw new ArgumentNullException("sendMailContainer");
            return this.SendMail(
                sendMailContainer.Header,
                sendMailContainer.Category,
                sendMailContainer.ExternalClientNumber,
                sendMailContainer.Content,
                sendMailContainer.Receivers,
                sendMailContainer.Attachments,
                sendMailContainer.AppendSenderDetails,
                sendMailContainer.MailPriority
                );
        }
        public bool SendMail(
            string header,
            string mailCategory,
            string text,
            List<string> receivers,
            Attachment[] attachments,
            bool appendSenderDetails = true,
            MailPriority mailPriority = MailPriority.Normal
            )
        {
            // Passes an empty external client number, which GetReceivers hands on to
            // GetCustomSettingValueForClientOrGlobal.
            return this.SendMail(header, mailCategory, string.Empty, text, receivers, attachments, appendSenderDetails, mailPriority);
        }
        public bool SendMail(
            string header,
            string mailCategory,
            string externalClientNumber,
            string text,
            List<string> receivers,
            Attachment[] attachments,
            bool appendSenderDetails = true,
            MailPriority mailPriority = MailPriority.Normal
            )
        {

            // Later steps call Contains, Length and Replace on the body, so null is turned into an
            // empty body here.
            if (text == null)
            {
                text = string.Empty;
            }

            // On every call the default profile is fetched again. The static copy is used only
            // when that lookup throws.
            Profile lastKownProfile = this.TryGetProfile();

            //#1 Config
            var disableMails = lastKownProfile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Disable_Mails,
                false
                );

            // When this switch is on, the call returns false before any receiver or server
            // settings are read.
            if (disableMails == true)
            {
                _log.InfoFormat("Mails are Disabled by Profile!");
                return false;
            }

            // The prefix is only passed along here. SendMailCore adds it in front of the header
            // unless the header already starts with it.
            var prefix = lastKownProfile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Mail_Prefix,
                "CaptureThis! - "
                );

            // Receivers passed by the caller are used exactly as given. Only a null or empty list
            // is built from the profile.
            if (receivers == null || receivers.Count == 0)
            {
                receivers = MailService.GetReceivers(lastKownProfile, mailCategory, externalClientNumber);
            }

            string hostname;
            int port;
            bool useSSL;
            string username;
            string password;
            string senderAddress;

            // The built-in server settings apply unless the profile sets Mail_UseValreza to false.
            bool useValrezaExchange = lastKownProfile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Mail_UseValreza,
                true
                );

            if (useValrezaExchange)
            {
                port = 25;
                username = "<smtp-username>";
                password = "<smtp-password>";
                useSSL = true;

                bool isTestSystem = true;

                // isTestSystem is set to true just above, so the first of the two host names is
                // the one chosen.
                hostname = isTestSystem ? "smtp.mailhost.example" : "smtp.valreza.net";

                //Update 2017-02-10: From Now on valreza.net is the Mail Domain...
                senderAddress = "noreply@valreza.net";
            }
            else
            {
                // This has no default, so an absent setting reaches the empty-hostname check
                // further down and the call returns false.
                hostname = lastKownProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.Mail_Hostname
                    );

                port = lastKownProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.Mail_Port,
                    25
                    );

                useSSL = lastKownProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.Mail_UseSSL,
                    false
                    );

                username = lastKownProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.Mail_Username
                    );

                password = lastKownProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.Mail_Password
                    );

                senderAddress = lastKownProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.Mail_SenderAddress,
                    "noreply@valreza.net"
                );

                // A setting that exists but is blank does not get the default from
                // GetCustomSettingValue. This line covers that case.
                if (string.IsNullOrWhiteSpace(senderAddress)) senderAddress = "noreply@valreza.net";

                // This reduces to: a debugger is attached, or this is an Valreza, demo or test PC
                // or the automated test server, or licensing is off. In those cases only the
                // listed hosts may be used, compared case-sensitively.
                if (!(!Debugger.IsAttached && !DebugTools.IsValrezaPC() && !DebugTools.IsDemoPC() && !DebugTools.IsTestPC() && !DebugCTTools.IsAutomatedTestServer()) || !LicensingCounterHelper.UseLicensing())
                {
                    var allowedServers = new List<string> {
                        "smtp.mailhost.example",
                        "smtp.valreza.net",
                        "smtp.valreza.de",
                        "smtp.valreza.org",
                        "smtp.valreza.com" };

                    // Returns false without sending, after an optional debugger break and a
                    // warning.
                    if (!allowedServers.Contains(hostname))
                    {
                        string msg = "Senden von Emails mit nicht VALREZA Servern ist deaktiviert!";
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
                        _log.WarnFormat(msg);
                        return false;
                    }
                }

            }


            // Reached on both branches, but only the profile branch can leave the host name empty.
            if (string.IsNullOrWhiteSpace(hostname))
            {
                _log.WarnFormat("No Hostname for Mail defined!");
                return false;
            }

            // Adds the profile display name in front of the header once. For a display name
            // "Sales" and the header "Import failed", the result is "Sales: Import failed".
            // SendMailCore may then add the prefix in front of that.
            if (lastKownProfile != null && !header.StartsWith(lastKownProfile.DisplayName))
            {
                header = string.Format("{0}: {1}", lastKownProfile.DisplayName, header);
            }

            // This resolves to the public overload with attachments, which goes straight to
            // SendMailCore.
            var result = SendMail(header, text, receivers, password, hostname, senderAddress, port, username, useSSL, prefix, attachments, appendSenderDetails, mailPriority);

            return result;

        }

        /// <summary>
        /// Asks the service factory for the default profile on each call. A non-null result is
        /// stored in the static cache. If the lookup returns null, that null is returned while the
        /// cache stays as it was. Only when the lookup throws is the cached profile returned, which
        /// is still null if no lookup has ever succeeded.
        /// </summary>
        private Profile TryGetProfile()
        {
            Profile lastKownProfile = _lastKownProfile;
            try
            {
                IProfileService profileService = base.ServiceFactory.Get<IProfileService>();
                lastKownProfile = profileService.GetDefaultProfile();

                if (lastKownProfile != null)
                    _lastKownProfile = lastKownProfile;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return lastKownProfile;
        }

        public bool SendMail(
            string header,
            string text,
            List<string> receivers,
            string password,
            string hostname,
            string senderAddress,
            int port,
            string username,
            bool useSSL,
            string prefix,
            bool appendSenderDetails = true,
            MailPriority mailPriority = MailPriority.Normal
            )
        {
            // Forwards with no attachments, keeping the remaining arguments in the same order.
            return SendMail(header, text, receivers, password, hostname, senderAddress, port, username, useSSL, prefix,null, appendSenderDetails, mailPriority);
        }

        public bool SendMail(
            string header,
            string text,
            List<string> receivers,
            string password,
            string hostname,
            string senderAddress,
            int port,
            string username,
            bool useSSL,
            string prefix,
            Attachment[] attachments,
            bool appendSenderDetails = true,
            MailPriority mailPriority = MailPriority.Normal,
            bool isHTML = false
            )
        {
            // The two SendMailCore overloads are told apart by parameter order. Because receivers
            // come third here, this call goes to the overload that adds the footer, the prefix and
            // the mail log.
            return this.SendMailCore(header, text, receivers,
                password, hostname, senderAddress, port, username, useSSL,
                prefix, attachments, appendSenderDetails, mailPriority, isHTML);
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// A leaner send path: it applies no footer, prefix, length cut, placeholder or file log.
        /// It adds TLS 1.2, sends, and logs an error line when sending fails or throws. Callers
        /// must pass a non-null receivers list, because the error paths join it as well.
        /// </summary>
        private bool SendMailCore(
            List<string> receivers,
            string header,
            string text,
            Attachment[] attachments,
            string senderAddress,
            string senderName,
            string hostname,
            int port,
            string username,
            string password,
            MailPriority mailPriority = MailPriority.Normal,
            bool useSSL = true,
            bool isHTML = false
            )
        {
            try
            {
                using (MailSender mailsender = new MailSender())
                {
                    mailsender.Setup(
                        senderAddress: senderAddress,
                        senderName: senderName,
                        hostname: hostname,
                        port: port,
                        ssl: useSSL,
                        username: username,
                        password: password
                        );

                    // OR-ing the flag keeps protocols that are already enabled. The setting is
                    // process-wide, so it affects all later ServicePointManager connections, not
                    // just this mail.
                    System.Net.ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

                    var mailsent = mailsender.SendMail(header, text, isHTML, attachments, mailPriority, receivers.ToArray());
                    if (!mailsent)
                    {
                        _log.ErrorFormat("Failed to send Mail: [{0}] {1} to {2}", header, text, string.Join(";", receivers));
                    }
                    return mailsent;
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Failed to send Mail: [{0}] {1} to {2}", header, text, string.Join(";", receivers));
                _log.Error(ex);
                return false;

            }
        }


        /// <summary>
        /// Main send path. Any exception, including one from a null receivers list or a null
        /// header, becomes a false result with LastError set. A second attempt to write to the log
        /// is also made then.
        /// </summary>
        private bool SendMailCore(
            string header,
            string text,
            List<string> receivers,
            string password,
            string hostname,
            string senderAddress,
            int port,
            string username,
            bool useSSL,
            string prefix,
            Attachment[] attachments,
            bool appendSenderDetails = true,
            MailPriority mailPriority = MailPriority.Normal,
            bool isHTML = false
            )
        {
            try
            {
                this.LastError = "";

                // The cleaned process name is used twice: in the sender name and in the footer.
                string process = GetProcessName();


                // Read again here for the product name and the footer's profile display name,
                // independent of the profile used by the caller.
                Profile profile = TryGetProfile();

                string defaultProductName = "CaptureThis!";
                string productName = profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.ProductName,
                    defaultProductName
                    );

                // For product "X", process "CAPTURE.SERVICE" and machine "PC1", the sender name is
                // "X (CAPTURE.SERVICE) on PC1".
                string senderName = (productName + " (" + process + ") on " + EnvironmentTools.MachineName).Trim();

                using (MailSender mailsender = new MailSender())
                {
                    // MailSender.Setup always receives a sender. A blank one is replaced by the
                    // fixed fallback address, and a warning is logged.
                    if (string.IsNullOrWhiteSpace(senderAddress))
                    {
                        senderAddress = "noreply@valreza.net";
                        _log.WarnFormat("Absender nicht definiert! Es wird {0} verwendet", senderAddress);
                    }

                    mailsender.Setup(
                        senderAddress: senderAddress,
                        senderName: senderName,
                        hostname: hostname,
                        port: port,
                        ssl: useSSL,
                        username: username,
                        password: password
                        );

                    // Any body containing "<body>" is sent as HTML, even if the caller passed
                    // false.
                    if (!isHTML) {
                        isHTML = text.Contains("<body>"); 
                    }

                    if (!isHTML)
                    {
                        // Only plain-text bodies are cut. A 30000-character body keeps its first
                        // 25000 characters plus the marker text.
                        if (text.Length > 25000)
                        {
                            text = text.Substring(0, 25000) + " ... abgeschnitten ...";
                        }
                    }


                    // The footer is appended after the cut, so it always survives in full.
                    if (appendSenderDetails)
                    {
                        string profileDisplayname = profile != null ? profile.DisplayName : string.Empty;
                        text = AppendFooter(text, process, isHTML, profileDisplayname);
                    }

                    // The check keeps the prefix from being added twice when a header that already
                    // carries it is sent again.
                    if (!string.IsNullOrWhiteSpace(prefix) && !header.StartsWith(prefix))
                    {
                        header = string.Format("{0}{1}", prefix, header);
                    }

                    #region Replace Productname
                    // The body placeholder is replaced whatever the product name is. The header
                    // placeholder is replaced only in the next block, that is, only when the
                    // product name differs from the default.
                    if (text.Contains("<!-- PRODUCTNAME -->"))
                    {
                        text = text.Replace("<!-- PRODUCTNAME -->", productName);
                    }

                    if (productName != defaultProductName)
                    {
                        _log.InfoFormat("Change Produktname to {0}", productName);
                        text = text.Replace("<!-- PRODUCTNAME -->", productName);
                        header = header.Replace("<!-- PRODUCTNAME -->", productName);
                    }
                    #endregion

                    if (_log.IsInfoEnabled) _log.InfoFormat("Send Mail '{0}' to {1}", header, string.Join(";", receivers));

                    System.Net.ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

                    // This replaces any callback already set for the whole process. It then
                    // accepts only server certificates with no policy errors.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback =
                        new System.Net.Security.RemoteCertificateValidationCallback(
                            (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None
                        );

                    // MailSender gets a fresh array copy of the receivers list.
                    var mailsent = mailsender.SendMail(header, text, isHTML, attachments, mailPriority, receivers.ToArray());
                    if (!mailsent)
                    {                       
                        _log.ErrorFormat("Failed to send Mail: [{0}] {1} to {2}", header, text, string.Join(";", receivers));
                        // Both outcomes are logged in full, with the body included, then written
                        // to a mail log file and to the system log.
                        this.WriteMailToLog(header, text, isHTML, receivers, mailsent, "failed");
                    }
                    else
                    {
                        _log.InfoFormat("Send Mail: [{0}] {1} to {2}", header, text, string.Join(";", receivers));
                        this.WriteMailToLog(header, text, isHTML, receivers, mailsent, "successful");
                    }

                    return mailsent;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);

                string message = "Failed to send Mail: [" + header + "] " + text + " to " + string.Join(";", receivers) + " " + ex.Message;

                this.LastError = message;
                _log.Error((object)message);
                this.WriteMailToLog(header, text, isHTML, receivers, false, ex.Message);

                // Only interactive sessions get the failure message on the console as well.
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(message);
                }
                return false;
            }
        }

        /// <summary>
        /// Writes one file per call to the log directory, named from the current time in the
        /// default log format and ending in ".mail-txt". It then inserts the same text into
        /// ISystemLogService under the "SendMail" key. Any failure is logged and swallowed, so
        /// logging never changes the send result.
        /// </summary>
        private void WriteMailToLog(string header, string text, bool isHtml, List<string> receivers, bool sendMail, string statusMessage)
        {
            try
            {
                string logpath = valreza.AF.Common.Logging.LogHelper.GetLogDirectory();
                string datetimestr = DateTime.Now.ToStringByDefaultLogFormat();

                string logfile = System.IO.Path.Combine(logpath, "Mail_" + datetimestr + ".mail-txt");


                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Header: " + header);
                sb.AppendLine("Receiver: " + string.Join(";", receivers));
                sb.AppendLine(string.Format("Body-IsHtml: {0}",isHtml));
                sb.AppendLine("Body:");
                sb.AppendLine(text ?? "");
                sb.AppendLine(string.Format("SendMail: {0}", sendMail));
                sb.AppendLine("Status: " + statusMessage);
                string logtext = sb.ToString();

                File.WriteAllText(logfile, logtext);

                // Resolved through the static kernel instead of the service factory used elsewhere
                // in the class.
                IoC_Kernel.Kernel.Instance.Get<ISystemLogService>().Insert("SendMail", logtext, "Debug");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Builds one line describing the machine, domain, process, assembly version, build time
        /// and optional profile. It puts that line into the body in one of three ways. Errors are
        /// logged, and the text is returned as it stands at that point.
        /// </summary>
        private string AppendFooter(string text, string process, bool isHTML, string profileDisplayname)
        {
            try
            {
                string version = GetAssemblyVersion();
                string linkertime = BuildDateTool.RetrieveLinkerTimestamp().ToString("yyyy.MM.dd HH:mm");
                string system = string.Format("MachineName:{0} Domain:{1} Process:{2} Version:{3} Builddate:{4}",
                    EnvironmentTools.MachineName,
                    EnvironmentTools.DomainName,
                    process,
                    version,
                    linkertime
                    );

                if (!string.IsNullOrWhiteSpace(profileDisplayname))
                {
                    system += " Profile: " + profileDisplayname;
                }

                // The executable path is added only on the company PC that IsCurrentPc checks for
                // with CompanyPc.MM.
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.MM))
                {
                    system += " EXE: " + ApplicationExecutableHelper.Executable;
                }

                // A body that carries the placeholder gets the machine line at that spot and
                // nothing appended at the end.
                if (text.Contains("<!-- MACHINEINFO -->"))
                {
                    text = text.Replace("<!-- MACHINEINFO -->", system);
                    return text;
                }

                // For HTML the machine line is added as an HTML comment, so readers of the
                // rendered mail do not see it.
                if (isHTML)
                {
                    text += Environment.NewLine;
                    text += @"<!-- " + system + @" -->" + Environment.NewLine;
                }
                else
                {
                    text += Environment.NewLine + Environment.NewLine;
                    // PadRight pads the whole body, not a separate line. With a short body of 12
                    // characters and an 80-character limit, 68 dashes follow it. A body already 80
                    // characters or longer (or longer than the machine line) gets no dashes at
                    // all.
                    string footer = text.PadRight(Math.Max(80, system.Length), '-');
                    text = footer + Environment.NewLine;
                    text += system + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return text;
        }

        private string GetAssemblyVersion()
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // Reads the file version attribute of the assembly that holds this service, not
                // that of the entry executable.
                var attrib = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true).FirstOrDefault() as AssemblyFileVersionAttribute;

                if (attrib != null)
                {
                    // The string is parsed as System.Version, so "1.2.3" stays "1.2.3". A value
                    // that cannot be parsed throws and ends in the "?" result.
                    System.Version version = new System.Version(attrib.Version);
                    return version.ToString();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return "?";
        }

        /// <summary>
        /// Collects addresses from the profile by category and client, filters them on developer
        /// and test machines, and falls back to one machine-dependent address when none remain.
        /// Duplicates are removed at the end, using exact, case-sensitive comparison.
        /// </summary>
        private static List<string> GetReceivers(
            Profile profile,
            string mailCategory,
            string externalClientNumber
        )
        {
            List<string> receivers = new List<string>();

            // Only these two categories read receiver settings. Each one adds its own list first
            // and the global list second.
            if (mailCategory == MailCategory.Enduser || mailCategory == MailCategory.Administrator)
            {
                if (mailCategory == MailCategory.Enduser)
                {
                    var endUserMails = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.Mail_ReceiverEnduser,
                        string.Empty,
                        externalClientNumber
                        );
                    AppendToReceivers(receivers, endUserMails);
                }

                if (mailCategory == MailCategory.Administrator)
                {
                    var adminMails = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.Mail_ReceiverAdmin,
                        string.Empty,
                        externalClientNumber
                        );
                    AppendToReceivers(receivers, adminMails);
                }

                var globalMails = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.Mail_ReceiverGobal,
                        string.Empty,
                        externalClientNumber
                        );
                        
                 AppendToReceivers(receivers, globalMails);
            }
            else
            {
                // Every other category starts with an empty list, so it always ends in the
                // fallback below.
                _log.InfoFormat("MailCategory {0} wird nur an Valreza versendet!", mailCategory);
            }

            // This reduces to: a debugger is attached, or this is an Valreza PC, or the automated
            // test server. Such runs keep only receivers containing "VALREZA." in any case.
            if (!(!Debugger.IsAttached && !DebugTools.IsValrezaPC()) || DebugCTTools.IsAutomatedTestServer())
            {
                receivers = receivers.Where(x => x.ToUpper().Contains("VALREZA.")).ToList();
            }

            // An empty list is never returned, even after filtering: one fallback address is
            // chosen by machine, tested in this order.
            if (receivers.Count == 0)
            {
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.MM))
                {
                    receivers.Add("developer.one@valreza.de");
                }
                else if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.HH))
                {
                    receivers.Add("qs@valreza.de");
                }
                else if (EnvironmentTools.MachineName.ToUpper().StartsWith("TESTRECHNER"))
                {
                    receivers.Add("qs@valreza.de");
                }
                else if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.TS))
                {
                    receivers.Add("developer.two@valreza.de");
                }
                else
                {
                    //Kundenrechner:
                    receivers.Add("logging4CaptureThis@valreza.de");
                }
            }

            receivers = receivers.Distinct().ToList();

            return receivers;
        }

        private static void AppendToReceivers(List<string> receivers, string receiverString)
        {
            if (!string.IsNullOrWhiteSpace(receiverString))
            {
                string[] mails = receiverString.Split(';', ',');

                // On an Valreza PC or under a debugger, addresses outside the listed domains are
                // dropped while the list is built.
                bool isDeveloperModus = DebugTools.IsValrezaPC() || Debugger.IsAttached;

                foreach (var mail in mails)
                {
                    if (!string.IsNullOrWhiteSpace(mail))
                    {
                       
                        if (isDeveloperModus == true)
                        {
                            if (!IsValrezaDomain(mail)) continue;
                        }
                     
                        receivers.Add(mail);
                    }
                }
            }
        }

        /// <summary>
        /// Compares upper-case suffixes, so the test ignores case. It accepts exactly the five
        /// listed domains.
        /// </summary>
        private static bool IsValrezaDomain(string email)
        {
            string t = email.ToUpper();

            return t.EndsWith("@VALREZA.DE")
                || t.EndsWith("@VALREZA.NET")
                || t.EndsWith("@VALREZA.ORG")
                || t.EndsWith("@VALREZA.IO")
                || t.EndsWith("@VALREZA.COM");
        }

        private static string GetProcessName()
        {
            string process;
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                process = currentProcess.ProcessName.ToUpper();
                // "VSHOST" must be removed before "HOST", or "VS" would remain. For example,
                // "valreza.Capture.Service" becomes "CAPTURE.SERVICE".
                process = process.Replace("VALREZA", "").Replace("WORKFLOW", "").Replace("SERVICES", "")
                    .Replace("VSHOST", "").Replace("HOST", "").Trim('.');
            }
            catch (Exception)
            {
                // If the process cannot be read, the default product name stands in as the process
                // name.
                process = "CaptureThis!";
            }

            return process;
        }

        /// <summary>
        /// A separate HTML send path that reads no profile. Unlike SendMailCore, it sets neither
        /// TLS nor a certificate callback, does not set LastError, and writes no mail log. On
        /// failure it returns false after logging the exception.
        /// </summary>
        public bool SendMailHtml(
          string header,
          string text,
          List<string> receivers,
          string password,
          string hostname,
          string senderAddress,
          int port,
          string username,
          bool useSSL,
          string prefix,
          Attachment[] attachments,
          Attachment[] inlineAttachments,
          string senderName,
          bool appendSenderDetails = true,
          MailPriority mailPriority = MailPriority.Normal
        )
        {
            try
            {
                string process = GetProcessName();

                using (MailSender mailsender = new MailSender())
                {
                    if (string.IsNullOrWhiteSpace(senderAddress))
                    {
                        // This path has its own fallback sender literal, independent of the one
                        // used in SendMailCore.
                        senderAddress = "noreply@valreza.de";
                    }

                    mailsender.Setup(
                        senderAddress: senderAddress,
                        senderName: senderName,
                        hostname: hostname,
                        port: port,
                        ssl: useSSL,
                        username: username,
                        password: password
                        );

                    // Here the cut also applies to HTML bodies, and it happens before the footer
                    // is added.
                    if (text.Length > 25000)
                    {
                        text = text.Substring(0, 25000) + " ... abgeschnitten ...";
                    }

                    if (appendSenderDetails)
                    {
                        // The footer is always added in HTML form, and with no profile name.
                        text = AppendFooter(text, process, true, "");
                    }

                    if (!string.IsNullOrWhiteSpace(prefix) && !header.StartsWith(prefix))
                    {
                        header = string.Format("{0}{1}", prefix, header);
                    }

                    // Removes the ".vshost" part that process-derived text can carry, matching
                    // only that exact lower-case spelling.
                    header = header.Replace(".vshost", "");

                    var mailsent = mailsender.SendHtmlMail(header, text,
                                                attachments, mailPriority,
                                                inlineAttachments,
                                                receivers.ToArray());

                    return mailsent;

                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }
        #endregion Private methods

        #endregion Methods
    }
}
