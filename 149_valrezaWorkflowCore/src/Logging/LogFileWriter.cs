/*
 * Appends tab-separated log lines to a file named from a configurable root plus the current date
 * and process id. Initialize or the FileName setter choose the root and create its folder. Write
 * rebuilds the full file name on each call, so a new file starts when the date changes. A static
 * lock serializes writes across all instances in the process, and write failures are logged
 * instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Core.Logging
{
    public class LogFileWriter
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(LogFileWriter));
        /// <summary>
        /// The lock is static, so writers aimed at different files still take turns.
        /// </summary>
        private static readonly object _this_lock = new object();

        /// <summary>
        /// This is a relative path, so it resolves against the process's current directory.
        /// </summary>
        private const string DEFAULT_LOG_FILE_NAME = "log\\_ValrezaWorkflowGlobal";
        protected string _root_file_name;

        public LogFileWriter()
        {
            _root_file_name = DEFAULT_LOG_FILE_NAME;
        }
        
        public LogFileWriter(string logListenerNameIn)
        {
            _root_file_name = logListenerNameIn;
        }

        /// <summary>
        /// A root with no folder part, such as "app", gives an empty directory name.
        /// CreateDirectory then throws, and the root reverts to the default.
        /// </summary>
        public string FileName
        {
            set
            {
                _root_file_name = value;
                try
                {
                    string dirName = Path.GetDirectoryName(_root_file_name);
                    if (!Directory.Exists(dirName))
                    {
                        Directory.CreateDirectory(dirName);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    _root_file_name = DEFAULT_LOG_FILE_NAME;
                }
            }
        }

        public virtual bool Initialize(Dictionary<string, string> settingsIn)
        {
            string tmpFilename = (settingsIn != null && settingsIn.ContainsKey("LogFileName"))
                                  ? settingsIn["LogFileName"] : "";

            // A missing or empty LogFileName keeps the current root.
            if (!string.IsNullOrEmpty(tmpFilename)) FileName = tmpFilename;

            return true;
        }

        public virtual void Write(LoggingEventArgs e)
        {
            Write(e.CurrentMessage, e.MessageType.ToString(), e.CurrentAction, e.CurrentModule, e.EventDetails);
        }

        public virtual void Write(string newMessageIn, string msgTypeIn = "", string curActionIn = "", string curModuleIn = "", string detailsIn = "")
        {
            lock (_this_lock)
            {
                try
                {
                    DateTime now = DateTime.Now;
                    // Month and day are not zero-padded, so the suffix has the form +Y-M-D with
                    // one-digit values where they apply.
                    string date = String.Concat("+" + now.Year.ToString(), "-" + now.Month.ToString(), "-" + now.Day.ToString());

                    Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                    int pid = currentProcess.Id;

                    // For example, root "log\\app" in process 42 gives "log\\app+Y-M-D_[42].log".
                    string fileName = _root_file_name + date + "_[" + pid.ToString() + "].log";
                    string dt = now.ToShortDateString() + " " + now.ToLongTimeString();

                    string logLine = String.Format("{0}\t[{1}]\t{2}\t{3}\t{4}\t{5}", dt, msgTypeIn.ToUpper(), newMessageIn, curActionIn, curModuleIn, detailsIn);

                    // Append creates the file if it is missing, and FileShare.Read lets other
                    // readers open it during the write.
                    using (FileStream stream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.Read))
                    {
                        using (StreamWriter sw = new StreamWriter(stream, Encoding.UTF8))
                        {
                            sw.WriteLine(logLine);
                            sw.Flush();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures go to the internal logger only, so callers never see an exception
                    // from Write.
                    _log.Error(ex);
                }
            }
        }
        
    } 
}
