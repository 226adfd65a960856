/*
 * Owns one NHibernate session for its whole life. The session is opened from NHibernateHelper's
 * shared factory or supplied by the caller, exposed to repositories, flushed by Commit and closed
 * on Dispose.
 */
using System;
using NHibernate;

namespace valreza.AF.Data.NHibernate
{
    /// <summary>
    /// Klasse para manejo de las Session de NHibernate
    /// </summary>
    public class NHUnitOfWork : IDisposable, INHUnitOfWork
    {
        #region Member

        private readonly ISession _session;
        private bool _isDisposed;

        #endregion  

        public NHUnitOfWork()
        {
            _session = NHibernateHelper.OpenSession();
        }

        public NHUnitOfWork(ISession session)
        {
            if (session == null) throw new ArgumentNullException("session");

            _session = session;
        }

        #region Implementation of INHUnitOfWork

        public ISession Session
        {
            get { return _session; }
        }

        public void Commit()
        {
            // This only flushes pending changes; no NHibernate transaction is started or committed
            // here.
            _session.Flush();
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public void Dispose()
        {
            if (_session != null)
            {
                _session.Close();
                _session.Dispose();

            }
            // This is set after closing, so IsDisposed lets RepositoryFactory reject this unit.
            _isDisposed = true;
        }

        #endregion
    }
}
