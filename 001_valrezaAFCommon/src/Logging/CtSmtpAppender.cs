/*
 * Mails log events through log4net's SMTP appender and holds back repeated messages. Before each
 * send the subject is filled in with project, process, machine, domain and version. SendBuffer
 * checks every event's message text against a static dictionary shared by all instances. If any
 * text was mailed within EmailProperties.ResendErrorsAfter, the whole buffer is skipped. Otherwise
 * each text is stamped with the current time, old entries are pruned, and the base class sends.
 */
using log4net.Appender;
using log4net.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using log4net.Util;

namespace valreza.AF.Common.Logging
{
    public class CtSmtpAppender : SmtpAppender
    {
        /// <summary>
        /// Maps message text to the time it was last mailed; SendBuffer reads and writes it only
        /// inside a lock on the dictionary itself.
        /// </summary>
        public static readonly Dictionary<string, DateTime> LastSendErrorTexts =
            new Dictionary<string, DateTime>();

        protected override void SendEmail(string messageBody)
        {
            PrepareSubject();
            base.SendEmail(messageBody);
        }

        protected override void SendBuffer(LoggingEvent[] events)
        {
            PrepareSubject();
            lock (LastSendErrorTexts)
            {
                foreach (var loggingEvent in events)
                {
                    if (loggingEvent != null && loggingEvent.MessageObject != null)
                    {
                        var messageObject = loggingEvent.MessageObject.ToString();
                        if (LastSendErrorTexts.ContainsKey(messageObject))
                        {
                            // With the default four hours, a text stamped at 10:00 blocks a buffer
                            // at 13:00 (14:00 > 13:00) but not one at 14:30.
                            if (LastSendErrorTexts[messageObject].Add(EmailProperties.ResendErrorsAfter) > DateTime.Now)
                            {
                                // One recently mailed message drops the whole buffer, including
                                // events that were never sent; nothing in it is stamped.
                                return;
                            }
                        }
                    }
                }

                // Runs only when no text was blocked; a text repeated inside one buffer simply
                // ends up with one entry.
                foreach (var loggingEvent in events)
                {
                    if (loggingEvent != null && loggingEvent.MessageObject != null)
                    {
                        LastSendErrorTexts[loggingEvent.MessageObject.ToString()] = DateTime.Now;
                    }
                }

                CleanupSendedMails(LastSendErrorTexts, 8);
            }

            // The base send happens after the lock is released, so other threads checking the
            // dictionary do not wait on the mail server.
            base.SendBuffer(events);
        }

        private void CleanupSendedMails(Dictionary<string, DateTime> lastSendErrorTexts, int maxHoldTimeInHours)
        {
            // Any exception during pruning is swallowed, so cleanup cannot stop the mail from
            // being sent.
            try
            {
                // With 8 passed in, a text mailed nine hours ago is forgotten.
                var minDateToHold = DateTime.Now.AddHours(maxHoldTimeInHours * -1);
                foreach (var key in lastSendErrorTexts.Where(lastSendErrorText => lastSendErrorText.Value < minDateToHold)
                    .Select(lastSendErrorText => lastSendErrorText.Key).ToList())
                {
                    lastSendErrorTexts.Remove(key);
                }

                //entferne alle älteren einträge wenn liste grösser als 1000
                int itemHoldMaximum = 1000;
                // With 1003 entries left, the three with the earliest timestamps are removed.
                if (lastSendErrorTexts.Count > itemHoldMaximum)
                {
                    var keys = lastSendErrorTexts.OrderBy(lastSendErrorText => lastSendErrorText.Value).Take(lastSendErrorTexts.Count - itemHoldMaximum).Select(lastSendErrorText => lastSendErrorText.Key).ToList();
                    foreach (var key in keys)
                    {
                        lastSendErrorTexts.Remove(key);
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        protected override void SendFromBuffer(LoggingEvent firstLoggingEvent, CyclicBuffer buffer)
        {
            base.SendFromBuffer(firstLoggingEvent, buffer);
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            base.Append(loggingEvent);
        }

        protected override void Append(LoggingEvent[] loggingEvents)
        {
            base.Append(loggingEvents);
        }

        public override void Flush()
        {
            base.Flush();
        }

        protected virtual void PrepareSubject()
        {
            // An empty subject gets a default with four placeholders: project, process, machine
            // name and domain.
            if (string.IsNullOrWhiteSpace(Subject))
            {
                Subject = "Fehler=> Projekt:'{0}' Prozess:'{1}' Computername:'{2}' Domäne:{3}";
            }

            // Subject is overwritten with its formatted text below, so later calls normally return
            // here; a subject without {0} is kept as configured and gets no version.
            if (!Subject.Contains("{0}")) return;

            string projectName = EmailProperties.ProfileName;
            string machineName, userDomainName, version;
            string processName = GetProcessName();
            try {
                machineName = Environment.MachineName;
            }
            catch (Exception ex) {
                HandleEx(ex);
                machineName = "Unknown";
            }
            try {
                userDomainName = Environment.UserDomainName;
            }
            catch (Exception ex) {
                HandleEx(ex);
                userDomainName = "Unknown";
            }
            try {
                version = GetVersionOfExecutingAssembly();
            }
            catch (Exception ex) {
                HandleEx(ex);
                version = "Unknown";
            }

            // A null ProfileName is inserted as an empty string.
            var subject = string.Format(Subject, projectName, processName, machineName, userDomainName);

            if (!string.IsNullOrWhiteSpace(subject) && !subject.Contains("Version"))
            {
                subject = subject + " Version: " + version;
            }

            Subject = subject;

            if (string.IsNullOrWhiteSpace(Subject))
            {
                throw new InvalidOperationException("Kein Betreff angegeben");
            }
        }

        /// <summary>
        /// Exceptions are shown on the console only in an interactive session; otherwise they are
        /// discarded.
        /// </summary>
        private static void HandleEx(Exception ex)
        {
            if (Environment.UserInteractive)
                Console.WriteLine(ex);
        }

        private static string GetProcessName()
        {
            string name;
            try
            {
                name = Process.GetCurrentProcess().ProcessName;
                // For example, a process named valreza.Workflow.Services.Import.host yields
                // Import.
                name = name.Replace("valreza.Workflow.Services.", "").Replace(".host", "");
            }
            catch (Exception ex)
            {
                HandleEx(ex);
                name = "CaptureThis";
            }
            return name;
        }

        private string GetVersionOfExecutingAssembly()
        {
            // A missing or malformed file version attribute throws here, and PrepareSubject turns
            // that into Unknown.
            return new Version((Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true).FirstOrDefault() as AssemblyFileVersionAttribute).Version).ToString();
        }
    }
}
