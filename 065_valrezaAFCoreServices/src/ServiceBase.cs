using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Data.NHibernate;
using Ninject;

namespace valreza.AF.Core.Services
{
    /// <summary>
    /// Base for business services: gets repository and service factories from the container or the
    /// caller, and opens units of work for the chosen data technology.
    /// </summary>
    public class ServiceBase : IService, IDisposable
    {
        private readonly IRepositoryFactory _repositoryFactory;
        private readonly IServiceFactory _serviceFactory;

        protected IRepositoryFactory RepositoryFactory
        {
            get { return _repositoryFactory; }
        }

        public IServiceFactory ServiceFactory
        {
            get { return _serviceFactory; }
        }

        /// <summary>
        /// Set this flag to true to prevent automatic reloading of often used completion caches.
        /// Useful for lowering startup time (eg. in a client application)
        /// </summary>
        public static bool DisableOftenUsedCompletionCacheReloading { get; set; }

        private readonly UnitOfWorkHelper _unitOfWorkHelper= new UnitOfWorkHelper();
        
        /// <summary>
        /// IMPORTANT! Set this value to true in applications which have its own Connection managing and transaction handling mechanism (=> Common, Backend)
        /// </summary>
        public static bool UseWeb { get; set; }

        private static readonly ILog _log = LogManager.GetLogger(typeof(ServiceBase));

        public void Dispose()
        {

        }

        protected ServiceBase()
        {
            // TryGet returns null when no binding exists, so either factory may be null here.
            _repositoryFactory = Kernel.Instance.TryGet<IRepositoryFactory>();
            _serviceFactory = Kernel.Instance.TryGet<IServiceFactory>();
        }

        protected ServiceBase(IServiceFactory serviceFactory,IRepositoryFactory repositoryFactory)
        {
            _repositoryFactory = repositoryFactory;
            _serviceFactory = serviceFactory;
        }

        /// <summary>
        /// If not overriden, new instance is created per request internally or per thread internally in case of Client application
        /// Important! When the Service uses SP then the SP will run under database user, which is specified in the connection string => all SP readonly rights should be attched 
        /// to this user (=> database level). Application user is not relevent. 
        /// </summary>
        protected virtual IUnitOfWork CreateUnitOfWork()
        {
            // In web hosts the request's shared unit of work is returned.
            if (UseWeb)
            {
                return new UnitOfWorkForWeb();
            }

            return _unitOfWorkHelper.CreateUnitOfWork(UnitOfWorkType.EntityFramework, null);
        }

        protected virtual IUnitOfWork CreateUnitOfWork(string connectionString)
        {
            // In web hosts the request's shared unit of work is returned and connectionString is
            // ignored.
            if (UseWeb)
            {
                return new UnitOfWorkForWeb();
            }

            return _unitOfWorkHelper.CreateUnitOfWork(UnitOfWorkType.EntityFramework, connectionString);
        }

        protected virtual INHUnitOfWork CreateNHUnitOfWork()
        {
            if (UseWeb)
            {
                // Web hosts get the request's shared NHibernate unit of work instead of one from
                // the helper.
                return new NHUnitOfWorkForWeb();
            }

            return _unitOfWorkHelper.CreateNHUnitOfWork();
        }

        /// <summary>
        /// If not overriden, new instance is created per request internally or per thread internally in case of Client application
        /// </summary>
        protected virtual IUnitOfWork CreateUnitOfWork(UnitOfWorkType unitOfWorkType, string connectionString=null)
        {
            // UseWeb wins over both arguments: web hosts always get UnitOfWorkForWeb whatever type
            // is asked for.
            if (UseWeb)
            {
                return new UnitOfWorkForWeb();
            }

            return _unitOfWorkHelper.CreateUnitOfWork(unitOfWorkType , connectionString);
        }

        /// <summary>
        /// Hands the caller's unit of work to the helper so later units of work can share it;
        /// returns this for chaining.
        /// </summary>
        public virtual IService ReuseUnitOfWork(IUnitOfWork unitOfWork)
        {
            _unitOfWorkHelper.ReuseUnitOfWork(unitOfWork);
            return this;
        }
    }
}
