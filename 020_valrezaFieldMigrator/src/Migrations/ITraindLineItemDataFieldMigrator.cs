/*
 * Contract for switching fields on all trained line item data according to the configured
 * mappings.
 */
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using System;
namespace valreza.FieldMigrator.Migrations
{
    public interface ITraindLineItemDataFieldMigrator
    {
        void ChangeFieldOnAllTraindLineItemData(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress);
    }
}
