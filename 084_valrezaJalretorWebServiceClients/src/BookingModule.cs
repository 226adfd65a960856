/*
 * Ninject module that binds IDefaultWorkflowUserSetter to BookingHelper.DefaultWorkflowUserSetter
 * when a kernel loads it.
 */
using Ninject.Modules;
using Ninject;
using valreza.Learning.Core.IServices;

namespace valreza.Jalretor.WebServiceClients
{
    public class BookingModule : NinjectModule
    {
        public override void Load()
        {
            // With singleton scope, every resolution from the same kernel returns one shared
            // instance.
            Bind<IDefaultWorkflowUserSetter>().To<BookingHelper.DefaultWorkflowUserSetter>().InSingletonScope();
        }
    }
}
