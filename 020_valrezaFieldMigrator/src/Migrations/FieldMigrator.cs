/*
 * Drives a whole field migration. RunMigration calls eleven modules in a fixed order and raises
 * MigrationModuleStarted before each one with its position out of eleven. It ends with a final
 * progress report that carries the elapsed time. Copying field flags, deleting source fields and
 * rerunning statistics are done locally; the other modules go to injected migrators. The statistic
 * rerun resolves its services from the global kernel. GetValueRowForTargetField is a static helper
 * that finds a row in a target field's first value list by key.
 */
#region

using System;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Tasks;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using Ninject;

#endregion

namespace valreza.FieldMigrator.Migrations
{
	public class FieldMigrator : IFieldMigrator
	{
		private readonly ILookupRulesFieldMigrator _lookupRulesFieldMigrator;
		private readonly IDocumentsFieldMigrator _documentsFieldMigrator;
		private readonly ITrainingRulesFiledMigrator _trainingRulesFiledMigrator;
		private readonly IFieldService _fieldService;
		private readonly IFieldCompletionBehaviourMigrator _fieldCompletionBehaviourMigrator;

		private readonly ILineItemTypesFieldsMigrator _lineItemTypesFieldsMigrator;
		private readonly ITraindLineItemDataFieldMigrator _traindLineItemDataFieldMigrator;

		private static readonly ILog _log;

		/// <summary>
		/// The logger is created once for the type by the static constructor, before any instance
		/// is built.
		/// </summary>
		static FieldMigrator()
		{
			_log = LogManager.GetLogger(typeof(FieldMigrator));
		}

		public FieldMigrator(ILookupRulesFieldMigrator lookupRulesFieldMigrator,
		                     IDocumentsFieldMigrator documentsFieldMigrator,
		                     ITrainingRulesFiledMigrator trainingRulesFiledMigrator, IFieldService fieldService,
		                     IFieldCompletionBehaviourMigrator fieldCompletionBehaviourMigrator,
		                     ILineItemTypesFieldsMigrator lineItemTypesFieldsMigrator,
		                     ITraindLineItemDataFieldMigrator traindLineItemDataFieldMigrator)
		{
			_lookupRulesFieldMigrator = lookupRulesFieldMigrator;
			_documentsFieldMigrator = documentsFieldMigrator;
			_trainingRulesFiledMigrator = trainingRulesFiledMigrator;
			_fieldService = fieldService;
			_fieldCompletionBehaviourMigrator = fieldCompletionBehaviourMigrator;
			_lineItemTypesFieldsMigrator = lineItemTypesFieldsMigrator;
			_traindLineItemDataFieldMigrator = traindLineItemDataFieldMigrator;
		}

		/// <summary>
		/// The optional log text is not passed by any call in RunMigration, so Log is null in those
		/// events. Nothing is raised when there are no subscribers.
		/// </summary>
		private void OnMigrationModuleStarted(int currentModule, int totalModules, string log = null)
		{
			MigrationModuleStarted?.Invoke(this,
			                               new MigrationModuleStartedEventArgs
			                               {
					                               CurrentModule = currentModule,
					                               TotalModules = totalModules,
					                               Log = log
			                               });
		}

		#region IFieldMigrator Members

		public event EventHandler<MigrationModuleStartedEventArgs> MigrationModuleStarted;

