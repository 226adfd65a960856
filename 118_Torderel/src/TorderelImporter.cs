/*
 * Runs an external importer program on the EXTF*.csv files of a directory. RunImport returns early
 * when no program path is configured or when no such files exist. Otherwise it starts the program
 * once for all files, passing the folder, a semicolon-separated file list and a log folder, and
 * waits up to five minutes. A non-zero exit code or a timeout moves the files into an err
 * subfolder and throws; with sendMails set, every failure also sends an end-user mail before being
 * rethrown. RunImportInEndlessloop repeats RunImport, pausing 30 seconds after success and 60
 * after a failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Mail;
using Ninject;

namespace Torderel
{
    public class TorderelImporter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TorderelImporter));

        /// <summary>
        /// Never returns normally; it only ends when an exception escapes the inner handler.
        /// </summary>
        public void RunImportInEndlessloop(string sourceDirectory, string importerAppPath, bool sendMails) 
        {

            try
            {
                // Failures of RunImport are logged and followed by the longer pause. Only an
                // exception raised inside the inner catch block, for example from logging or
                // sleeping, reaches the outer handler, and that stops the loop.
                while (true)
                {
                    try
                    {
                        RunImport(sourceDirectory, importerAppPath, sendMails);

                        TimeSpan idleInterval = TimeSpan.FromSeconds(30F); // Wartezeit zwischen den Scans im Idle. 
                        // Console output appears only when running in an interactive session.
                        if (Environment.UserInteractive)
                        {
                            Console.WriteLine("Idle Sleep for {0} Seconds: ", idleInterval.TotalSeconds);
                        }
                        Thread.Sleep(idleInterval);


                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                        TimeSpan ErrorIntervall = TimeSpan.FromSeconds(60F); // Wartezeit nach einem Fehler. 
                        if (Environment.UserInteractive)
                        {
                            Console.WriteLine("Error Sleep for {0} Seconds: ", ErrorIntervall.TotalSeconds);
                        }

                        Thread.Sleep(ErrorIntervall);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Fatal(ex);
            }
            
            
        }

        public void RunImport(string sourceDirectory, string importerAppPath, bool sendMails = false)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(importerAppPath))
                {
                    // A missing path only logs a warning: no exception is thrown and no mail is
                    // sent.
                    _log.WarnFormat("Pfad für Torderel Importer nicht konfiguriert! ({0})", ProfileCustomSettingConstants.TORDEREL_KRSTAPV_PATH);
                    return;
                }

                // Only files directly in the source directory are picked up, not those in its log
                // or err subfolders.
                var importFiles = Directory.GetFiles(sourceDirectory, "EXTF*.csv");
                if (importFiles.Length == 0)
                {
                    _log.DebugFormat("Keine Dateien für Torderel Import vorhanden!");
                    return;
                }
                else
                {
                    _log.InfoFormat("{0} Dateien für Torderel Import vorhanden!", importFiles.Length.ToString());
                }

                // Checked only after files were found, so a missing program goes unnoticed while
                // there is nothing to import; once files exist, it throws and triggers the mail.
                if (File.Exists(importerAppPath) == false)
                {
                    throw new FileNotFoundException(importerAppPath);
                }

                var p = new Process();
                p.StartInfo.FileName = importerAppPath;

                var logPath = Path.Combine(sourceDirectory, "log");
                if (Directory.Exists(logPath) == false)
                {
                    Directory.CreateDirectory(logPath);
                }
                // For example, EXTF_a.csv and EXTF_b.csv become "EXTF_a.csv;EXTF_b.csv"; only
                // names are listed, because the folder is passed separately.
                var liste = GetDateiListe(importFiles);

                // A backslash right before a closing quote would escape it, so a trailing one is
                // doubled.
                var folder = sourceDirectory.EndsWith("\\") ? sourceDirectory + "\\" : sourceDirectory;
                // For example, folder C:\exp gives  "-pC:\exp" "-dEXTF_a.csv;EXTF_b.csv" -x -z
                // "-lC:\exp\log".
                p.StartInfo.Arguments = $" \"-p{folder}\" \"-d{liste}\" -x -z \"-l{logPath}\"";

                _log.InfoFormat("Start with: {0}", p.StartInfo.Arguments);

                // Timeout für Torderel Export hinzufügen
                const int seconds = 5 * 60;
                p.Start();
                // The wait limit is 5 * 60 = 300 seconds, passed as 300000 milliseconds.
                if (p.WaitForExit((int) (seconds * 1000)))
                {
                    // On success the CSV files are left where they are; this method does not move
                    // them.
                    if (p.ExitCode == 0)
                    {
                        _log.InfoFormat("Export erfolgreich! {0}", p.StartInfo);
                    }
                    else
                    {
                        // Every file of the batch is moved, whether or not the importer processed
                        // any of it.
                        MoveFile4Errors(importFiles, Path.Combine(sourceDirectory, "err"));
                        var msg = $"Torderel Prozess wurde mit dem ExitCode {p.ExitCode} beendet";
                        throw new ApplicationException(msg);
                    }
                }
                else
                {
                    try
                    {
                        // Killing and then waiting ensures the process is gone before its input
                        // files are moved; the catch covers the case where it exited just before
                        // Kill.
                        p.Kill();
                        p.WaitForExit();
                    }
                    catch (InvalidOperationException)
                    {
                        // Process has already exited.
                    }
                    MoveFile4Errors(importFiles, Path.Combine(sourceDirectory, "err"));
                    var msg = $"Der Torderel Export Prozess wurde nicht rechtzeitig innerhalb von {seconds} Sekunden beendet!";
                    throw new TimeoutException(msg);
                }
            }
            catch (Exception ex)
            {
               // The mail carries the full exception text, and the bare throw rethrows the
               // exception with its original stack trace.
               if (sendMails)  SendMail(ex.ToString());
               throw;
            }
        }

        private void MoveFile4Errors(string[] files, string targetPath)
        {
            if (Directory.Exists(targetPath) == false)
            {
                Directory.CreateDirectory(targetPath);
            }

            foreach (var importFile in files)
            {
                if (File.Exists(importFile))
                {
                    var fileName = Path.GetFileName(importFile);
                    var newTargetFile = Path.Combine(targetPath, fileName);
                    if (File.Exists(newTargetFile))
                    {
                        // On a name clash, a timestamp in yyyyMMddHHmmssfff form is inserted
                        // before the extension, so EXTF_a.csv becomes EXTF_a_ plus that timestamp
                        // plus .csv.
                        newTargetFile = Path.Combine(targetPath, Path.GetFileNameWithoutExtension(fileName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(fileName));
                    }
                    File.Move(importFile, newTargetFile);
                    _log.InfoFormat("Datei {0} wurde nach {1} verschoben", fileName, targetPath);
                }
                else
                {
                    // A file that disappeared in the meantime is logged and skipped instead of
                    // failing the move.
                    _log.WarnFormat("Datei {0} exisitiert nicht mehr", importFile);
                }
            }
        }
        private static string GetDateiListe(string[] files)
        {
            var list = new List<string>(files);
            var join = string.Join(";", list.Select(Path.GetFileName));
            return join;
        }

        /// <summary>
        /// Verschickt eine Email an die Endbenutzer mit einem Fehler
        /// </summary>
        /// <param name="message">Fehlermeldung</param>
        private void SendMail(string message)
        {
            var mailService = IoC_Kernel.Kernel.Instance.Get<IMailService>();
            // Sent under the subject "Torderel Export" in the end-user category, with the
            // exception text as the body.
            mailService.SendMail("Torderel Export", MailCategory.Enduser, message, true);
        }
    }
}
