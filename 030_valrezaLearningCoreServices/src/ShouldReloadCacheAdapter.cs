/*
 * Reports, for one database table, its latest last-change timestamp and its row count, values a
 * caller can compare against cached ones. Initialize must be called first to set the table name
 * and the flags for the last-change and deleted columns. Each query opens a read-committed unit of
 * work and obtains the last-change repository. It passes the deleted-column flag to the
 * repository, commits, and returns the result. Failures are logged and rethrown.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Core.Services
{
    public class ShouldReloadCacheAdapter : ServiceBase.ServiceBase, IShouldReloadCacheAdapter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ShouldReloadCacheAdapter));
        private string _tableName;
        private bool _hasLastChangeOnColumn;
        private bool _hasDeletedColumn;

        /// <summary>
        /// Setting this replaces the table but keeps the column flags from the last Initialize.
        /// </summary>
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public DateTime GetMaxLastChangeOnInDB()
        {
            // With no last-change column, DateTime.MinValue is returned without touching the
            // database.
            if (!_hasLastChangeOnColumn)
                return DateTime.MinValue;
            try
            {
                using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadCommitted, null))
                {
                    var lastChangeOnRepository = this.RepositoryFactory.Get<ILastChangeOnRepository>(uow);
                    lastChangeOnRepository.HasDeletedColumn = _hasDeletedColumn;
                    var dateTime = lastChangeOnRepository.GetLastChangeOn(_tableName);
                    // The commit ends the read transaction before the value is returned.
                    uow.Commit();
                    return dateTime;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        public int GetValueCountInDB()
        {
            try
            {
                using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadCommitted, null))
                {
                    var lastChangeOnRepository = this.RepositoryFactory.Get<ILastChangeOnRepository>(uow);
                    lastChangeOnRepository.HasDeletedColumn = _hasDeletedColumn;
                    // The count is computed by the repository, which was just told whether the
                    // table has a deleted column.
                    int valueCountInDb = lastChangeOnRepository.GetRowCountOf(_tableName);
                    uow.Commit();
                    return valueCountInDb;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Both flags default to false. The adapter is returned so the call can be chained directly
        /// after construction.
        /// </summary>
        public IShouldReloadCacheAdapter Initialize(string tableName, bool hasLastChangeOnColumn = false, bool hasDeletedColumn = false)
        {
            _tableName = tableName;
            _hasLastChangeOnColumn = hasLastChangeOnColumn;
            _hasDeletedColumn = hasDeletedColumn;
            return this;
        }
    }
}
