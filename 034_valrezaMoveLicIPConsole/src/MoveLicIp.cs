/*
 * Replaces the database's identity entries with the network addresses of the SQL server it runs
 * on, as the license move step of this console tool. MoveLic drives a fixed sequence: it registers
 * services in the shared Ninject kernel, sets up the connection, stops if no connection string is
 * available, and asks the operator to confirm that every client of the database is shut down. It
 * then derives the server host name from the connection, resolves its IP addresses, and requires a
 * password unless exempt. Only then are the old identity rows deleted and the new address list
 * inserted. Every service comes from Kernel.Instance, so SetUpKernel must run before any Get.
 */
using System;
using System.Net;
using System.Collections.Generic;

using Ninject;

using valreza.AF.Data.UnitOfWork;
using valreza.AF.Data.Repositories;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.DateAndTime;

using valreza.Data;

using valreza.Learning.Data.Repositories;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Licensing;
using valreza.Learning.Data.IRepositories.TimeLog;
using valreza.Learning.Data.IRepositories.Version;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.Cache.Cache;

using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Core.IServices.Version;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.LearningFieldManagement;
using valreza.Learning.Core.Services.Keyword.KeywordCheck;
using valreza.Learning.Core.Services.Keyword.KeywordRecognition;
using valreza.Learning.Core.Services.RecogitionDocuments;
using valreza.Learning.Core.Services.Version;
using valreza.Learning.Core.Services.Log;

using valreza.AF.Core.Services;

using valreza.Recognition.LearningSolution;

