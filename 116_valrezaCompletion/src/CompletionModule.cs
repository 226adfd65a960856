/*
 * Registers the completion services with a Ninject kernel. When the kernel loads the module, Load
 * maps each interface to its implementation. The completion and contact services keep Ninject's
 * default transient scope, so each resolution builds a new instance. The status engine, layout and
 * validation executer factories, validity collector and command controller are singletons, shared
 * by every consumer of the kernel.
 */
using valreza.AF.Common.Logging;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Data;
using valreza.Learning.Core.IServices;
using Ninject;
using Ninject.Modules;
using valreza.AF.Presentation.Commands;
using valreza.CompletionV2.WinForm.Factories;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Completion.Validation;
using valreza.CompletionV2.Services.Validation;
using valreza.CompletionV2.WinForm.Validations;
using valreza.Learning.Domain.Entities;

namespace valreza.Completion
{
    public class CompletionModule : NinjectModule
    {
        #region Overrides of NinjectModule

        /// <summary>
        /// Loads the module into the kernel.
        /// </summary>
        public override void Load()
        {
            Bind<ICompletionService>().To<valreza.CompletionV2.Services.CompletionService>();
            Bind<IContactService>().To<CompletionV2.Services.ContactService>();
            // In singleton scope, any state these objects hold lives as long as the kernel and is
            // seen by all callers.
            Bind<ICanStatusBeChangedEngine>().To<CanStatusBeChangedEngine>().InSingletonScope();
            Bind<ILayoutForValidityStateFactory>().To<LayoutForValidityStateFactory>().InSingletonScope();
            Bind<IValidationExecuterFactory>().To<ValidationExecuterFactory>().InSingletonScope();
            Bind<IValidityCollector>().To<ValidityCollector>().InSingletonScope();
            Bind<ICommandController>().To<CommandController>().InSingletonScope();
        }

        #endregion

    }
}
