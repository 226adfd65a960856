/*
 * Reference-counted unit of work over one database connection. Each Begin raises a usage counter,
 * links an optional parent, opens the connection if needed and runs the OnBegin hook. Each Dispose
 * lowers the counter, and only the one that brings it to zero rolls back an unfinished unit and
 * closes the connection. Commit and Rollback here only set flags; subclasses do any database work
 * before calling them.
 */
using System;
using System.Data;
using valreza.Data;

namespace valreza.AF.Data.UnitOfWork
{
    public abstract class UnitOfWorkBase : IUnitOfWork
    {
        private readonly IDBConnection _connection;
        private readonly UnitOfWorkType _unitOfWorkType;

        public DateTime CreatedAt
        {
            get { return _createdAt; }
        }

        public DateTime LastUsage
        {
            get { return _lastUsage; }
        }


        protected UnitOfWorkBase(IDBConnection connection, UnitOfWorkType unitOfWorkType)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            _connection = connection;
            _unitOfWorkType = unitOfWorkType;
            _createdAt = DateTime.Now;
            _lastUsage = DateTime.Now;
        }

        public UnitOfWorkBase()
        { }

        #region Properties

        public IDBConnection Connection
        {
            get
            {
                // Reading the connection counts as usage, so LastUsage follows the latest access.
                _lastUsage = DateTime.Now;
                return _connection;
            }
        }

        public IUnitOfWork Parent
        {
            get { return _parent; }
        }

        public bool IsActive
        {
            // This turns false for good after the first Commit or Rollback, because neither flag
            // is ever cleared.
            get { return !WasCommitted && !WasRolledBack; }
        }

        public bool WasCommitted
        {
            get { return _wasCommitted; }
        }

        public bool WasRolledBack
        {
            get { return _wasRolledBack; }
        }

        public UnitOfWorkType UnitOfWorkType
        {
            get { return _unitOfWorkType; }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public int UsageCounter
        {
            get { return _usageCounter; }
        }

        #endregion

        #region virtual functions

        public virtual void Dispose()
        {
            // Example: Begin, Begin, Dispose leaves the counter at 1 and the connection open; a
            // second Dispose brings it to 0 and cleans up. A Dispose with no Begin drops it to -1
            // and also cleans up.
            _usageCounter--;
            _lastUsage = DateTime.Now;

            // UsageCounter = 0
            if (_usageCounter <= 0)
            {
                // A unit that was never committed is rolled back before the connection closes.
                if (IsActive)
                {
                    Rollback();
                }

                // just close connection to db if this uow does not share the connection of a parent uow
                var parentBase = _parent as UnitOfWorkBase;
                // A child on the same IDBConnection object as its parent leaves the closing to the
                // parent, which still uses it.
                if (parentBase == null || !ReferenceEquals(parentBase._connection, _connection))
                {
                    if (_connection != null)
                    {
                        if (_connection.Connection != null && _connection.Connection.State != ConnectionState.Closed)
                            _connection.Close(true);
                        _connection.Dispose();
                    }
                }

                _isDisposed = true;
            }
        }

        public virtual void Commit()
        {
            // Only the first outcome counts: after a Rollback, Commit leaves the flags unchanged.
            if (IsActive)
            {
                _wasCommitted = true;
            }
            _lastUsage = DateTime.Now;
        }

        public virtual void Rollback()
        {
            if (IsActive)
            {
                _wasRolledBack = true;
            }
            _lastUsage = DateTime.Now;
        }

        #endregion

        #region Implementation of IUnitOfWork

        public IUnitOfWork Begin()
        {
            return Begin(null);
        }

        public IUnitOfWork Begin(IUnitOfWork parent)
        {
            // Begin(null) keeps any parent set earlier; it does not clear it.
            if (parent != null)
            {
                _parent = parent;
            }
            _usageCounter++;
            _lastUsage = DateTime.Now;
           
            // open connection if it is not already open
            if (_connection.Connection == null || _connection.Connection.State != ConnectionState.Open)
                _connection.OpenConnection();

            // OnBegin runs after the connection is open, so overrides such as
            // UnitOfWorkWithTransaction can start a transaction on it.
            OnBegin();
            return this;
        }

        public virtual void OnBegin(){}

        #endregion

        private bool _isDisposed;
        private IUnitOfWork _parent;
        private int _usageCounter;
        private bool _wasCommitted;
        private bool _wasRolledBack;
        private readonly DateTime _createdAt;
        private DateTime _lastUsage;

    }
}
