/*
 * Rebinds the field assignments of all line-item types from each mapping's source field id to its
 * target field id. It makes one service call per mapping over all mappings and reports progress
 * with a short pause after each.
 */
using System.Threading;
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using Ninject;

namespace valreza.FieldMigrator.Migrations
{
	public class LineLineItemTypesFieldsMigrator : ILineItemTypesFieldsMigrator
	{
		public void ChangeFieldOnAllLineItemTypesFields(MigrationConfiguration migrationConfiguration, System.IProgress<MigrationProgressLog> progress)
		{
			var mappings = migrationConfiguration.GetMappings();

			var logMessage = new MigrationProgressLog
			                 {
					                 TotalSteps = mappings.Count,
					                 Scope = "Feldzuordnungen auf Tabellen migrieren"
			                 };

			progress.Report(logMessage);

			// The line-item service is resolved from the global kernel instead of being injected.
			var lineItemService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();

			// Counting starts at 1, so the first mapping reports step 1 and the last reports
			// TotalSteps.
			var index = 1;
			foreach (var mapping in mappings)
			{
				lineItemService.ChangeFieldOnAllLineItemTypesFields(mapping.SourceField.Id, mapping.TargetField.Id);

				logMessage.SetProgress(index++,
				                       $"Feldzuordnungen für Feld '{mapping.SourceFieldName} ({mapping.SourceField.DisplayName})' wurden auf '{mapping.TargetFieldName} ({mapping.TargetField.DisplayName})' migriert");
				progress.Report(logMessage);

				Thread.Sleep(10);
			}
		}
	}
}
