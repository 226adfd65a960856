/*
 * Contract for running a whole migration from a configuration and workflow connection settings. It
 * reports progress and raises MigrationModuleStarted for each module.
 */
using System;
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;

namespace valreza.FieldMigrator.Migrations
{
    public interface IFieldMigrator
    {
        void RunMigration(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress, string workflowHost, string workflowPort, bool useHttps);
        event EventHandler<MigrationModuleStartedEventArgs> MigrationModuleStarted;
    }
}
