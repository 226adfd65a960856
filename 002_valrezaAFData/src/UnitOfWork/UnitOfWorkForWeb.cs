/*
 * A connection-free IUnitOfWork that only keeps state. Commit and Rollback set the same flags as
 * in UnitOfWorkBase, and both Begin overloads return this same instance. Dispose marks it disposed
 * on the first call, however many Begin calls came before.
 */
using System;

namespace valreza.AF.Data.UnitOfWork
{
    public sealed class UnitOfWorkForWeb : IUnitOfWork
    {

        public UnitOfWorkForWeb()
        {
            _createdAt = DateTime.Now;
            _lastUsage = DateTime.Now;
        }

        public DateTime CreatedAt
        {
            get { return _createdAt; }
        }

        public DateTime LastUsage
        {
            get { return _lastUsage; }
        }

        #region Implementation of IUnitOfWork

        public IUnitOfWork Parent
        {
            get { return _parent; }
        }

        public bool IsActive
        {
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

        /// <summary>
        /// Reports Default, the enum's zero value, because nothing assigns _unitOfWorkType.
        /// </summary>
        public UnitOfWorkType UnitOfWorkType
        {
            get { return _unitOfWorkType; }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public void Commit()
        {
            // Once committed or rolled back, the unit stays inactive; a later Commit or Rollback
            // only updates LastUsage.
            if (IsActive)
            {
                _wasCommitted = true;
            }
            _lastUsage = DateTime.Now;
        }

        public void Rollback()
        {
            if (IsActive)
            {
                _wasRolledBack = true;
            }
            _lastUsage = DateTime.Now;
        }

        public IUnitOfWork Begin()
        {
            return this;
        }

        public IUnitOfWork Begin(IUnitOfWork parent)
        {
            // Unlike UnitOfWorkBase.Begin, a null argument clears an existing parent.
            _parent = parent;

            return this;
        }

        /// <summary>
        /// Once this is set, RepositoryFactory.Get rejects the unit.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
        }

        #endregion

        private readonly UnitOfWorkType _unitOfWorkType;
        private bool _isDisposed;
        private IUnitOfWork _parent;
        private int _usageCounter;
        private bool _wasCommitted;
        private bool _wasRolledBack;
        private readonly DateTime _createdAt;
        private DateTime _lastUsage;
    }
}
