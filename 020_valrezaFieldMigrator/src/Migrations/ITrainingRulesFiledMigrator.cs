/*
 * Contract with two operations on training rules, migrating them and deleting them. Each takes the
 * configuration and a progress sink.
 */
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using System;
namespace valreza.FieldMigrator.Migrations
{
    public interface ITrainingRulesFiledMigrator
    {
        void MigrateTrainingRules(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress);
        void DeleteTrainingRules(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress);
    }
}
