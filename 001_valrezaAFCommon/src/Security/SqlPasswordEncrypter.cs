/*
 * Turns a configured SQL password into clear text through SqlEncryption and, once per process,
 * reacts to the form it was given in. If decryption returns the input unchanged, it is handled as
 * a clear password: under a lock it is encrypted, and a warning shows the encrypted form. With the
 * EncryptSQLPass or AutoEncryptSQLPass argument, the encrypted form is also written to a file in
 * the application folder. AutoEncryptSQLPass also replaces the clear password in batch and config
 * files of sibling Client and Server folders. Otherwise, only an info line is logged.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Lock;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace valreza.AF.Common.Security
{
    public static class SqlPasswordEncrypter
    {
        #region Fields

        private static readonly ILog _log;

        /// <summary>
        /// Set on the first GetPassword call, so the checks, log lines and file writes happen once
        /// per process; later calls only decrypt.
        /// </summary>
        private static bool _logOrFilesWritten = false;

        #endregion

        #region Constructors

        static SqlPasswordEncrypter()
        {
            _log = LogManager.GetLogger(typeof(SqlPasswordEncrypter));

            // Both arguments are registered with the shared ArgumentList when the type is first
            // used, which is before the first GetPassword call.
            ArgumentList.Instance.Add(new ArgumentList.RegisteredArgument("EncryptSQLPass", "Encrypt SQLPass for current Application"));
            ArgumentList.Instance.Add(new ArgumentList.RegisteredArgument("AutoEncryptSQLPass", "Encrypt SQLPass for Client and Server Applications"));
        }

        #endregion

        #region Methods

        public static string GetPassword(string passwordInput)
        {
            SqlEncryption sqlExternalCryptor = new SqlEncryption();

            string clearPassword = sqlExternalCryptor.DecryptPasswordForSql(passwordInput);

            if (_logOrFilesWritten == false)
            {
                // Set before any work, so a failure below is not retried on later calls.
                _logOrFilesWritten = true;

                // An ordinal match between result and input is treated as a password that was
                // given unencrypted.
                if (string.Equals(clearPassword, passwordInput, StringComparison.Ordinal))
                {
                    try
                    {
                        using (MutexTaskLock lck = new MutexTaskLock("valreza.capturethis.SqlPasswordEncrypter.lock"))
                        {

                            // If TrySetLock returns false, nothing is encrypted, logged or
                            // written, and the clear password is still returned.
                            if (lck.TrySetLock(30000, 500, true))
                            {
                                string cryptedPassword = sqlExternalCryptor.EncryptPasswordForSql(passwordInput);

                                _log.Warn($"Please use '{cryptedPassword}' as crypted SQL-Password in Connection-String or use Parameter /AutoEncryptSQLPass");

                                string[] args = Environment.GetCommandLineArgs();

                                bool encryptSqlError = args.ArgumentExists("EncryptSQLPass");
                                bool autoEncryptSqlError = args.ArgumentExists("AutoEncryptSQLPass");

                                // Either argument leads to the EncryptedSQLPass file below; only
                                // the auto variant rewrites files in other folders first.
                                if (encryptSqlError || autoEncryptSqlError)
                                {
                                    // GetExecDirectory also makes the base directory the current
                                    // directory. On failure it returns an empty string, and
                                    // Path.Combine then gives a bare file name relative to the
                                    // current directory.
                                    string appDir = GetExecDirectory();

                                    if (autoEncryptSqlError)
                                    {
                                        AutoEncryptSQLPass(appDir, clearPassword, cryptedPassword);
                                    }

                                    // Overwrites any earlier EncryptedSQLPass file. An exception
                                    // here is caught by the outer handler, logged, and GetPassword
                                    // still returns the clear password.
                                    File.WriteAllText(Path.Combine(appDir, "EncryptedSQLPass"), cryptedPassword);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
                else
                {
                    if (_log.IsInfoEnabled)
                    {

                        if (Debugger.IsAttached)
                        {
                            // Only asterisks of the password's length are logged, and only with a
                            // debugger attached; otherwise the line carries no password detail.
                            string starAndClearPassword = new string('*', clearPassword.Length);

                            _log.Info($"use decrypted SQL-Password: {starAndClearPassword}");
                        }
                        else
                        {
                            _log.Info($"use decrypted SQL-Password");
                        }
                    }
                }
            }

            return clearPassword;
        }

        /// <summary>
        /// Treats the parent of the application folder as a root that holds batch files and the
        /// Client and Server folders. Each part is handled on its own, and a missing folder is
        /// logged, not thrown. Progress lines are logged at error level too.
        /// </summary>
        private static void AutoEncryptSQLPass(string appDir, string clearPassword, string cryptedPassword)
        {
            try
            {
                DirectoryInfo appDirInfo = new DirectoryInfo(appDir);
                DirectoryInfo baseDirInfo = appDirInfo.Parent;
                if (baseDirInfo != null)
                {
                    var batchFiles = baseDirInfo.GetFiles("*.bat", SearchOption.TopDirectoryOnly).ToList().Select(x => x.FullName).ToList();
                    if (batchFiles.Any())
                    {
                        _log.Error($"Update Batch-Files in {baseDirInfo.FullName}");

                        UpdateFiles(batchFiles, clearPassword, cryptedPassword);
                    }

                    string clientDir = Path.Combine(baseDirInfo.FullName, "Client");
                    if (Directory.Exists(clientDir))
                    {
                        _log.Error($"Update Client-Directory: {clientDir}");

                        var clientExeConfigs = new System.Collections.Generic.List<string>();
                        // Both the main config and the DatabaseConnections config of each
                        // executable are searched, directly in the folder only.
                        clientExeConfigs.AddRange(Directory.GetFiles(clientDir, "*.exe.config", SearchOption.TopDirectoryOnly).ToList());
                        clientExeConfigs.AddRange(Directory.GetFiles(clientDir, "*.exe.DatabaseConnections.config", SearchOption.TopDirectoryOnly).ToList());

                        UpdateFiles(clientExeConfigs, clearPassword, cryptedPassword);
                    }
                    else
                    {
                        _log.Error($"Can not find Client Directory");
                    }

                    string serverDir = Path.Combine(baseDirInfo.FullName, "Server");
                    if (Directory.Exists(serverDir))
                    {
                        _log.Error($"Update Server-Directory: {serverDir}");

                        var serverExeConfigs = new System.Collections.Generic.List<string>();
                        serverExeConfigs.AddRange(Directory.GetFiles(serverDir, "*.exe.config", SearchOption.TopDirectoryOnly).ToList());
                        serverExeConfigs.AddRange(Directory.GetFiles(serverDir, "*.exe.DatabaseConnections.config", SearchOption.TopDirectoryOnly).ToList());

                        UpdateFiles(serverExeConfigs, clearPassword, cryptedPassword);
                    }
                    else
                    {
                        _log.Error($"Can not find Server Directory");
                    }

                }
                else
                {
                    _log.Error($"Can not find root Directory");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Plain text replacement of every occurrence of the clear password in each file. Files are
        /// read and rewritten in their own encoding (the one their byte order mark names, else byte
        /// for byte as Latin-1, so a code page file keeps its bytes and gets no mark) and only
        /// touched when something changed; a failing file is logged and the rest go on.
        /// </summary>
        private static void UpdateFiles(System.Collections.Generic.IEnumerable<string> files, string clearPassword, string cryptedPassword)
        {
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("iso-8859-1");

            foreach (var batchFile in files)
            {
                try
                {
                    string allText;
                    System.Text.Encoding fileEnc;
                    using (var reader = new StreamReader(batchFile, enc, true))
                    {
                        allText = reader.ReadToEnd();
                        fileEnc = reader.CurrentEncoding;
                    }
                    // Replace is ordinal and case-sensitive, so every exact occurrence is swapped.
                    // An empty clear password makes Replace throw ArgumentException, which the
                    // catch logs for that file.
                    string newAllText = allText.Replace(clearPassword, cryptedPassword);

                    if (newAllText != allText)
                    {
                        File.WriteAllText(batchFile, newAllText, fileEnc);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        private static string GetExecDirectory()
        {
            try
            {
                // Changing the current directory is a process-wide side effect that affects
                // relative paths used elsewhere.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                return AppDomain.CurrentDomain.BaseDirectory;
            }
            catch (Exception ex)
            {
                // The exception is printed only when running interactively; either way the caller
                // just receives an empty string.
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(ex);
                }

                return "";
            }
        }

        #endregion
    }
}