		public void RunMigration(MigrationConfiguration migrationConfiguration,
		                         IProgress<MigrationProgressLog> progress, string workflowHost, string workflowPort,
		                         bool useHttps)
		{
			// The post-increments give modules 1 to 10 for the first ten calls. The last call uses
			// currentModule without incrementing, so it reports 11 of 11.
			var currentModule = 1;
			var stopwatch = new System.Diagnostics.Stopwatch();
			stopwatch.Start();

			OnMigrationModuleStarted(currentModule++, 11);
			MigrateFields(migrationConfiguration, progress);

			OnMigrationModuleStarted(currentModule++, 11);
			// Training rules are deleted early here and migrated again later by
			// MigrateTrainingRules.
			_trainingRulesFiledMigrator.DeleteTrainingRules(migrationConfiguration, progress);

			OnMigrationModuleStarted(currentModule++, 11);
			_fieldCompletionBehaviourMigrator.MigrateFieldsForDocType(migrationConfiguration, progress);

			OnMigrationModuleStarted(currentModule++, 11);
			_lineItemTypesFieldsMigrator.ChangeFieldOnAllLineItemTypesFields(migrationConfiguration, progress);

			OnMigrationModuleStarted(currentModule++, 11);
			_lookupRulesFieldMigrator.MigrateLookupRules(migrationConfiguration, progress);

			OnMigrationModuleStarted(currentModule++, 11);
			// Initialize receives the workflow host, port and HTTPS flag and is called before the
			// document migrations that follow.
			_documentsFieldMigrator.Initialize(migrationConfiguration, workflowHost, workflowPort, useHttps);
			_documentsFieldMigrator.MigrateDocuments(migrationConfiguration, progress);
			_documentsFieldMigrator.MigrateClientInDocumentsTable(migrationConfiguration, progress);

			OnMigrationModuleStarted(currentModule++, 11);
			_documentsFieldMigrator.MigrateRecognitionResults(migrationConfiguration, progress);

			OnMigrationModuleStarted(currentModule++, 11);
			_trainingRulesFiledMigrator.MigrateTrainingRules(migrationConfiguration, progress);

			OnMigrationModuleStarted(currentModule++, 11);
			_traindLineItemDataFieldMigrator.ChangeFieldOnAllTraindLineItemData(migrationConfiguration, progress);

			OnMigrationModuleStarted(currentModule++, 11);
			// Source fields are deleted only after all earlier modules have run, because those
			// modules work from mappings that reference the source fields.
			DeleteSourceFields(migrationConfiguration, progress);

			OnMigrationModuleStarted(currentModule, 11);
			// Statistics are requeued last, after fields, documents, rules and ignore settings
			// have been migrated.
			RerunStatistic();

			stopwatch.Stop();

			// CurrentStep equals TotalSteps, so the final report reads as complete.
			var log = new MigrationProgressLog
			          {
					          Scope = "Fertig",
					          Log =
						          $"Die Migration wurde vollständig in {AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch)} abgeschlossen. Das Tool kann beendet werden",
					          TotalSteps = 1,
					          CurrentStep = 1
			          };
			progress.Report(log);
		}

		#endregion

		/// <summary>
		/// Copies nine settings, including the translation container, from each source field onto
		/// its target field and saves the target with one Update per mapping. TotalSteps comes from
		/// a separate GetMappings call made before the list is fetched for the loop.
		/// </summary>
		private void MigrateFields(MigrationConfiguration migrationConfiguration,
		                           IProgress<MigrationProgressLog> progress)
		{
			var log = new MigrationProgressLog
			          {TotalSteps = migrationConfiguration.GetMappings().Count, Scope = "Felder migrieren löschen"};
			progress.Report(log);

			var mappings = migrationConfiguration.GetMappings();

			for (var i = 0; i < mappings.Count; i++)
			{
				var mapping = mappings[i];
				mapping.TargetField.IsActive = mapping.SourceField.IsActive;
				mapping.TargetField.IgnoreForStatistic = mapping.SourceField.IgnoreForStatistic;
				mapping.TargetField.IsGroupingField = mapping.SourceField.IsGroupingField;
				mapping.TargetField.IsVirtual = mapping.SourceField.IsVirtual;
				mapping.TargetField.UseForCustomSettings = mapping.SourceField.UseForCustomSettings;
				mapping.TargetField.GroupingAction = mapping.SourceField.GroupingAction;
				mapping.TargetField.AllowMultiLine = mapping.SourceField.AllowMultiLine;
				mapping.TargetField.DoNotShowInTraining = mapping.SourceField.DoNotShowInTraining;
				mapping.TargetField.DisplayNameTranslationContainer = mapping.SourceField.DisplayNameTranslationContainer;
				_fieldService.Update(mapping.TargetField);
				log.SetProgress(i + 1, $"Das Feld {mapping.SourceFieldName} wurde migriert");
				progress.Report(log);
			}
		}

