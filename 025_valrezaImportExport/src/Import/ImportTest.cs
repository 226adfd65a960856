/*
 * Checks whether a remote data source, either CSV files or a SQL database, answers for a fixed set
 * of tables, and returns a report that is also written to the log. RunCSVTest and RunSQLTest each
 * set up a repository with the caller's prefix and postfix and hand it to RunTest. They then build
 * a status line and a detail text from the result and from the timing lines RunTest appended to a
 * shared StringBuilder. RunTest fetches each name from GetSyncListOfContextToCheck once, and stops
 * early after one minute unless told to ignore the timeout.
 */
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Text;
using valreza.Learning.Domain;

namespace valreza.ImportExport.Import
{
    public class ImportTest
    {
        private static readonly ILog _log = LogManager.GetLogger(
              typeof(ImportTest));

        /// <summary>
        /// The list holds the client table, organisation levels 2 to 7, finance and address tables,
        /// scheduler, article and order tables, and ten user-defined entries. Names with an umlaut
        /// appear in both spellings, so whichever one the source uses is probed.
        /// </summary>
        private static List<String> GetSyncListOfContextToCheck()
        {
            //Mandant Firma Organisationsebene
            List<string> lstDataToSync = new List<String>()
            {
                //Finance
                TableViewOrFileNames.MANDANTEN, //"MANDANTEN" hier MANDANT, MANDANT1 .. MANDANT4

                //OrganisationLevels
                "FIRMAORGANISATIONSEBENE2",
                "FIRMAORGANISATIONSEBENE3",
                "FIRMAORGANISATIONSEBENE4",
                "FIRMAORGANISATIONSEBENE5",
                "FIRMAORGANISATIONSEBENE6",
                "FIRMAORGANISATIONSEBENE7",

                //Address
                TableViewOrFileNames.KREDITOREN, //"KREDITOREN",
                TableViewOrFileNames.DEBITOREN, //"DEBITOREN",
                TableViewOrFileNames.FORMULARE, //"FORMULARE",

                TableViewOrFileNames.STEUERSCHLUESSEL, //"STEUERSCHLUESSEL",
                TableViewOrFileNames.STEUERSCHLÜSSEL, //"STEUERSCHLÜSSEL"
                TableViewOrFileNames.SACHKONTEN, //"SACHKONTEN"
                TableViewOrFileNames.KOSTENSTELLEN, //"KOSTENSTELLEN"
                TableViewOrFileNames.KOSTENSTELLEN1, //"KOSTENSTELLEN1"
                TableViewOrFileNames.KOSTENSTELLEN2, //"KOSTENSTELLEN2"
                TableViewOrFileNames.KOSTENTRAEGER, //"KOSTENTRAEGER"
                TableViewOrFileNames.KOSTENTRÄGER, //"KOSTENTRÄGER"
                TableViewOrFileNames.KOSTENARTEN, //"KOSTENARTEN"
                TableViewOrFileNames.PROJEKTE, //"PROJEKTE"
                TableViewOrFileNames.KONTIERUNGSMERKMALE1, //"KONTIERUNGSMERKMALE1"
                TableViewOrFileNames.KONTIERUNGSMERKMALE2, //"KONTIERUNGSMERKMALE2"
                TableViewOrFileNames.KONTIERUNGSMERKMALE3, //"KONTIERUNGSMERKMALE3"

                //Address
                TableViewOrFileNames.ANSPRECHPARTNER, //"ANSPRECHPARTNER",

                //Scheduller
                TableViewOrFileNames.AKTIVITAETEN, //"AKTIVITAETEN",

                TableViewOrFileNames.ARTIKEL, //"ARTIKEL",
                TableViewOrFileNames.BESTELLUNGEN, //"BESTELLUNGEN",
                TableViewOrFileNames.BESTELLPOSITIONEN, //"BESTELLPOSITIONEN",
                TableViewOrFileNames.LIEFERUNGEN, //"LIEFERUNGEN",
                TableViewOrFileNames.LIEFERPOSITIONEN, //"LIEFERPOSITIONEN",
                TableViewOrFileNames.AUFTRAEGE, //"AUFTRAEGE",
                TableViewOrFileNames.AUFTRÄGE,
                TableViewOrFileNames.AUFTRAGSPOSITIONEN, //"AUFTRAGSPOSITIONEN",
                TableViewOrFileNames.AUFTRAGSREFERENZEN, //"AUFTRAGSREFERENZEN",
                TableViewOrFileNames.ZAHLUNGSKONDITIONEN //"ZAHLUNGSKONDITIONEN"
            };

            // Appends the BENUTZERDEFINIERT name followed by 1 to 10, using the plain integer with
            // no padding.
            for (int i = 1; i <= 10; i++)
            {
                var f = TableViewOrFileNames.BENUTZERDEFINIERT + i.ToString();
                lstDataToSync.Add(f);
            }
            
            return lstDataToSync;
        }

