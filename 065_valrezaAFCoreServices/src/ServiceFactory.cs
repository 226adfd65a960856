/*
 * Resolves services from the shared Ninject kernel and, when given a live unit of work, makes the
 * resolved service reuse it.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.UnitOfWork;
using Ninject;

namespace valreza.AF.Core.Services
{
    public class ServiceFactory : IServiceFactory
    {
        public T Get<T>() where T : class, IService
        {
            return Get<T>(null);
        }

        public T Get<T>(IUnitOfWork unitOfWork) where T : class, IService
        {
            // TryGet yields null when T cannot be resolved, and that null is returned as is.
            var service = Kernel.Instance.TryGet<T>();
            if (unitOfWork != null)
            {
                // A disposed unit of work is rejected before any service can adopt it.
                if (unitOfWork.IsDisposed)
                {
                    throw new System.ArgumentException("unitOfWork is disposed!", "unitOfWork");
                }

                if (service != null)
                {
                    service.ReuseUnitOfWork(unitOfWork);
                }
            }
            return service;
        }
    }
}
