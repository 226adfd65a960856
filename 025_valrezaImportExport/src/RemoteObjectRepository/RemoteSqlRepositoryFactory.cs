/*
 * Creates RemoteSqlRepository instances over a unit of work built from a connection string. The
 * string comes from a SQL data-source model, from profile settings, or from the application's own
 * database when the profile asks for it. The private static CreateUnitOfWorkFactory checks the
 * string, logs it with the password masked and, on a developer PC, tries one connection. The model
 * overload creates its own unit of work, while the profile-based repository overload takes one
 * from the caller.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Data;
using Ninject;
using Ninject.Parameters;
using valreza.AF.Common.Tools;

namespace valreza.ImportExport.RemoteObjectRepository
{
    public class RemoteSqlRepositoryFactory : IRemoteObjectRepositoryFactory
    {
        public IRemoteObjectRepository CreateRemoteObjectRepository(IDatasourceImportModel datasource)
        {
            // The cast throws InvalidCastException for any model that is not a
            // SqlDatasourceImportModel.
            var sqlDatasource = (SqlDatasourceImportModel)datasource;

            IUnitOfWorkFactory unitOfWorkFactory = CreateUnitOfWorkFactory(sqlDatasource);

            // This single unit of work is what the new repository is built on.
            IUnitOfWork uow = unitOfWorkFactory.Create();

            var remoteRepo = new RemoteSqlRepository(uow);
            remoteRepo.EnableDifferenceSync = sqlDatasource.EnableDifferenceSync;
            remoteRepo.OffsetForDifferenceSyncInMinutes = sqlDatasource.DifferenceSyncOffsetInMinutes;
            remoteRepo.SourcePrefix = sqlDatasource.TablePrefix;
            remoteRepo.SourcePostfix = sqlDatasource.TableSuffix;
            remoteRepo.CommandTimeoutInSeconds = sqlDatasource.CommandTimeoutInSeconds;

            return remoteRepo;
        }
        public IRemoteObjectRepository CreateRemoteObjectRepository(BaseDatasourceRowImportModel datasourceRow)
        {
            var basicDatasourceRowImportModel = (BasicDatasourceRowImportModel)datasourceRow;
            return CreateRemoteObjectRepository(basicDatasourceRowImportModel.DataSource);
        }

        #region Dynamic: UnitOfWorkFactory CreateUnitOfWorkFactory(SqlDatasourceImportModel sqlDatasource)
        private IUnitOfWorkFactory CreateUnitOfWorkFactory(SqlDatasourceImportModel sqlDatasource)
        {
            string connectionstring = sqlDatasource.ConnectionString;
            // Model-based sources always use their own connection string, never the application
            // database.
            return CreateUnitOfWorkFactory(false, connectionstring);
        }
        #endregion

        #region Dynamic: UnitOfWorkFactory CreateUnitOfWorkFactory(Profile profile, string clientNumber)
        public IUnitOfWorkFactory CreateUnitOfWorkFactory(Profile profile, string clientNumber)
        {
            string connectionstring = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_ConnectionString, "", clientNumber);
            // When this flag is set, the configured connection string is ignored in favour of the
            // application database.
            bool storedInCaptureThisDB = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_UseCaptureThisDatebaseForConnectionString, false, clientNumber);

            return CreateUnitOfWorkFactory(storedInCaptureThisDB, connectionstring);
        }
        #endregion

        private static IUnitOfWorkFactory CreateUnitOfWorkFactory(bool useInternalDb, string connectionString)
        {
            // Only while a debugger is attached, a connection string that contains none of the
            // listed names is logged as a warning, password masked.
            if (!useInternalDb && System.Diagnostics.Debugger.IsAttached)
            {
                if (!connectionString.Contains("Stammdaten_Buchhalter") && !connectionString.Contains("Stammdaten_Postverteiler") && !connectionString.Contains("ERP") && !connectionString.Contains("(local)"))
                {
                    _log.WarnFormat("use external DB: " + connectionString.ReplacePassword());
                }
            }

            if (useInternalDb)
            {
                _log.InfoFormat("USE CAPTURETHIS DATABASE");
                // Replaced by the connection string of the registered IDBConnectionFactory.
                connectionString = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().Create().GetConnectionString();
            }

            // Checked after that replacement, so a blank configured string is accepted when the
            // internal database is used.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new System.OperationCanceledException("Connectionstring for DataSync not configured!");
            }

            _log.InfoFormat("Use {0} for sync", connectionString.ReplacePassword());
            IUnitOfWorkFactory unitOfWorkFactory = CreateUnitOfWorkFactory(connectionString);

            // TestConnection
            if (DebugTools.IsDeveloperPC())
            {
                // Creating one unit of work serves as a connection probe; a failure is only
                // logged, and the factory is still returned.
                try
                {
                    unitOfWorkFactory.Create();
                }
                catch (System.Exception ex)
                {
                    _log.WarnFormat("Verbindung nach " + connectionString.ReplacePassword() + " nicht möglicn: " + ex.Message);
                }
            }

            return unitOfWorkFactory;
        }

        #region UnitOfWorkFactory CreateUnitOfWorkFactory(string externalConnectionString)
        private static IUnitOfWorkFactory CreateUnitOfWorkFactory(string externalConnectionString)
        {
            // Wraps the connection string in a DBConnectionFactory, which the returned
            // UnitOfWorkFactory then uses.
            var factory = new DBConnectionFactory();
            factory.Setup(externalConnectionString);

            var uow = new UnitOfWorkFactory(factory);

            return uow;
        }
        #endregion

        #region Dynamic:  RemoteSqlRepository CreateRemoteObjectRepository(Profile profile,string clientNumber, IUnitOfWork uow)
        public RemoteSqlRepository CreateRemoteObjectRepository(Profile profile, string clientNumber, IUnitOfWork uow)
        {
            // The caller supplies the unit of work, for example one made by the factory from
            // CreateUnitOfWorkFactory(profile, clientNumber).
            var remoteRepo = new RemoteSqlRepository(uow);
            // A command-line argument overrides the profile; with neither, difference sync is on
            // only on a developer PC.
            remoteRepo.EnableDifferenceSync = System.Environment.GetCommandLineArgs().GetValueForArgument<bool?>(ProfileCustomSettingConstants.MasterDataSync_EnableDifferenceSync, null) ?? profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_EnableDifferenceSync, DebugTools.IsDeveloperPC(), clientNumber);
            // The offset comes from an argument or the client or global setting, defaulting to 0
            // minutes.
            remoteRepo.OffsetForDifferenceSyncInMinutes = profile.GetCustomSettingValueByArgumentOrForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_DifferenceSyncOffsetInMinutes, 0, clientNumber);
            remoteRepo.SourcePrefix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_TablePrefix, "", clientNumber);
            remoteRepo.SourcePostfix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_TablePostfix, "", clientNumber);
            // The timeout is read without a client number and defaults to 3600 seconds.
            remoteRepo.CommandTimeoutInSeconds = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_SQL_CommandTimeoutInSeconds, 3600);

            return remoteRepo;
        }
        #endregion

        #region fields
        /// <summary>
        /// Shared by the static CreateUnitOfWorkFactory helpers for their warnings and connection
        /// messages.
        /// </summary>
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(RemoteSqlRepositoryFactory));
        #endregion
    }
}
