/*
 * Migrates cost-centre master data by resolving two field definitions through the Ninject kernel
 * and passing them, with the entries and progress sink, to the inherited MigrateLookups. The
 * CostCentre field is the lookup key and the ExternalClientNumber field is the display value. The
 * returned report is always empty.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.MasterDataMigration
{
    public class CostCentreMigration : MigrationBase
    {
        public override MigrationReport MigrateAsync(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            #region Base Informations

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // The string must match a stored field's internal name for the lookup to resolve the
            // intended field.
            var lookupField = fieldService.GetFieldByInternalName("CostCentre");
            var displayField = fieldService.GetFieldByInternalName("ExternalClientNumber");

            #endregion Base Informations

            // Migrate data by field 'CostCentre'
            MigrateLookups(migrationEntries, progress, lookupField, displayField);

            // No return messages here.
            var report = new MigrationReport();

            return report;
        }
    }
}
