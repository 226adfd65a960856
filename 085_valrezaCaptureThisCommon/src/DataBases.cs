/*
 * Builds one connection string for the process and gives it to a connection factory and, on
 * request, to NHibernateHelper. GetConnectionString tries a LearningDB command-line value first.
 * It then tries the LearningToolDatabase config entry, then the GetConnectionString4Dev value or a
 * string assembled from server, database, user and password lookups. It caches the result with an
 * Application Name appended. Setup pushes that string into the factory and checks IsSetup, and
 * SetUpConnection does the same with a factory resolved from the Ninject kernel. Passwords are
 * masked by a regex before the string is logged.
 */
using System;
using System.Configuration;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.NHibernate;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using Ninject;

namespace valreza.CaptureThis.Common
{
    public class DataBases : DataBasesDevConfig
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataBases));

        // CALL this method in App.Startup
        public static IDBConnectionFactory Setup(IDBConnectionFactory dBConnectionFactory, bool setUpNHibernate = false)
        {
            // The null check runs before the connection string is resolved, so a missing factory
            // leaves no cached string behind.
            if(dBConnectionFactory == null) throw new ArgumentNullException(nameof(dBConnectionFactory));

            var connectionString = GetConnectionString();
            // The string is echoed only when DebugTools.IsCurrentPc is true, and even then with
            // the password masked.
            if(valreza.AF.Common.Tools.DebugTools.IsCurrentPc())
            {
                DebugCTTools.WriteLine4Debug("Setup: " + MaskPassword(connectionString), true);
            }
            dBConnectionFactory.Setup(connectionString);

            // A failed factory setup is only logged, not thrown, so callers must check IsSetup on
            // the returned factory themselves.
            var isSetup = dBConnectionFactory.IsSetup;
            if(!isSetup) _log.ErrorFormatOrConsole("Setup of ConnectionString failed: {0}", MaskPassword(connectionString));

            if(setUpNHibernate)
            {
                // NHibernate gets the string only if the factory accepted it; otherwise its
                // connection string is cleared to null.
                if(isSetup)
                {
                    NHibernateHelper.ConnectionString = connectionString;
                }
                else
                {
                    NHibernateHelper.ConnectionString = null;
                }
            }

            return dBConnectionFactory;
        }

        /// <summary>
        /// Use this only for legacy --> <see cref="Setup"/>
        /// </summary>
        /// <returns></returns>
        public static IDBConnectionFactory SetUpConnection(bool setUpNHibernate = false)
        {
            // The factory comes from the Ninject kernel, so the kernel must already have a binding
            // for IDBConnectionFactory.
            var factory = Kernel.Instance.Get<IDBConnectionFactory>();

            Setup(factory, setUpNHibernate);

            if(!factory.IsSetup)
            {
                _log.ErrorFormatOrConsole("Setup of IDBConnectionFactory failed");
            }

            return factory;
        }

        /// <summary>
        /// Static cache shared by every caller in the process, holding the resolved string with
        /// Application Name appended; nothing shown resets it.
        /// </summary>
        private static string _connectionString = null;

        /// <summary>
        /// <para/> 1. CL-Parameter: "LearningDB"
        /// <para/> 2. Connectionstring
        /// <para/> 3. DevelopersConfig:
        /// <para/>     a. Server
        /// <para/>     b. Instance
        /// <para/>     c. ConnectionString
        /// </summary>
        public static string GetConnectionString()
        {
            // A cache holding only whitespace counts as empty and triggers a new lookup.
            if(!string.IsNullOrWhiteSpace(_connectionString)) return _connectionString;

            var commandLineArgs = Environment.GetCommandLineArgs();

            var parser = new LearningArgumentParser(commandLineArgs);
            string learningDB = parser.LearningDB;
            if(!string.IsNullOrWhiteSpace(learningDB))
            {
                _connectionString = AppendApplicationName(learningDB);
                // The first call returns the raw value, while the cache and every later call get
                // the version with Application Name appended.
                return learningDB;
            }

            var connectionConfigString = ConfigurationManager.ConnectionStrings["LearningToolDatabase"];
            if(connectionConfigString != null)
            {
                var cs = connectionConfigString.ConnectionString;
                if(!string.IsNullOrWhiteSpace(cs))
                {
                    // Placeholder values, ending in "_XXX" or containing "{KundenName}", are
                    // logged and skipped, so resolution falls through to the developer
                    // configuration.
                    if(cs.EndsWith("_XXX") || cs.Contains("{KundenName}"))
                    {
                        _log.ErrorFormat("Datenbank ist noch nicht konfiguriert");
                    }
                    else if(cs.Contains("(local)\\INSTANCE"))
                    {
                        _log.ErrorFormat("DUMMY Instanz ist noch konfiguriert ((local)\\INSTANCE)");
                    }
                    else
                    {
                        _connectionString = AppendApplicationName(cs);
                        return cs;
                    }
                }
            }

            var connectionDevConfigString = GetConnectionString4Dev();
            if(string.IsNullOrWhiteSpace(connectionDevConfigString))
            {
                //1. Server
                string dbServer = GetDBServerName();
                //2. Instance
                string dbName = GetDBName();

                //3. Connectionstring
                string user = GetUser();
                string password = GetPassword();

                // With server "SRV" and database "Learn" this gives "Data Source=SRV;Initial
                // Catalog=Learn;Persist Security Info=True".
                connectionDevConfigString = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True", dbServer, dbName);
                // A non-empty user selects SQL Server authentication, and an empty user selects
                // Windows integrated security.
                if(!string.IsNullOrEmpty(user)) // Use TRUE SQL Server account
                {
                    if(string.IsNullOrWhiteSpace(password))
                    {
                        // A user without a password stops the whole lookup with an exception
                        // instead of building a partial string.
                        throw new OperationCanceledException("Password is missing!");
                    }

                    connectionDevConfigString = string.Format("{0};Password={1};User ID={2};", connectionDevConfigString, password, user);
                }
                else // use Integrated SQL Server account, that means Windows-Account, so DBA should take care of this correctly..
                {
                    connectionDevConfigString = string.Format("{0};Integrated Security=true;", connectionDevConfigString);
                    _log.InfoFormat("Integrated Security User: {0}\\{1}", Environment.UserDomainName, Environment.UserName);
                }
            }

            _connectionString = AppendApplicationName(connectionDevConfigString);
            return connectionDevConfigString;
        }

        /// <summary>
        /// Adds ";Application Name=&lt;executable name without spaces&gt;" unless the string
        /// already names one, checked case-insensitively. For example, "Data Source=SRV" with
        /// executable name "My App" becomes "Data Source=SRV;Application Name=MyApp". A null or
        /// whitespace string is returned unchanged.
        /// </summary>
        public static string AppendApplicationName(string connectionString)
        {
            if(!string.IsNullOrWhiteSpace(connectionString))
            {
                if(!connectionString.ToLower().Contains("Application Name=".ToLower()))
                {
                    string execFileName = ApplicationExecutableHelper.ExecutableFileName.Replace(" ", "");
                    Console.WriteLine("Append \"Application Name=" + execFileName + "\" to ConnectionString");
                    connectionString += ";" + string.Format("Application Name={0}", execFileName);
                }
            }

            return connectionString;
        }

        private static string MaskPassword(string connectionString)
        {
            if(string.IsNullOrEmpty(connectionString)) return connectionString;

            // The captured key keeps its original casing. For example, "Server=x;pwd = abc;User
            // ID=u" becomes "Server=x;pwd=***;User ID=u".
            return Regex.Replace(connectionString, @"(?i)\b(password|pwd)\s*=\s*[^;]*", "$1=***");
        }
    }
}
