/*
 * Contract for migrating documents, recognition results and the client in the documents table.
 * Initialize takes the configuration plus the workflow host, port and HTTPS flag, and the other
 * members report progress as MigrationProgressLog entries.
 */
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using System;
namespace valreza.FieldMigrator.Migrations
{
    public interface IDocumentsFieldMigrator
    {
        void Initialize(MigrationConfiguration migrationConfiguration, string workflowHost, string workflowPort, bool useHttps);
        void MigrateDocuments(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress);
        void MigrateRecognitionResults(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress);
        void MigrateClientInDocumentsTable(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress);
    }
}