using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.MoveLicIPConsole
{   
    public sealed class MoveLicIp
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MoveLicIp));

        /// <summary>
        /// Of the command line, only the AdditionalHostName argument is read, in GetAddresses.
        /// </summary>
        public static void MoveLic(string[] args)
        {
            // Runs first because GetConnectionString, GetHostName and the identity service all
            // resolve through these bindings.
            SetUpKernel();

            DataBases.SetUpConnection();

            string connectionString = GetConnectionString();
            // Blank covers both an unset factory, for which GetConnectionString returns an empty
            // string, and an empty stored value; the tool logs the problem and quits before
            // touching the database.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                Console.WriteLine("Es wurde kein Connection String angegeben");
                _log.ErrorFormat("Es wurde kein Connection String angegeben");
                return;
            }

            bool isDeveloperPc = DebugTools.IsDeveloperPC();

            //Replace Password in Connection String
            string connectionWithoutPassword = ConnectionStringPasswordReplace.ReplacePassword(connectionString);

            // The password-free string is the one echoed to the console, both here and in the
            // "Update:" line.
            ShutdownConnectionsQuestion(connectionWithoutPassword, isDeveloperPc);

            string hostName = GetHostName();

            // Name resolution happens before the password check, so an unresolvable host fails
            // early with nothing changed.
            List<string> addresses = GetAddresses(args, hostName);

            // A wrong password returns here, leaving the stored identity entries untouched.
            if (!CheckForPassword(isDeveloperPc)) { return; }
            
            Console.WriteLine("Update: {0}", connectionWithoutPassword);

            var _dbIdentityService = Kernel.Instance.Get<IDbIdentityService>();
            // Old entries are removed before the new list is written, so the stored set is
            // replaced rather than extended.
            _dbIdentityService.DeleteDataBaseID();
            _dbIdentityService.InsertDataBaseID(addresses);
            
            Console.WriteLine("Update/Umzug der Lizenz erfolgreich!");            
        }
        
        /// <summary>
        /// Blocks on a single console key per round and repeats the prompt while the loop
        /// continues.
        /// </summary>
        private static void ShutdownConnectionsQuestion(string connectionWithoutPassword, bool isDeveloperPc)
        {
            while (true)
            {
                Console.WriteLine("Sind alle Dienste und Clients mit Zugriff auf die Datenbank " + connectionWithoutPassword + " beendet? j/y");
                ConsoleKeyInfo userInput = Console.ReadKey(intercept: false);
                if (isDeveloperPc)
                {
                    if (userInput.KeyChar == 'J' || userInput.KeyChar == 'j' || userInput.KeyChar == 'Y' || userInput.KeyChar == 'y') { return; }
                    Console.WriteLine("Bitte holen Sie dies nach");
                }
                else { return; }
            }
        }

        /// <summary>
        /// True means the move may proceed; developer PCs and builds newer than one day skip the
        /// prompt.
        /// </summary>
        private static bool CheckForPassword(bool isDeveloperPc)
        {
            if (isDeveloperPc)
            {
                return true;
            }

            DateTime buildDate = BuildDateTool.RetrieveLinkerTimestamp();
            Console.WriteLine(string.Format("BuildDate: {0} of MoveLicIPConsole", buildDate));

            DateTime now = DateTime.Now;
            // The exemption window is one day from the linker timestamp, e.g. a build stamped
            // 10:00 on one day needs no password until 10:00 the next day.
            if (buildDate.AddDays(1) >= now)
            {
                Console.WriteLine("Passwort nicht notwendig!");
                return true;
            }

            Random random = new Random();
            // The upper bound of Random.Next is exclusive, so the challenge shown to the user
            // ranges from 1000 to 9998.
            int randomNumber = random.Next(1000, 9999);

            Console.WriteLine("Bitte Passwort für Datenbank-Umzug eingeben: ({0}-V1)", randomNumber);
            string enteredPassword = ConsoleTools.ReadMaskedLine();
            Console.WriteLine();

            // The expected answer depends on the challenge and today's day of month, e.g.
            // challenge 1234 on the 15th gives 4711 - 1234 + 15 = 3492.
            string calculatedPassword = (4711 - randomNumber + now.Day).ToString() ?? "";

            // An exact string comparison, so extra spaces or leading zeros in the input count as
            // wrong.
            if(enteredPassword != calculatedPassword)
            {
                string message = string.Format("{0:G}: Eingegebenes Passwort ist falsch!", now);
                Console.WriteLine(message);
                _log.Error(message);               
                return false;
            }

            Console.WriteLine("Passwort is korrekt!");
            
            return true;            
        }

        /// <summary>
        /// The list keeps a fixed order: resolved IPs, then the host name itself, then the optional
        /// extra name; duplicates are not removed.
        /// </summary>
        private static List<string> GetAddresses(string[] args, string hostName)
        {
            List<string> ips = GetServerIpAddresses(hostName);

            Console.WriteLine("Add-HostName: {0}", hostName);
            ips.Add(hostName);

            // An absent or blank AdditionalHostName adds nothing.
            string additionalHostName = args.GetValueForArgument("AdditionalHostName");
            if (!string.IsNullOrWhiteSpace(additionalHostName))
            {
                Console.WriteLine("Add AdditionalHostName: {0}", additionalHostName);
                ips.Add(additionalHostName);
            }

            return ips;
        }
        
        private static List<string> GetServerIpAddresses(string hostName)
        {
            Console.WriteLine("Get IP for: '{0}'", hostName);

            List<string> ips = new List<string>();            
            // Dns.GetHostAddresses throws if the name cannot be resolved; the exception reaches
            // the catch in Program.Main.
            IPAddress[] addresses = Dns.GetHostAddresses(hostName);
            foreach (IPAddress hostAddress in addresses)
            {
                Console.WriteLine("Add-IP: {0}", hostAddress);
                ips.Add(hostAddress.ToString());
            }
            
            return ips;
        }

        private static string GetHostName()
        {
            var dbConnectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();            
            var dbConnection = dbConnectionFactory.Create();

            string hostName = GetHostName(dbConnection);
            return hostName;
        }

        /// <summary>
        /// Strips an instance name and a port, e.g. "SRV01\INST" gives "SRV01" and "SRV01,1433"
        /// gives "SRV01".
        /// </summary>
        private static string GetHostName(IDBConnection dbConnection)
        {
            var hostName = dbConnection.Server;
            if (hostName.Contains("\\"))
            {
                hostName = hostName.Split('\\')[0];
            }

            if (hostName.Contains(","))
            {
                hostName = hostName.Split(',')[0];
            }

            // "(local)" is not a resolvable DNS name, so it is swapped for this machine's name.
            if (hostName == "(local)")
            {
                hostName = System.Environment.MachineName;
            }

            Console.WriteLine("Use SQL-Server: '" + hostName + "' for Database: '" + dbConnection.Catalog + "'");
            
            return hostName;
        }

        private static void SetUpKernel()
        {
            // Module search is turned off and the kernel reset, so only the bindings registered
            // below are in effect here.
            Kernel.SearchModules = false;
            Kernel.Reset();
            // Singleton scope means GetConnectionString and GetHostName see the same factory
            // instance and its last set-up connection.
            Kernel.Instance.Bind<IDBConnectionFactory>().To<DBConnectionFactory>().InSingletonScope();
            Kernel.Instance.Bind<IFieldRepository>().To<FieldRepository>();
            Kernel.Instance.Bind<ILearningProcessor>().To<LearningProcessor>();
            Kernel.Instance.Bind<IProfileRepository>().To<ProfileRepository>();
            Kernel.Instance.Bind<IPerformanceLogger>().To<PerformanceLogger>();
            Kernel.Instance.Bind<IDoctypeRepository>().To<DoctypeRepository>();
            Kernel.Instance.Bind<IDateTimeFactory>().To<DateTimeFactory>().InSingletonScope();
            Kernel.Instance.Bind<ILicensingService>().To<LicensingService>();
            Kernel.Instance.Bind<ILicensingRepository>().To<LicensingRepository>();
            Kernel.Instance.Bind<IProfileService>().To<ProfileService>();
            Kernel.Instance.Bind<IStatisticService>().To<StatisticService>();
            Kernel.Instance.Bind<IFileService>().To<FileService>();
            Kernel.Instance.Bind<IVersionService>().To<VersionService>();
            Kernel.Instance.Bind<ILastChangeOnService>().To<LastChangeOnService>();
            Kernel.Instance.Bind<IValueListService>().To<ValueListService>();
            Kernel.Instance.Bind<IFormService>().To<FormService>();
            Kernel.Instance.Bind<IScriptService>().To<ScriptService>();
            Kernel.Instance.Bind<ICacheFieldService>().To<CacheFieldService>();
            Kernel.Instance.Bind<IReleaseService>().To<ReleaseService>();
            Kernel.Instance.Bind<ITestsetService>().To<TestsetService>();
            Kernel.Instance.Bind<IMultiPageService>().To<MultiPageService>();
            Kernel.Instance.Bind<IAssemblyService>().To<AssemblyService>();
            Kernel.Instance.Bind<IOcrFileService>().To<OcrFileService>();
            Kernel.Instance.Bind<IServiceFactory>().To<ServiceFactory>().InThreadScope();

            Kernel.Instance.Bind<ILearningFieldRegionCheck>().To<LearningFieldRegionCheck>();
            Kernel.Instance.Bind<IKeywordChecker>().To<KeywordChecker>();
            Kernel.Instance.Bind<IKeywordStatusChecker>().To<KeywordStatusChecker>();            
            Kernel.Instance.Bind<ILearningKeywordSearch>().To<LearningKeywordSearch>();
            Kernel.Instance.Bind<IRecognitionDocumentService>().To<RecognitionDocumentService>();
            Kernel.Instance.Bind<ILogService>().To<LogService>();
            Kernel.Instance.Bind<IVersionRepository>().To<VersionRepository>();
            Kernel.Instance.Bind<ITimeLogRepository>().To<TimeLogRepository>();
            Kernel.Instance.Bind<IAssemblyRepository>().To<AssemblyRepository>();
            Kernel.Instance.Bind<IFileRepository>().To<FileRepository>();
            Kernel.Instance.Bind<ILastChangeOnRepository>().To<LastChangeOnRepository>();
            Kernel.Instance.Bind<IStatisticRepository>().To<StatisticRepository>();
            Kernel.Instance.Bind<IResultRepository>().To<ResultRepository>();
            Kernel.Instance.Bind<IDatabaseAdapter>().To<DatabaseAdapter>().InThreadScope();

            Kernel.Instance.Bind<IEntityCache>().To<EntityCache>().InSingletonScope();
            Kernel.Instance.Bind<IUnitOfWorkFactory>().To<UnitOfWorkFactory>();
            Kernel.Instance.Bind<IRepositoryFactory>().To<RepositoryFactory>().InThreadScope();
            Kernel.Instance.Bind<IRecognitionDocumentRepository>().To<RecognitionDocumentRepository>();
            Kernel.Instance.Bind<ILogRepository>().To<LogRepository>();

            Kernel.Instance.Bind<IDbIdentityService>().To<DbIdentityService>();
            Kernel.Instance.Bind<IIPRepository>().To<IPRepository>();
        }

        /// <summary>
        /// Returns an empty string when the factory reports no setup, which MoveLic treats as a
        /// missing connection string.
        /// </summary>
        private static string GetConnectionString()
        {
            var connectionString = string.Empty;
            var dbConnectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
            if (dbConnectionFactory.IsSetup)
            {
                connectionString = dbConnectionFactory.LastSetupDbConnection.GetConnectionString();
            }
            return connectionString;
        }
    }
}
