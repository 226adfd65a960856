/*
 * Runs the initializer program's entry point after resetting the kernel and binding a recording
 * service, then checks that Main hands the very same argument array to
 * ITestRunInitializerService.Run.
 */
using System.Reflection;
using Ninject;
using valreza.Learning.Core.IServices;
using Xunit;

namespace valreza.CaptureThis.TestRunInitializer.Tests
{
    public class ProgramTests
    {
        private class RecordingService : ITestRunInitializerService
        {
            public string[] Args;
            public void Run(string[] args) { Args = args; }
        }

        [Fact]
        public void Main_RunsTheBoundTestRunInitializerWithTheArguments()
        {
            var service = new RecordingService();
            IoC_Kernel.Kernel.SearchModules = false;
            IoC_Kernel.Kernel.Reset();
            IoC_Kernel.Kernel.Instance.Bind<ITestRunInitializerService>().ToConstant(service);
            var args = new[] { "/DB=Data Source=.", "/InstancePath=inst" };

            // The entry point is reached through the loaded assembly's EntryPoint, so the test
            // needs no reference to the program's class.
            Assembly.Load("valreza.CaptureThis.TestRunInitializer").EntryPoint.Invoke(null, new object[] { args });

            Assert.Same(args, service.Args);
        }
    }
}
