/*
 * Answers change-tracking queries for tables by asking WebConnection.Proxy for a table's last
 * change time and its row count. The overload without a table name does not call the proxy at all.
 * The HasDeletedColumn flag is simply stored and returned.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories.Web {
    public class LastChangeOnRepositoryWeb : RepositoryBase,ILastChangeOnRepository {
        private static readonly ILog _log = LogManager.GetLogger(typeof (LastChangeOnRepositoryWeb));

        public LastChangeOnRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }

        #region ILastChangeOnRepository Members

        /// <summary>
        /// Returns the constant DateTime.MinValue without any remote call, so every real timestamp
        /// compares as later than this result.
        /// </summary>
        public DateTime GetLastChangeOn() {
            return DateTime.MinValue;
        }

        /// <summary>
        /// Passes the table name to the proxy unchanged and returns its timestamp as-is.
        /// </summary>
        public DateTime GetLastChangeOn(string tableName) {
            return WebConnection.Proxy.GetLastChangeOn(tableName);
        }

        public int GetRowCountOf(string tableName) {
            return WebConnection.Proxy.GetRowCountOf(tableName);
        }

        /// <summary>
        /// Plain backing field; it is false until a caller sets HasDeletedColumn.
        /// </summary>
        private bool _hasDeletedColumn;
        public bool HasDeletedColumn
        {
            get { return _hasDeletedColumn; }
            set { _hasDeletedColumn = value; }
        }

        #endregion
    }
}