        /// <summary>
        /// Names the contexts whose null result is still written to the detail text as "N/A". For
        /// any other context a null result leaves no line at all, so only these four show up when
        /// missing.
        /// </summary>
        private static bool LogSyncContextForTestRun(string context)
        {
            var result =
                context == TableViewOrFileNames.KREDITOREN || //"KREDITOREN"
                context == TableViewOrFileNames.STEUERSCHLUESSEL || //"STEUERSCHLUESSEL")
                context == TableViewOrFileNames.STEUERSCHLÜSSEL || //"STEUERSCHLÜSSEL"
                context == TableViewOrFileNames.SACHKONTEN;
            return result;
        }

        public ImportTestReport RunCSVTest(bool ignoreTimeout, string sourcePrefix, String sourcePostfix)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Detailprüfung:");
            var remoteObjectRepository = new RemoteCsvRepository();
            remoteObjectRepository.SourcePrefix = sourcePrefix;
            remoteObjectRepository.SourcePostfix = sourcePostfix;
            var importTestResult = ImportTest.RunTest(ignoreTimeout, remoteObjectRepository, sb);
            string resultText = importTestResult.Successful ? "OK" : "NOK";
            string timeLog = sb.ToString();
            // Example: prefix "A_" and postfix ".csv" with a successful run give "Test von
            // A_*****.csv OK " followed by a newline and the detail lines.
            string csvText =
                "Test von " 
                + remoteObjectRepository.SourcePrefix 
                + "*****" 
                + remoteObjectRepository.SourcePostfix 
                + " "
                + resultText + " "  + Environment.NewLine + timeLog;
            string stText = "Test: " + resultText;
            var importTestReport = importTestResult.SetResults(stText, csvText);
            return WriteReportToLog(importTestReport);
        }

        public ImportTestReport RunSQLTest(IDBConnectionFactory dbConnectionFactory, bool ignoreTimeout, string sourcePrefix, String sourcePostfix)
        {
            // The connection is read from dbConnectionFactory.LastSetupDbConnection only after
            // Create has run. The unit of work is disposed when the method returns.
            var uowFactory = new UnitOfWorkFactory(dbConnectionFactory);
            using (var unitOfWork = uowFactory.Create())
            {
                var sqlConnection = dbConnectionFactory.LastSetupDbConnection;
                // The connection gets a 30-second timeout; each repository command gets 15 seconds
                // further down.
                sqlConnection.Timeout = 30;

                var sb = new StringBuilder();
                sb.AppendLine("Detailprüfung:");
                // closeWithOpen records that this method opened the connection. Only a connection
                // it opened itself is closed, and an already open one is left open.
                var closeWithOpen = false;
                if (!sqlConnection.IsOpen)
                {
                    //wenn die Verbindung nicht aufgebaut werden kann (kein Port 4022, dann wird das Programm beendet am unitofwork.commit)
                    sqlConnection.Open();
                    closeWithOpen = true;
                }
                var remoteObjectRepository =
                    new RemoteSqlRepository(unitOfWork);
                remoteObjectRepository.SourcePrefix = sourcePrefix;
                remoteObjectRepository.SourcePostfix = sourcePostfix;
                remoteObjectRepository.CommandTimeoutInSeconds = 15;
                var importTestResult = ImportTest.RunTest(ignoreTimeout, remoteObjectRepository, sb);

                if (closeWithOpen)
                {
                    sqlConnection.Close();
                }
                // Server and catalog are read after the close. The detail text follows the CSV
                // test's pattern with the database name placed in front.
                string dbName = sqlConnection.Server + " " + sqlConnection.Catalog;
                string resultText = importTestResult.Successful ? "OK" : "NOK";
                string timeLog = sb.ToString();
                string lblDbName = "Test von " + dbName + " " + remoteObjectRepository.SourcePrefix + "*****" + remoteObjectRepository.SourcePostfix + " " + resultText + " " + Environment.NewLine + timeLog;
                string stText = "Test: " + resultText;
                var importTestReport = importTestResult.SetResults(stText, lblDbName);
                return WriteReportToLog(importTestReport);
            }
        }

