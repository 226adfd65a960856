/*
 * Carries field settings tied to document types over from each mapping's source field to its
 * target field, using only the mappings returned by GetMappingsWithMigrateCompletionBehaviourFlag.
 * The public entry loads the doctypes once and passes them, together with the mapping list,
 * through four private passes in a fixed order: statistic ignore entries, doctype field rows,
 * per-doctype display and export settings, and finally removal of source field rows. Each pass
 * opens its own MigrationProgressLog, reports it once up front and again after units of work, and
 * sleeps briefly after each report. Removal runs last because the earlier passes look up the
 * source field's doctype rows.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

#endregion

namespace valreza.FieldMigrator.Migrations
{
	public class FieldCompletionBehaviourMigrator : IFieldCompletionBehaviourMigrator
	{
		private readonly IDoctypeService _doctypeService;
		private readonly ICompletionFieldBehaviorService _completionFieldBehaviorService;
		private readonly IStatisticService _statisticService;


		public FieldCompletionBehaviourMigrator(IDoctypeService doctypeService,
		                                        ICompletionFieldBehaviorService completionFieldBehaviorService,
		                                        IStatisticService statisticService)
		{
			_doctypeService = doctypeService;
			_completionFieldBehaviorService = completionFieldBehaviorService;
			_statisticService = statisticService;
		}

		#region IFieldCompletionBehaviourMigrator Members

		public void MigrateFieldsForDocType(MigrationConfiguration migrationConfiguration,
		                                    IProgress<MigrationProgressLog> progress)
		{
			// The configuration's sequence is materialized once into a list, so every pass sees
			// the same mappings in the same order and can index them.
			IList<Mapping> mappingsWithMigrateCompletionBehaviourFlag =
				migrationConfiguration.GetMappingsWithMigrateCompletionBehaviourFlag().ToList();

			var doctypes = _doctypeService.GetDoctypes();

			// Order matters: if source rows were removed before the doctype-field pass, that pass
			// would find only the target row and delete it.
			MigrateMandatoryFieldSetting(mappingsWithMigrateCompletionBehaviourFlag, progress);
			MigrateFieldsForDocType(mappingsWithMigrateCompletionBehaviourFlag, progress, doctypes);
			MigrateCompletionBehaviour(mappingsWithMigrateCompletionBehaviourFlag, progress, doctypes);
			RemoveSourceFieldsForDoctypes(mappingsWithMigrateCompletionBehaviourFlag, progress, doctypes);
		}

		#endregion

		/// <summary>
		/// Re-adds each statistic ignore entry of the source field under the target field id.
		/// Progress is reported once per copied entry, not once per mapping, so a mapping with no
		/// entries reports nothing. If the first mapping has two entries, step 1 is reported twice.
		/// </summary>
		private void MigrateMandatoryFieldSetting(IList<Mapping> mappingsWithMigrateCompletionBehaviourFlag,
		                                          IProgress<MigrationProgressLog> progress)
		{
			var log = new MigrationProgressLog
			          {
					          TotalSteps = mappingsWithMigrateCompletionBehaviourFlag.Count,
					          Scope = "Feld-Einstellungen, ob das Feld ein Pflichtfeld ist, migrieren"
			          };
			progress.Report(log);

			for (var index = 0; index < mappingsWithMigrateCompletionBehaviourFlag.Count; index++)
			{
				var mapping = mappingsWithMigrateCompletionBehaviourFlag[index];

				var ignoredFields = _statisticService.GetIgnoredFieldsForStatistic(mapping.SourceField.Id);
				foreach (var ignoredField in ignoredFields)
				{
					// The fetched entry object is retargeted in place before being re-added with
					// its supplier, doctype and ignored values; the source entry is left as it is
					// here.
					ignoredField.FieldId = mapping.TargetField.Id;
					_statisticService.AddIgnoringField(ignoredField.FieldId, ignoredField.SupplierId,
					                                   ignoredField.DoctypeId, ignoredField.Ignored);

					log.SetProgress(index + 1,
					                string.Format("Für das Feld {0} wurde die Einstellung, ob das Feld ein Pflichtfeld ist, migriert",
					                              mapping.SourceFieldName));
					progress.Report(log);
					Thread.Sleep(10);
				}
			}
		}

		/// <summary>
		/// Makes the target field's presence on each doctype match the source's. If both have rows,
		/// the priority is copied; if only the source has one, a copy is inserted; if only the
		/// target has one, it is deleted; if neither has one, nothing happens. The step is the
		/// doctype index plus one and is reported once per mapping, so with three mappings the
		/// first doctype reports step 1 three times.
		/// </summary>
		private void MigrateFieldsForDocType(IList<Mapping> mappingsWithMigrateCompletionBehaviourFlag,
		                                     IProgress<MigrationProgressLog> progress, List<Doctype> doctypes)
		{
			var log = new MigrationProgressLog {TotalSteps = doctypes.Count, Scope = "Felder für Dokumenttyp migrieren"};
			progress.Report(log);

			for (var i = 0; i < doctypes.Count; i++)
			{
				var doctype = doctypes[i];

				for (var x = 0; x < mappingsWithMigrateCompletionBehaviourFlag.Count; x++)
				{
					var mapping = mappingsWithMigrateCompletionBehaviourFlag[x];
					var existingDoctypeField = _doctypeService.GetDoctypeField(mapping.SourceField.Id, doctype.Id);
					var existingTargetDoctypeField = _doctypeService.GetDoctypeField(mapping.TargetField.Id, doctype.Id);

					if (existingDoctypeField != null && existingTargetDoctypeField != null)
					{
						existingTargetDoctypeField.Priority = existingDoctypeField.Priority;
						_doctypeService.UpdateDoctypeField(existingTargetDoctypeField);
					}

					if (existingDoctypeField != null && existingTargetDoctypeField == null)
					{
						// The new target row starts as a clone of the source row and is then
						// rebound to the target field id before it is inserted.
						existingTargetDoctypeField = (DoctypeField) existingDoctypeField.Clone();
						existingTargetDoctypeField.FieldId = mapping.TargetField.Id;
						_doctypeService.InsertDoctypeField(existingTargetDoctypeField);
					}

					// A target row on a doctype where the source field is absent is removed, so
					// the target ends up on exactly the doctypes the source was on.
					if (existingDoctypeField == null && existingTargetDoctypeField != null)
					{
						_doctypeService.DeleteDoctypeField(existingTargetDoctypeField);
					}

					log.SetProgress(i + 1,
					                string.Format("Das Feld {0} für den Dokumenttyp {1} wurde auf das Feld {2} migriert",
					                              mapping.SourceFieldName, doctype.Name, mapping.TargetFieldName));
					progress.Report(log);
					Thread.Sleep(10);
				}
			}
		}


		/// <summary>
		/// For each mapping whose source field has a setting container, copies every
		/// doctype-specific display and export setting into the target's container. The container
		/// and the per-doctype entry are created when they are missing. Doctypes with no source
		/// entry are skipped without a progress report. The step uses the doctype index, so it
		/// restarts at 1 for each mapping while TotalSteps stays the doctype count.
		/// </summary>
		private void MigrateCompletionBehaviour(IList<Mapping> mappingsWithMigrateCompletionBehaviourFlag,
		                                        IProgress<MigrationProgressLog> progress, List<Doctype> doctypes)
		{
			// The cache is initialized before any GetSettingContainer lookup in this pass.
			_completionFieldBehaviorService.InitCache(true);
			var log = new MigrationProgressLog
			          {TotalSteps = doctypes.Count, Scope = "Erfassungsverhalten für Dokumenttypen migrieren"};
			progress.Report(log);

			foreach (var mapping in mappingsWithMigrateCompletionBehaviourFlag)
			{
				var sourceFieldSetting = _completionFieldBehaviorService.GetSettingContainer(mapping.SourceField.Id);
				if (sourceFieldSetting == null)
				{
					continue;
				}
				var targetFieldSetting = _completionFieldBehaviorService.GetSettingContainer(mapping.TargetField.Id);
				if (targetFieldSetting == null)
				{
					// A new container exists only in memory until InsertOrUpdate runs. If the
					// source has no entry for any doctype, it is never saved.
					targetFieldSetting = new DoctypeDisplaySettingContainer {FieldId = mapping.TargetField.Id};
				}
				for (var i = 0; i < doctypes.Count; i++)
				{
					var doctype = doctypes[i];
					var sourceDoctypeSetting =
						sourceFieldSetting.DoctypeSettings.FirstOrDefault(setting => setting.DoctypeId == doctype.Id);

					if (sourceDoctypeSetting == null)
					{
						continue;
					}

					var targetDoctypeSetting =
						targetFieldSetting.DoctypeSettings.FirstOrDefault(setting => setting.DoctypeId == doctype.Id);

					if (targetDoctypeSetting == null)
					{
						targetDoctypeSetting = new DoctypeDisplaySetting(sourceDoctypeSetting.DoctypeId);
						// Set attaches the fresh entry to the container, so the values copied
						// below end up in the container that is saved.
						targetFieldSetting.Set(targetDoctypeSetting);
					}

					if (sourceDoctypeSetting != null && targetDoctypeSetting != null)
					{
						targetDoctypeSetting.DisplayBehaviour = sourceDoctypeSetting.DisplayBehaviour;
						targetDoctypeSetting.DisplayFormat = sourceDoctypeSetting.DisplayFormat;
						targetDoctypeSetting.DisplayType = sourceDoctypeSetting.DisplayType;
						targetDoctypeSetting.DisplayFormatId = sourceDoctypeSetting.DisplayFormatId;
						targetDoctypeSetting.DisplayNameTranslationContainer =
							sourceDoctypeSetting.DisplayNameTranslationContainer;
						targetDoctypeSetting.ExportName = sourceDoctypeSetting.ExportName;
						targetDoctypeSetting.ExportFormat = sourceDoctypeSetting.ExportFormat;
						targetDoctypeSetting.ExportFormatId = sourceDoctypeSetting.ExportFormatId;
						targetDoctypeSetting.IsCustomizedByUser = sourceDoctypeSetting.IsCustomizedByUser;

						// The whole target container is written after each doctype, so it is saved
						// once for every doctype the source has a setting for.
						_completionFieldBehaviorService.InsertOrUpdate(targetFieldSetting);
					}

					log.SetProgress(i + 1,
					                string.Format(
						                "Das Erfassungsverhalten für das Feld {0} für den Dokumenttyp {1} wurde auf das Feld {2} migriert",
						                mapping.SourceFieldName, doctype.Name, mapping.TargetFieldName));
					progress.Report(log);
					Thread.Sleep(10);
				}
			}
		}

		/// <summary>
		/// Deletes the source field's row on each doctype only when the mapping's DeleteSourceField
		/// is set. Progress is reported only when a row is actually deleted.
		/// </summary>
		private void RemoveSourceFieldsForDoctypes(IList<Mapping> mappingsWithMigrateCompletionBehaviourFlag,
		                                           IProgress<MigrationProgressLog> progress, List<Doctype> doctypes)
		{
			var log = new MigrationProgressLog {TotalSteps = doctypes.Count, Scope = "Felder für Dokumenttyp entfernen"};
			progress.Report(log);

			for (var i = 0; i < doctypes.Count; i++)
			{
				var doctype = doctypes[i];

				foreach (var mapping in mappingsWithMigrateCompletionBehaviourFlag)
				{
					var existingDoctypeField = _doctypeService.GetDoctypeField(mapping.SourceField.Id, doctype.Id);

					if (existingDoctypeField != null && mapping.DeleteSourceField)
					{
						_doctypeService.DeleteDoctypeField(existingDoctypeField);

						log.SetProgress(i + 1,
						                string.Format("Das Feld {0} für den Dokumenttyp {1} wurde entfernt",
						                              mapping.SourceFieldName, doctype.Name));
						progress.Report(log);
						Thread.Sleep(10);
					}
				}
			}
		}
	}
}
