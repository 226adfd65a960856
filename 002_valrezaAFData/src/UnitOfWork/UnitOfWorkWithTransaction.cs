using System;
using System.Data;
using valreza.Data;

namespace valreza.AF.Data.UnitOfWork
{
    /// <summary>
    /// Unit backed by an IDbTransaction, sharing the transaction of a transactional parent instead
    /// of nesting one.
    /// </summary>
    public sealed class UnitOfWorkWithTransaction : UnitOfWorkBase
    {
        private IDbTransaction _transaction;

        public UnitOfWorkWithTransaction()
        { }

        public UnitOfWorkWithTransaction(IDBConnection connection) : base(connection, UnitOfWorkType.Transaction)
        {}

        public override void OnBegin()
        {
            base.OnBegin();

            if (Parent == null || Parent.UnitOfWorkType != UnitOfWorkType.Transaction)
            {
                // hier haben wir keine Parent oder dieser Parent hat keine Transaktion

                var t = Connection.DBTransaction;

                if (t == null)
                {
                    _transaction = Connection.OpenTransaction();
                }
                else
                {
                    _transaction = t;
                }
            }
            else
            {
                // Parent hat transaction verwende diese
                _transaction = GetParentTransaction(Parent);
            }
        }

        /// <summary>
        /// Walks up the parent chain to the first transaction; returns null when a
        /// non-transactional unit is reached.
        /// </summary>
        private IDbTransaction GetParentTransaction(IUnitOfWork parent)
        {
            var uow = parent as UnitOfWorkWithTransaction;

            if (uow != null)
            {
                if (uow._transaction != null)
                {
                    return uow._transaction;
                }
                else
                    return GetParentTransaction(parent.Parent);
            }
            
            return null;
        }

        public override void Commit()
        {
            // Throws, unlike the base, when the unit has already ended, including after rollback.
            if (!IsActive)
            {
                throw new InvalidOperationException("Transaction already committed");
            }

            if (UsageCounter <= 1)
            {
                // Only a unit without a transactional parent commits the database transaction;
                // a child of a transactional parent just marks itself committed.
                if ((Parent == null || Parent.UnitOfWorkType != UnitOfWorkType.Transaction) && _transaction != null)
                {
                    _transaction.Commit();
                }

                base.Commit();
            }
        }

        public override void Rollback()
        {
            if (!IsActive)
            {
                throw new InvalidOperationException("Transaction already rolled back");
            }


            // A child of a transactional parent only flags itself; the shared transaction is
            // rolled back by the unit that holds it.
            if (Parent == null || Parent.UnitOfWorkType != UnitOfWorkType.Transaction)
            {
                if (_transaction == null)
                {
                    throw new OperationCanceledException("Transaction not startet! Can not rollback!");
                }

                try
                {
                    // Failures are ignored so the unit still ends as rolled back.
                    _transaction.Rollback();
                }
                catch (Exception)
                {
                    //Don't worry we want to rollback our transaction it could not be done by any Exception (sqlexception for example) 
                }
            }

            base.Rollback();
        }
    }
}
