/*
 * Binds IVersionUpdater to DatabaseVersionUpdater in Ninject, with one instance per thread.
 */
using valreza.Learning.VersionManagement;
using Ninject.Modules;

namespace valreza.VersionUpdater
{
    public class VersionUpdaterModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IVersionUpdater>().To<DatabaseVersionUpdater>().InThreadScope();
        }
    }
}
