/*
 * Contract for switching fields on all line item type fields according to the configured mappings.
 */
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using System;
namespace valreza.FieldMigrator.Migrations
{
    public interface ILineItemTypesFieldsMigrator
    {
        void ChangeFieldOnAllLineItemTypesFields(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress);
    }
}
