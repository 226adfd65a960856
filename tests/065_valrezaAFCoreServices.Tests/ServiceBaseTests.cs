/*
 * Tests that a service created through the service factory reuses the unit of work its caller
 * passes in, and that the factory refuses a unit of work once it is disposed. SampleService only
 * exposes ServiceBase's protected members so the tests can reach them. With the static UseWeb flag
 * set, an untyped unit of work is the web one.
 */
using System;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using Xunit;

namespace valreza.AF.Core.Services.Tests
{
    public class ServiceBaseTests
    {
        public class SampleService : ServiceBase
        {
            public IRepositoryFactory Repositories => RepositoryFactory;

            public IUnitOfWork Open() => CreateUnitOfWork(UnitOfWorkType.Default);

            public IUnitOfWork OpenWithoutType() => CreateUnitOfWork();
        }

        [Fact]
        public void ServicesFromTheFactoryShareTheCallersUnitOfWork()
        {
            // Bound as the Learning service and repository modules bind them.
            Kernel.Instance.Rebind<IRepositoryFactory>().To<RepositoryFactory>();
            Kernel.Instance.Rebind<IServiceFactory>().To<ServiceFactory>();
            Kernel.Instance.Rebind<SampleService>().ToSelf();

            var unitOfWork = new UnitOfWorkForWeb();
            // The factory hands this unit of work to the new service, and the service's own
            // factory carries it on.
            SampleService service = Kernel.Instance.Get<IServiceFactory>().Get<SampleService>(unitOfWork);

            Assert.IsType<RepositoryFactory>(service.Repositories);
            Assert.IsType<ServiceFactory>(service.ServiceFactory);
            // Same instance: CreateUnitOfWork returns the shared unit of work instead of opening a
            // new one.
            Assert.Same(unitOfWork, service.Open());

            unitOfWork.Dispose();
            // Once disposed, the unit of work is refused with an ArgumentException.
            Assert.Throws<ArgumentException>(() => service.ServiceFactory.Get<SampleService>(unitOfWork));
        }

        [Fact]
        public void InAWebHostTheUnitOfWorkWithoutATypeIsTheRequestsOne()
        {
            // UseWeb is static and shared by all tests, so the finally block puts it back to
            // false.
            ServiceBase.UseWeb = true;
            try
            {
                Assert.IsType<UnitOfWorkForWeb>(new SampleService().OpenWithoutType());
            }
            finally
            {
                ServiceBase.UseWeb = false;
            }
        }
    }
}
