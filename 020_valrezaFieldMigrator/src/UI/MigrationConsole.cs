/*
 * Runs the field migration from console arguments instead of the interactive form. The MainForm
 * overload of Run reads the migration and workflow settings from the form and replaces the
 * exported-documents flag with the console value. It then hands off to the second overload, which
 * resolves the migrator from the shared Ninject kernel and runs it. That overload passes a
 * reporter that echoes each progress update to the console and the log, then flags the default
 * profile as migrated. The flag is written only after RunMigration returns, so a migration that
 * throws leaves it unset.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.FieldMigrator.Migrations;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;

namespace valreza.FieldMigrator.UI
{
    /// <summary>
    /// Class for executino FieldMigrator via console arguments.
    /// </summary>
    public class MigrationConsole
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MigrationConsole));

        /// <summary>
        /// Raw command-line arguments kept from construction; only the MainForm overload of Run
        /// reads them.
        /// </summary>
        private readonly string[] _consoleArguments;

        public MigrationConsole(string[] consoleArguments)
        {
            this._consoleArguments = consoleArguments;
        }

        /// <summary>
        /// Fieldmigration console executor.
        /// </summary>
        public void Run(MainForm mainForm)
        {
            if (mainForm == null)
            {
                throw new ArgumentNullException(nameof(mainForm));
            }

            var migrationConfiguration = mainForm.GetMigrationConfiguration();
            var (workflowHost, workflowPort, useHttps) = mainForm.GetWorkflowConfiguration();

            // Only this setting is taken from the console; every other migration and workflow
            // value comes from the form unchanged.
            migrationConfiguration.MigrateExportedDocuments = this._consoleArguments.GetValueForArgument("MigrateExportedDocuments", true);
            _log.InfoFormatOrConsole($"MigrateExportedDocuments={migrationConfiguration.MigrateExportedDocuments}");

            this.Run(migrationConfiguration, workflowHost, workflowPort, useHttps);
        }

        /// <summary>
        /// Fieldmigration console executor.
        /// </summary>
        public void Run(
            Configuration.MigrationConfiguration migrationConfiguration,
            string workflowHost,
            string workflowPort,
            bool useHttps)
        {
            var migrationProgress = new ConsoleMigrationProgress();
            // Resolved from the kernel on each call rather than held in a field.
            var migrator = Kernel.Instance.Get<IFieldMigrator>();
            migrator.RunMigration(migrationConfiguration, migrationProgress, workflowHost, workflowPort, useHttps);

            var profileService = Kernel.Instance.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();
            // Runs after the migration call so the flag marks a finished run; the changed profile
            // must then be passed to Update.
            defaultProfile.SetCustomSettingValue("CompanyOrganizationvalreZaFieldsWereMigrated", true);
            profileService.Update(defaultProfile);
        }

        public class ConsoleMigrationProgress : IProgress<MigrationProgressLog>
        {
            private static readonly ILog _log = LogManager.GetLogger(typeof(ConsoleMigrationProgress));

            public void Report(MigrationProgressLog value)
            {
                string progress;
                // A non-empty Log takes precedence over Scope; for example Log "Copying" at step 3
                // of 8 prints "Copying 37%", since integer division rounds down.
                if (!string.IsNullOrEmpty(value.Log))
                {
                    var currentProgress = value.GetCurrentProgress();
                    progress = $"{value.Log} {currentProgress}%";
                }
                else
                {
                    var currentProgress = value.GetCurrentProgress();
                    // Zero percent, including a report whose TotalSteps is 0, prints the bare
                    // scope without a percentage.
                    if (currentProgress > 0)
                    {
                        progress = $"{value.Scope} {currentProgress}%";
                    }
                    else
                    {
                        progress = value.Scope;
                    }
                }

                Console.WriteLine(progress);
                _log.Info(progress);
            }
        }
    }
}
