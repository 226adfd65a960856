using System.Linq;
using Ninject;
using Ninject.Modules;
using valreza.AF.Common.Assemblies;
using valreza.AF.Common.DateAndTime;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Valreza;
using Xunit;

namespace valreza.AF.Common.Tests
{
    public class ClockModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IDateTimeFactory>().To<DateTimeFactory>().InSingletonScope();
        }
    }

    public class PluginTests
    {
        [Fact]
        public void FindsTheOcrPluginsOfTheAssembly()
        {
            var types = AssemblyManager.GetAllInterfaceTypes(typeof(IOcrPlugin), "valreza.AF.Common");

            Assert.Contains(typeof(ValrezaOcrPlugin), types);
            Assert.True(types.Count >= 5);
            Assert.All(types, t => Assert.False(t.IsAbstract));
        }

        [Fact]
        public void KernelLoadsAModuleFromADllAndResolvesItsBinding()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            try
            {
                Assert.Null(Kernel.Instance.TryGet<IDateTimeFactory>());
                Assert.False(Kernel.Instance.LoadModule("missing.dll"));

                Assert.True(Kernel.Instance.LoadModule(typeof(ClockModule).Assembly.Location));

                Assert.True(Kernel.Instance.HasModule("ClockModule"));
                var clock = Kernel.Get<IDateTimeFactory>();
                Assert.IsType<DateTimeFactory>(clock);
                Assert.Same(clock, Kernel.Instance.Get<IDateTimeFactory>());
                // Loading the same DLL again keeps the one module.
                Assert.True(Kernel.Instance.LoadModule(typeof(ClockModule).Assembly.Location));
                Assert.Single(Kernel.Instance.GetBindings(typeof(IDateTimeFactory)));
            }
            finally
            {
                Kernel.Reset();
            }
        }
    }
}
