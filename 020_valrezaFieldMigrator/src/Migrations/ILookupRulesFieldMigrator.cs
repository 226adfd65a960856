/*
 * Contract for migrating lookup rules according to the configured mappings, with progress
 * reporting.
 */
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using System;
namespace valreza.FieldMigrator.Migrations
{
    public interface ILookupRulesFieldMigrator
    {
        void MigrateLookupRules(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress);
    }
}
