/*
 * Generic NHibernate repository: each CRUD call fetches the session from the injected unit of
 * work, resets its cache mode to Normal, and hands the entity to that session. Nothing here
 * flushes or commits. For sessions opened by NHibernateHelper, whose flush mode is Commit, writes
 * stay pending until the unit of work's Commit flushes them. Subclasses build their own queries on
 * the protected Queryable.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using NHibernate;
using NHibernate.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;

namespace valreza.AF.Data.NHibernate
{
    /// <summary>
    /// Basisklasse für NHibernate Repositories
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TKey"></typeparam>
    public abstract class NHRepositoryBase<T, TKey> : INHRepository, IRepository<T, TKey> where T : class, IEntitiy<TKey>
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NHRepositoryBase<T, TKey>));

        /// <summary>
        /// The public UnitOfWork setter can replace this, so every session access reads it fresh
        /// instead of caching a session.
        /// </summary>
        private INHUnitOfWork _unitOfWork;

        protected NHRepositoryBase(INHUnitOfWork unitOfWork)
        {
            if (unitOfWork == null)
                throw new System.ArgumentNullException("unitOfWork");

            _unitOfWork = unitOfWork;
        }

        #region IRepository<T,TKey> Members

        public virtual void Insert(T item)
        {
            if (item == null)
                throw new System.ArgumentNullException("item");

            CurrentSession.Save(item);
        }

        public virtual void Update(T item)
        {
            if (item == null)
                throw new System.ArgumentNullException("item");

            CurrentSession.Update(item);
        }

        public virtual void Delete(T item)
        {
            if (item == null)
                throw new System.ArgumentNullException("item");

            CurrentSession.Delete(item);
        }

        public virtual void Refresh(T item)
        {
            if (item == null)
                throw new System.ArgumentNullException("item");

            CurrentSession.Refresh(item);
        }

        public virtual T GetById(TKey id)
        {
            // Session.Get returns null when no row has this id; it does not throw.
            return CurrentSession.Get<T>(id);
        }

        public virtual IList<T> GetAll()
        {
            // The identity Select adds no filter, so ToList runs the query and loads every row of
            // T.
            return Queryable.Select(item => item).ToList();
        }

        #endregion

        protected IQueryable<T> Queryable
        {
            get
            {
                return CurrentSession.Query<T>();
            }
        }

        protected ISession CurrentSession
        {
            get
            {
                // The cache mode is reset on every access, so the next repository call overwrites
                // a mode set elsewhere on a shared session.
                var session = _unitOfWork.Session;
                     session.CacheMode = CacheMode.Normal;
                return session;
            }
        }
        
        public INHUnitOfWork UnitOfWork
        {
            get { return _unitOfWork; }
            set { _unitOfWork = value; }
        }
    }
}