        /// <summary>
        /// Logs the report text at Info for a successful run and at Error otherwise, then returns
        /// the same report to the caller.
        /// </summary>
        private static ImportTestReport WriteReportToLog(ImportTestReport importTestReport)
        {
            if (importTestReport.Successful)
            {
                _log.Info(importTestReport.Text);
            }
            else
            {
                _log.Error(importTestReport.Text);
            }
            return importTestReport;
        }

        private static ImportTestReport RunTest(
            bool ignoreTimeout, 
            IRemoteObjectRepository remoteObjectRepository,
            StringBuilder sb)
        {
            var importTestReport = new ImportTestReport();

            // Set true as soon as any one source returns a table, not only when all do, and the
            // report's Successful takes this value. A run where only ARTIKEL answers still counts
            // as successful.
            var everyDataSourceSucceeded = false;
            List<string> lstDataToSync = GetSyncListOfContextToCheck();
            // stopw measures the whole run against the one-minute limit; the inner stopwatch times
            // each single fetch.
            var stopw = new Stopwatch();
            stopw.Start();
            foreach (var item in lstDataToSync)
            {
                var datasourceTestResult = new ImportTestReport.DataSourceTestResult();
                datasourceTestResult.DataSource = item;
                try
                {
                    var stopwatch = new Stopwatch();
                    stopwatch.Start();
                    var remoteObjectRow =
                            remoteObjectRepository.GetData(item, "", DateTime.MinValue, true);
                    stopwatch.Stop();
                    // A null result counts as failure. It gets a line only for the contexts listed
                    // in LogSyncContextForTestRun.
                    var succeeded = remoteObjectRow != null;
                    var doLogSyncContext = succeeded || LogSyncContextForTestRun(item);
                    if (doLogSyncContext)
                    {
                        if (succeeded)
                        {
                            // N0 groups digits and shows no decimals, giving for example
                            // "KREDITOREN: 1,234 Datensätze in 56ms" under an English culture.
                            sb.AppendLine(string.Format("{0}: {1:N0} Datensätze in {2:N0}ms", item, remoteObjectRow.Rows.Count, stopwatch.ElapsedMilliseconds));
                            everyDataSourceSucceeded = true;
                            datasourceTestResult.Rows = remoteObjectRow.Rows.Count;
                            datasourceTestResult.ElapsedMilliseconds = stopwatch.ElapsedMilliseconds;
                        }
                        else
                        {
                            sb.AppendLine(item + ": N/A");
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception from one source is logged and its message added to the detail
                    // text, then the loop moves on. It never sets the success flag.
                    _log.Error(e);
                    sb.AppendLine(item + ": " + e.Message);
                }
        
                // Every probed source gets an entry, including failed ones, which keep the default
                // Rows and ElapsedMilliseconds.
                importTestReport.DataSourceTestResults.Add(datasourceTestResult);   
                // The limit is checked only after a source has been fully processed. One slow
                // fetch is never cut short, and the source that crosses the minute is still
                // recorded. With ignoreTimeout true the whole list is walked.
                if (stopw.Elapsed.TotalMinutes >= 1 && ignoreTimeout == false)
                {
                    sb.AppendLine("Break after " + stopw.Elapsed.ConvertToHumanReadableTimeDuration());
                    break;
                }
            }
            importTestReport.Successful = everyDataSourceSucceeded;
            return importTestReport;
        }
    }
}
