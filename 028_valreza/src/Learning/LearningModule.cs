/*
 * Registers the learning application's services with Ninject so that a kernel loading this module
 * resolves each interface here to one shared instance. The main manager also gets fixed
 * constructor arguments and an activation callback.
 */
using System;
using valreza.AF.Common.DateAndTime;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.ExceptionHandler;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.FileManagement;
using Ninject.Modules;

namespace valreza.Learning
{
    public class LearningModule : NinjectModule
    {
        public override void Load()
        {
            Action<Ninject.Activation.IContext, IMainManager> activationAction = OnActivation;
            // The argument names must match MainManager's constructor parameter names, or
            // resolution fails at activation.
            Bind<IMainManager>().To<MainManagement.MainManager>().InSingletonScope()
                .WithConstructorArgument("initializeCache", true)
                .WithConstructorArgument("useWorkflow", true)
                .OnActivation(activationAction);

            Bind<IPerformanceLogger>().To<DummyPerformanceLogger>().InSingletonScope();

            Bind<LearningSettings>().To<LearningSettings>().InSingletonScope();
            Bind<IFileCommunication>().To<FileCommunicationV2>().InSingletonScope();

            Bind<IExceptionHandler>().To<DetailedExceptionHandler>().InSingletonScope();
            Bind<IDateTimeFactory>().To<DateTimeFactory>().InSingletonScope();

            Bind<ILayoutFactory>().To<LayoutFactory>().InSingletonScope();
            Bind<ILayoutUpdater>().To<LayoutUpdater>().InSingletonScope();
            // Rebind removes any IPageSkipChecker binding the kernel already holds before adding
            // this one, so this implementation is used.
            Rebind<IPageSkipChecker>().To<PageSkipChecker>().InSingletonScope();
        }

        /// <summary>
        /// Runs after the main manager is built, which happens once per kernel because of its
        /// singleton scope.
        /// </summary>
        private void OnActivation(Ninject.Activation.IContext arg1, IMainManager arg2)
        {
        }
    }
}
