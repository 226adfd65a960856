/*
 * Stores, reads and deletes CSV, SQL and LDAP import datasources through IDatasourceRepository.
 * Every repository call runs in its own UnitOfWorkType.Client unit of work: the method opens it,
 * gets the repository bound to it from RepositoryFactory, makes one call and commits, so no state
 * is shared between calls. Any exception from inside that block is written to the class logger and
 * rethrown with throw, which keeps the original stack trace. Argument checks sit before the try
 * block, so their exceptions reach the caller without being logged.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;

namespace valreza.Learning.Core.Services
{
    public class DatasourceService : valreza.Learning.Core.ServiceBase.ServiceBase, IDatasourceService
    {
        /// <summary>
        /// One logger for the whole type; every catch block writes the exception here before
        /// rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatasourceService));

        /// <summary>
        /// Rejects a null datasource before any unit of work is opened; the SQL and LDAP save
        /// methods follow the same steps with their own repository call.
        /// </summary>
        public void SaveCsvDatasource(CsvDatasource datasource)
        {
            if (datasource == null) throw new ArgumentNullException("datasource");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    // Commit runs only after the save returns; if SaveCsvDatasource throws,
                    // control goes to the catch and the using block disposes the unit of work
                    // without Commit having been called.
                    repository.SaveCsvDatasource(datasource);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                // Logging and then rethrowing records the failure while the caller still receives
                // the same exception.
                _log.Error(ex);
                throw;
            }
        }

        public void SaveSqlDatasource(SqlDatasource datasource)
        {
            if (datasource == null) throw new ArgumentNullException("datasource");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    repository.SaveSqlDatasource(datasource);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void SaveLdapDatasource(LdapDatasource datasource)
        {
            if (datasource == null) throw new ArgumentNullException("datasource");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    repository.SaveLdapDatasource(datasource);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// No range check is made on datasourceId here, unlike the delete methods, so zero or
        /// negative ids go straight to the repository.
        /// </summary>
        public CsvDatasource GetCsvDatasource(int datasourceId)
        {
            CsvDatasource datasource;

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    // The read is committed like a write; the result is kept in a local so it can
                    // be returned after the unit of work has been disposed.
                    datasource = repository.GetCsvDatasource(datasourceId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // Reached only when no exception occurred, so datasource has always been assigned
            // here.
            return datasource;
        }

        public SqlDatasource GetSqlDatasource(int datasourceId)
        {
            SqlDatasource datasource;

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    datasource = repository.GetSqlDatasource(datasourceId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return datasource;
        }

        /// <summary>
        /// Returns whatever the repository gives for the id, unchanged.
        /// </summary>
        public LdapDatasource GetLdapDatasource(int datasourceId)
        {
            LdapDatasource datasource;

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    datasource = repository.GetLdapDatasource(datasourceId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return datasource;
        }

        /// <summary>
        /// Builds one combined list by running the three private getters in order, CSV, then SQL,
        /// then LDAP, so the result keeps that grouping. Each getter uses its own unit of work, so
        /// the three reads are not one transaction, and an exception in any of them discards the
        /// partial list and propagates to the caller.
        /// </summary>
        public IList<IDatasource> GetAllDatasources()
        {
            var datasources = new List<IDatasource>();

            datasources.AddRange(GetAllCsvDatasources());
            datasources.AddRange(GetAllSqlDatasources());
            datasources.AddRange(GetAllLdapDatasources());

            return datasources;
        }

        /// <summary>
        /// Helper for GetAllDatasources; returns the repository list as is, and a failure is logged
        /// here before it reaches GetAllDatasources.
        /// </summary>
        private IList<CsvDatasource> GetAllCsvDatasources()
        {
            IList<CsvDatasource> datasources;

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    datasources = repository.GetAllCsvDatasources();

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return datasources;
        }

        private IList<SqlDatasource> GetAllSqlDatasources()
        {
            IList<SqlDatasource> datasources;

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    datasources = repository.GetAllSqlDatasources();

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return datasources;
        }

        private IList<LdapDatasource> GetAllLdapDatasources()
        {
            IList<LdapDatasource> datasources;

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    datasources = repository.GetAllLdapDatasources();

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return datasources;
        }

        /// <summary>
        /// Ids of zero or below are rejected with ArgumentOutOfRangeException before any unit of
        /// work is opened; for example DeleteCsvDatasource(0) throws at once and nothing is logged.
        /// </summary>
        public void DeleteCsvDatasource(int datasourceId)
        {
            if (datasourceId <= 0) throw new ArgumentOutOfRangeException("datasourceId");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    // The delete is committed only when the repository call returns without
                    // throwing.
                    repository.DeleteCsvDatasource(datasourceId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void DeleteSqlDatasource(int datasourceId)
        {
            if (datasourceId <= 0) throw new ArgumentOutOfRangeException("datasourceId");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    repository.DeleteSqlDatasource(datasourceId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void DeleteLdapDatasource(int datasourceId)
        {
            if (datasourceId <= 0) throw new ArgumentOutOfRangeException("datasourceId");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    repository.DeleteLdapDatasource(datasourceId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes one row of a CSV datasource by its row id rather than the whole datasource; the
        /// same positive-id rule applies.
        /// </summary>
        public void DeleteCsvDatasourceRow(int dataSourceRowId)
        {
            if (dataSourceRowId <= 0) throw new ArgumentOutOfRangeException("dataSourceRowId");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    repository.DeleteCsvDatasourceRow(dataSourceRowId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void DeleteSqlDatasourceRow(int dataSourceRowId)
        {
            if (dataSourceRowId <= 0) throw new ArgumentOutOfRangeException("dataSourceRowId");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Client))
                {
                    var repository = RepositoryFactory.Get<IDatasourceRepository>(uow);

                    repository.DeleteSqlDatasourceRow(dataSourceRowId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }
}
