/*
 * Builds repositories through the Ninject kernel, passing the given unit of work as the
 * constructor argument named unitOfWork. Both overloads first reject a null or already disposed
 * unit.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Data.NHibernate;
using valreza.AF.Data.UnitOfWork;
using Ninject;

namespace valreza.AF.Data.Repositories
{
    /// <summary>
    ///  Create a new Repository, 
    ///  UnitOfWork is injected to the RepositoryConstructor
    /// </summary>
    public class RepositoryFactory : IRepositoryFactory
    {
        #region Member of IRepositoryFactory

        public T Get<T>(IUnitOfWork unitOfWork) where T : class, IRepository
        {
            if (unitOfWork == null) throw new ArgumentNullException("unitOfWork");
            if (unitOfWork.IsDisposed) throw new ArgumentException("unitOfWork is disposed!", "unitOfWork");

            // This name must match the repository constructor parameter, as in RepositoryBase and
            // NHRepositoryBase; if that parameter is renamed, the argument is no longer applied.
            var unitofworkParam = new Ninject.Parameters.ConstructorArgument("unitOfWork", unitOfWork);

            return IoC_Kernel.Kernel.Instance.Get<T>(unitofworkParam);
        }

        /// <summary>
        /// Chosen when the argument's static type is INHUnitOfWork, in which case T must be an
        /// NHibernate repository.
        /// </summary>
        public T Get<T>(INHUnitOfWork unitOfWork) where T : class, INHRepository
        {
            if (unitOfWork == null) throw new ArgumentNullException("unitOfWork");
            if (unitOfWork.IsDisposed) throw new ArgumentException("unitOfWork is disposed!", "unitOfWork");

            var unitofworkParam = new Ninject.Parameters.ConstructorArgument("unitOfWork", unitOfWork);

            return IoC_Kernel.Kernel.Instance.Get<T>(unitofworkParam);
        }

        #endregion

    }

}
