/*
 * Runs the master-data sync as a console program. It handles the version and help switches,
 * resolves and decrypts a database connection string, and sets up the connection factory and
 * NHibernate. It then builds an optional filter configuration from command-line arguments before
 * starting the profile sync. Order matters: the connection must be set up and NHibernate given its
 * string before SyncController.SyncProfiles runs. Any exception is printed to the console, and the
 * program waits for a key only when interactive or debugged.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.NHibernate;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.ImportExport.Import;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace valreza.MasterDataSyncConsole
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            try
            {
                // The version switch is handled before logger initialisation, so it prints only
                // the file version and exits without writing logs or touching the database.
                if (ArgumentExtension.ArgumentExists(args, "version"))
                {
                    Console.WriteLine(VersionHelper.GetAssemblyFileVersion().ToStringByDefaultFormat());
                    return;
                }
                InitLogger();
                Console.Title = "VALREZA CaptureThis! DataSyncConsole";
                // Four spellings of the help switch are accepted. The usage text is printed and
                // the program waits for Enter, then sleeps two seconds before exiting.
                if (ArgumentExtension.ArgumentExists(args, "HELP") || ArgumentExtension.ArgumentExists(args, "help") || ArgumentExtension.ArgumentExists(args, "hilfe") || ArgumentExtension.ArgumentExists(args, "?"))
                {
                    Console.WriteLine("use: {0} [ConnectionString] /ClientNumbersToSync=123 /SupplierNumbers=\"99999\" /DataToSync=\"DataToSyncValues\" /DataNotToSync=\"DataToSyncValues\" /ISyncMasterDataToSkip=\"TypeName\" /ISyncMasterDataToExecute=\"TypeName\" /EncryptSQLPass /AutoEncryptSQLPass", Process.GetCurrentProcess().ProcessName);
                    Console.WriteLine();
                    Console.WriteLine("/DataToSyncValues=\"{0}\"", DataToSyncNames.GetPossibleValues());
                    Console.ReadLine();
                    Thread.Sleep(TimeSpan.FromSeconds(2));
                    return;
                }
                if (ArgumentExtension.ArgumentExists(args, "attachDebugger"))
                {
                    DebugCTTools.WaitForDebugger(false);
                }
                // The duplicate-process check runs before the connection string is resolved, ahead
                // of any database work.
                var procDuplChecker = new ProcessDuplicateCheck();
                procDuplChecker.CheckForDuplicates(false, true, false);
                string connstr;
                // If no connection string can be found, GetConnectionString has already printed an
                // error and paused, so Main just returns.
                if (!GetConnectionString(args, out connstr)) return;
                // The string is echoed here before decryption, so any password shows in its
                // encrypted form.
                Console.WriteLine("Use: {0}", connstr);
                // Decryption must come before Setup, because the factory and NHibernate both
                // receive the plain string; a failed setup prints that string and ends the run.
                connstr = IDBConnectionFactoryInitializer.DecryptConnectionString(connstr);
                var connectionFac = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                var con = connectionFac.Setup(connstr);
                if (!con.IsSetup)
                {
                    Console.WriteLine("Setup of ConnectionString failed: {0}", connstr);
                    return;
                }
                //Initilaisation of NHibernate connectn to DB
                NHibernateHelper.ConnectionString = connstr;

                // Stays null unless at least one of DataToSync, ImportTablesToSync,
                // ClientNumbersToSync, SupplierNumbers or DataNotToSync has a non-blank value. In
                // that case SyncProfiles is called with null, and CheckCreatedAndUpdated alone
                // never creates a config.
                ImportMasterDataConfig parameters = null;

                var clientNumbers = ArgumentExtension.GetValueForArgument(args, "ClientNumbersToSync");
                var dataToSync = ArgumentExtension.GetValueForArgument(args, "DataToSync");
                var importTablesStr = ArgumentExtension.GetValueForArgument(args, "ImportTablesToSync");
                var dataNotSync = ArgumentExtension.GetValueForArgument(args, "DataNotToSync");
                var supplierNumbers = ArgumentExtension.GetValueForArgument(args, "SupplierNumbers");
                // The comparison is case-insensitive and treats a missing argument as false;
                // "/CheckCreatedAndUpdated=TRUE" turns it on, and "yes" does not.
                var checkCreatedAndUpdated = (ArgumentExtension.GetValueForArgument(args, "CheckCreatedAndUpdated") ?? "").ToLower() == "true";
                if (!(string.IsNullOrWhiteSpace(dataToSync) && string.IsNullOrWhiteSpace(importTablesStr) && string.IsNullOrWhiteSpace(clientNumbers) && string.IsNullOrWhiteSpace(supplierNumbers) && string.IsNullOrWhiteSpace(dataNotSync)))
                {
                    parameters = new ImportMasterDataConfig
                    {
                        CheckCreatedAndUpdated = checkCreatedAndUpdated,
                        DataToSync = DataToSyncHelper.GetDataToSyncResult(dataToSync, dataNotSync)
                    };

                    if (!string.IsNullOrWhiteSpace(importTablesStr))
                    {
                        // Lists accept commas or semicolons and drop empty pieces without
                        // trimming. For example "T1;T2,,T3" adds ["T1","T2","T3"], while "T1, T2"
                        // keeps the leading space in " T2".
                        string[] tableHeadersToSync = importTablesStr.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                        if (tableHeadersToSync.Length != 0)
                        {
                            parameters.ImportTablesToSync.AddRange(tableHeadersToSync);
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(clientNumbers))
                    {
                        string[] clientNumbersToSync = clientNumbers.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                        if (clientNumbersToSync.Length != 0)
                        {
                            parameters.ClientNumbersToSync.AddRange(clientNumbersToSync);
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(supplierNumbers))
                    {
                        string[] supplierNumbersToSync = supplierNumbers.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                        // There is no length check here, but AddRange with an empty array adds
                        // nothing, so the result matches the other lists.
                        parameters.SupplierNumbersToSync.AddRange(supplierNumbersToSync);
                    }

                    // Prints the parsed filter configuration through its ToString, so the
                    // effective selection appears in the console output.
                    Console.WriteLine(parameters);
                }

                // Initialised right before the sync starts, after all argument parsing.
                SystemOverloadByTimeProtector.Initialize();
                SyncController.SyncProfiles(parameters);

                // An unattended run ends without waiting; the pause happens only under a debugger
                // or with /DoNotCloseOnFinish.
                if (Debugger.IsAttached || ArgumentExtension.ArgumentExists(args,"DoNotCloseOnFinish"))
                {
                    PressAnyKey();

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());

                // On failure the pause depends on Environment.UserInteractive, so a
                // non-interactive service context exits without blocking.
                if (Debugger.IsAttached || Environment.UserInteractive) PressAnyKey();
            }
        }
        /// <summary>
        /// On a developer PC it beeps first. ReadKey(true) waits for one key without echoing it.
        /// </summary>
        private static void PressAnyKey()
        {
            if (DebugTools.IsDeveloperPC())
            {
                ConsoleTools.BeepInfo();
            }
            Console.WriteLine("Press any Key to close");
            Console.ReadKey(true);
        }

        /// <summary>
        /// Tries sources in order: the LearningDB value from LearningArgumentParser, then /DB,
        /// then, only under a debugger or on a developer PC, a default from DataBases. Last comes
        /// the first positional argument. Returns false only after printing an error and pausing.
        /// </summary>
        private static bool GetConnectionString(string[] args, out string connstr)
        {
            LearningArgumentParser parser = new LearningArgumentParser(args);
            connstr = parser.LearningDB;
            // The launcher (068) hands the connection on as /DB=, its password encrypted.
            if (string.IsNullOrWhiteSpace(connstr)) connstr = ArgumentExtension.GetValueForArgument(args, "DB");
            if (!string.IsNullOrWhiteSpace(connstr)) return true;
            // The developer default is used only when no positional connection string was given,
            // meaning there are no arguments or the first one is a slash switch.
            if ((Debugger.IsAttached || DebugTools.IsDeveloperPC()) && ((args.Length == 0) || (args.Length != 0 && args[0].StartsWith("/"))))
            {
                connstr = DataBases.GetConnectionString();
                if (!string.IsNullOrWhiteSpace(connstr)) return true;
            }

            //Check args
            if (args == null || args.Length == 0)
            {
                Console.WriteLine(@"Fehler: Keine Argumente angegeben! Bitte geben Sie als erstes Argument den ConnectionString zur Datenbank an.");
                PressAnyKey();
                return false;
            }
            else if (args.Length < 1)
            {
                Console.WriteLine(@"Fehler: Zu wenig Argumente angegeben! Bitte geben Sie als erstes Argument den ConnectionString zur Datenbank an");
                PressAnyKey();
                return false;
            }

            // Last resort: the first argument is taken as-is, even if it starts with a slash.
            connstr = args[0];
            return true;
        }

        private static void InitLogger()
        {
            LogHelper.InitLogger("MasterDataSync.log4net.config.xml");
        }
    }
}
