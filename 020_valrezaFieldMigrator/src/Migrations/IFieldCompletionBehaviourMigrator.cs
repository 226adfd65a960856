/*
 * Contract for migrating field completion behaviour per document type, reporting progress as it
 * goes.
 */
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using System;
namespace valreza.FieldMigrator.Migrations
{
    public interface IFieldCompletionBehaviourMigrator
    {
        void MigrateFieldsForDocType(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress);
    }
}
