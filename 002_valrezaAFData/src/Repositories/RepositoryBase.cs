/*
 * Base for repositories built on a plain unit of work. It keeps the unit passed to the constructor
 * and, when that unit is a UnitOfWorkBase, exposes its database connection.
 * LastChangeOnForEntityChanged uses that connection for an optimistic concurrency check: it counts
 * rows whose LastChangeOn differs from the caller's copy.
 */
using System;
using System.Data;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;

namespace valreza.AF.Data.Repositories
{
    public abstract class RepositoryBase : IDisposable, IRepository
    {
        protected RepositoryBase(IUnitOfWork unitOfWork)
        {
            if (unitOfWork == null) throw new ArgumentNullException("unitOfWork");

            _uow = unitOfWork;
        }

        public IUnitOfWork UnitOfWork
        {
            get { return _uow; }
        }

        public IDBConnection DBConnection
        {
            get
            {
                // Only UnitOfWorkBase exposes a connection; with any other IUnitOfWork, such as
                // UnitOfWorkForWeb, this getter throws.
                var uow = this.UnitOfWork as UnitOfWorkBase;
                if (uow != null)
                {
                    return uow.Connection;
                }

                throw new NotSupportedException("Only UnitOfWorkBase is supported");
            }
        }

        /// <summary>
        /// Does nothing, because the unit of work, not the repository, closes the connection.
        /// </summary>
        public virtual void Dispose() { }

        /// <summary>
        /// Returns true if someone makes a change on an entitiy in database and save it (Id + Name + LastChangeOn).
        /// </summary>
        /// <param name="tableName">Exact name of DSView used in sql select statement</param>
        /// <param name="id">Version PK (auto increment)</param>
        /// <param name="lastChangeOn">last changed on from dataset</param>
        /// <returns></returns>
        public Boolean LastChangeOnForEntityChanged(string tableName, int id, DateTime lastChangeOn)
        {
            // Invalid input returns false, meaning unchanged, instead of throwing; any date before
            // the year 2000 counts as invalid.
            if (String.IsNullOrWhiteSpace(tableName) || id < 0 || lastChangeOn < new DateTime(2000, 1, 1)) return false;
            // The table name is concatenated into the SQL, so only letters, digits, underscore,
            // dot and square brackets are allowed; anything else returns false. Example:
            // dbo.[Orders_1] passes, Orders;DROP returns false.
            if (!tableName.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '[' || c == ']')) return false;

            try
            {
                // The finally block calls Close on every path, success or failure.
                DBConnection.Open();

                var sql = "SELECT Count(Id) FROM " + tableName + " WITH (NOLOCK) WHERE Id=@id AND LastChangeOn != @lastChangeOn;";

                if (lastChangeOn == DateTime.MinValue)
                {
                    lastChangeOn = new DateTime(1753, 1, 1);
                }

                using (IDbCommand cmd = Statics.GetCommand(Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection), DBConnection))
                {
                    var param = Database.GetDbParameter("id", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("lastChangeOn", lastChangeOn, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // True when the row with this id carries a LastChangeOn other than the given
                    // value, meaning it was saved since it was read; a missing id counts zero and
                    // gives false.
                    return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
                }
            }
            catch
            {
                // Any failure, including query errors, is passed on to the caller.
                throw;
            }
            finally
            {
                DBConnection.Close();
            }
        }

        #region private

        private readonly IUnitOfWork _uow;

        #endregion
    }
}
