using valreza.AF.Common.IoC_Kernel;

namespace valreza.Learning.Core.Services.Tests
{
    /// <summary>
    /// The kernel as the programs set it up: 028's three modules, the database at a closed port.
    /// </summary>
    internal static class Modules
    {
        public const string ClosedSqlServer = "Data Source=127.0.0.1,1;User ID=qs;Password=qs;Connect Timeout=2";

        public static void Register()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            Kernel.Instance.Register(new RepositoryModule());
            Kernel.Instance.Register(new ServiceModule());
            Kernel.Instance.Register(new LearningModule());
            Kernel.Instance.Get<valreza.Data.IDBConnectionFactory>().Setup(ClosedSqlServer);
        }
    }
}
