using System;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Login;
using Xunit;

namespace valreza.Learning.Core.ServiceBase.Tests
{
    public class ServiceBaseTests
    {
        public class SampleService : ServiceBase
        {
            public IEntityCache Cache => EntityCache;
        }

        public class SampleSession : IUserSession
        {
            public Login Login { get; set; }
        }

        [Fact]
        public void EntitiesAreStampedWithTheSessionUserAndTheCreatorKeptOnUpdate()
        {
            var service = new SampleService();
            Kernel.Instance.Rebind<IUserSession>().ToConstant(new SampleSession { Login = new Login(new User { Name = "anna" }) });
            try
            {
                var entity = new User { Name = "x" };
                service.SetEntityValuesByCurrentUserSession(entity, isInsert: true);
                Assert.Equal("anna", entity.CreatedBy);
                Assert.Equal("anna", entity.ChangedBy);

                Kernel.Instance.Rebind<IUserSession>().ToConstant(new SampleSession { Login = new Login(new User { Name = "bert" }) });
                DateTime before = DateTime.Now;
                service.SetEntityValuesByCurrentUserSession(entity);
                Assert.Equal("anna", entity.CreatedBy);
                Assert.Equal("bert", entity.ChangedBy);
                Assert.True(entity.LastChangeOn >= before);

                Assert.Throws<ArgumentNullException>(() => service.SetEntityValuesByCurrentUserSession(null));
            }
            finally
            {
                Kernel.Instance.Unbind<IUserSession>();
            }
        }

        [Fact]
        public void TheEntityCacheIsResolvedOnceFromTheKernel()
        {
            var service = new SampleService();
            Kernel.Instance.Rebind<IEntityCache>().To<EntityCache>();
            try
            {
                IEntityCache cache = service.Cache;
                Assert.IsType<EntityCache>(cache);
                Assert.Same(cache, service.Cache);
            }
            finally
            {
                Kernel.Instance.Unbind<IEntityCache>();
            }
        }
    }
}