		/// <summary>
		/// Fetches archive ids with state 1 whose next step is Completion and queues them for a
		/// supplier statistic run. Both services are taken from the global kernel because the
		/// method is static.
		/// </summary>
		private static void RerunStatistic()
		{
			var documentService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
			var archiveIdsList =
				documentService.GetArchiveIdsByStateAndNextStep(1, ProcessingStepConstants.Completion);

			var statisticService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
			statisticService.InsertStatisticServiceQueueForSupplierStatistic(archiveIdsList);
		}

		/// <summary>
		/// Deletes each field from GetSourceFieldsToBeDeleted in list order, reporting its internal
		/// name after each deletion.
		/// </summary>
		private void DeleteSourceFields(MigrationConfiguration migrationConfiguration,
		                                IProgress<MigrationProgressLog> progress)
		{
			var sourceFieldsToBeDeleted = migrationConfiguration.GetSourceFieldsToBeDeleted();
			var log = new MigrationProgressLog
			          {TotalSteps = sourceFieldsToBeDeleted.Count, Scope = "Quellfelder löschen"};
			progress.Report(log);

			for (var i = 0; i < sourceFieldsToBeDeleted.Count; i++)
			{
				var sourceFieldsToBeDeleted1 = sourceFieldsToBeDeleted[i];
				_fieldService.DeleteField(sourceFieldsToBeDeleted1);
				log.SetProgress(i + 1, $"Das Quellfeld {sourceFieldsToBeDeleted1.InternalName} wurde gelöscht");
				progress.Report(log);
				System.Threading.Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Looks up the value row for sourceKey in the target field's first value list through a
		/// database search cache.
		/// </summary>
		public static IValueRow GetValueRowForTargetField(Mapping mapping, string sourceKey, int clientId,
		                                                  IValueListService valueListService,
		                                                  IProfileService profileService)
		{
			// First throws InvalidOperationException when the target field has no value list.
			var valueList = mapping.TargetField.ValueLists.First();

			var cache = valueListService.CreateDatabaseSearchCache(valueList);
			Profile profile = profileService.GetDefaultProfile();
			// Evaluates to false when there is no default profile or when the custom setting is
			// false.
			var isQuanetroCheck = profile?.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO) ?? false;
			var quanetroCheckNecessary = isQuanetroCheck;

			// The client filter is skipped when the field says so or when clientId is -1. For
			// example, clientId -1 sets IgnoreClientFilter to true even if the field flag is
			// false.
			if (mapping.TargetField.IgnoreClientFilter || clientId == -1)
				cache.IgnoreClientFilter = true;
			else
				cache.IgnoreClientFilter = false;

			IValueRow valueRow = null;
			// Only for the four listed target names, and only when the profile setting is on, is
			// the key first matched against the Number column for this client.
			if (quanetroCheckNecessary && (mapping.TargetFieldName == "CompanyOrganizationvalreZa4" ||
			                            mapping.TargetFieldName == "CompanyOrganizationvalreZa5" ||
			                            mapping.TargetFieldName == "CompanyOrganizationvalreZa6" ||
			                            mapping.TargetFieldName == "CompanyOrganizationvalreZa7"))
			{
				var clientList = new System.Collections.Generic.List<int> {clientId};
				valueRow = cache.GetByColumnValue("Number", sourceKey, clientList)?.FirstOrDefault();
			}

			// When the special lookup is not taken or finds nothing, the lookup falls back to the
			// key, using the same client filter choice.
			if (valueRow == null)
				valueRow = cache.GetEntryByKey(sourceKey, clientId, ignoreClientFilter: cache.IgnoreClientFilter);
			return valueRow;
		}
	}
}
