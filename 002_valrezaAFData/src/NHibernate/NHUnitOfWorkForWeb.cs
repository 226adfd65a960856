/*
 * An INHUnitOfWork that holds no session: Session returns null, Commit does nothing, and Dispose
 * only sets the flag that IsDisposed reports.
 */
using System;
using valreza.AF.Data.UnitOfWork;

namespace valreza.AF.Data.NHibernate
{
    public class NHUnitOfWorkForWeb : IDisposable, INHUnitOfWork
    {
        #region INHUnitOfWork

        public global::NHibernate.ISession Session
        {
            get
            {
                return null;
            }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public void Commit()
        {}

        #endregion

        #region IDisposable

        public void Dispose()
        {
            _isDisposed= true;
        }

        #endregion

        private bool _isDisposed;
    }
}
