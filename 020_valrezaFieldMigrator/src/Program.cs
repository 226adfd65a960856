/*
 * Starts the field migrator by registering the migrator implementations and the service,
 * repository and version-updater modules in the shared kernel, setting up logging, and building
 * the main form from the command-line arguments. With a /console argument it opens a console
 * window, initializes the form and hands it to MigrationConsole. Otherwise it runs the form as an
 * ordinary Windows Forms application.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning;
using valreza.VersionUpdater;
using valreza.FieldMigrator.Migrations;
using valreza.FieldMigrator.UI;
using Ninject.Modules;
using System;
using System.Linq;
using System.Windows.Forms;

namespace valreza.FieldMigrator
{
    /// <summary>
    /// Schnittstelle zwischen Kommandozeile und Anwendung, um Migration auszuführen
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Kernel registration and logging run first in both modes, before any form or console
            // is created.
            InitKernel();
            InitLogger();
            var mainForm = new MainForm(args);

            // The flag must match an argument exactly and case-sensitively; the full argument list
            // still goes to both the form and the console runner.
            if (args.Any(x => x == "/console"))
            {
                try
                {
                    WinApi.CreateConsole(true);
                    Console.Title = mainForm.Text;
                    // Sends the error stream to the current output writer, so errors appear in the
                    // same console.
                    Console.SetError(Console.Out);
                    Console.SetOut(Console.Out);
                    // In console mode the form is never run as a window; it is initialized here
                    // and passed to the console runner instead.
                    mainForm.Initialize();
                    new MigrationConsole(args).Run(mainForm);
                }
                catch (Exception ex)
                {
                    // The exception is printed and logged as fatal but not rethrown, so Main
                    // returns normally.
                    var text = "Es ist ein unerwarteter Fehler aufgetreten. " + ex.Message + ": " + ex;
                    Console.WriteLine(text);
                    LogManager.GetLogger(typeof(Program)).Fatal(ex.Message, ex);
                }
                finally
                {
                    // Releases the console in every case, including after a caught error.
                    WinApi.FreeConsole();
                }
            }
            else
            {
                Application.Run(mainForm);
            }
        }

        public static void InitKernel()
        {
            Kernel.Instance.Bind<IFieldMigrator>().To<Migrations.FieldMigrator>();
            Kernel.Instance.Bind<IDocumentsFieldMigrator>().To<DocumentsFieldMigrator>();
            Kernel.Instance.Bind<ILookupRulesFieldMigrator>().To<LookupRulesFieldMigrator>();
            Kernel.Instance.Bind<ITrainingRulesFiledMigrator>().To<TrainingRulesFiledMigrator>();
            Kernel.Instance.Bind<IFieldCompletionBehaviourMigrator>().To<FieldCompletionBehaviourMigrator>();
            Kernel.Instance.Bind<ILineItemTypesFieldsMigrator>().To<LineLineItemTypesFieldsMigrator>();
            Kernel.Instance.Bind<ITraindLineItemDataFieldMigrator>().To<TraindLineItemDataFieldFieldMigrator>();

            // A module is registered only if the kernel does not already report it by this name,
            // so one that is already present is not added again.
            if (!Kernel.Instance.HasModule("ServiceModule"))
            {
                Kernel.Instance.Register(new ServiceModule());
            }

            if (!Kernel.Instance.HasModule("RepositoryModule"))
            {
                Kernel.Instance.Register(new RepositoryModule());
            }

            if (!Kernel.Instance.HasModule("VersionUpdaterModule"))
            {
                Kernel.Instance.Register(new VersionUpdaterModule());
            }
        }

        private static void InitLogger()
        {
            // Logging is configured from the named log4net XML configuration file.
            LogHelper.InitLogger("FieldMigrator.log4net.config.xml");
        }
    }
}
