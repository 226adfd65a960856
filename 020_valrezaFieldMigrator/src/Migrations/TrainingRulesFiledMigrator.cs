/*
 * Retargets stored training data from source to target fields and can also delete the training
 * data of source fields. MigrateTrainingRules first rewrites supplier learning fields and then
 * cache fields. Each pass is filtered to records whose FieldId is a source id of the mappings
 * flagged for training-rule migration, and each record is saved on its own. DeleteTrainingRules
 * removes field results and field-table fields for each flagged source field and rethrows any
 * failure, so one failing mapping stops the mappings after it. Each pass reports one progress step
 * per record or per mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.CaptureThis.Common.Recognition;
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.FieldMigrator.Migrations
{
	public class TrainingRulesFiledMigrator : ITrainingRulesFiledMigrator
	{
		private readonly ICacheFieldService    _cacheFieldService;
		private readonly ILearningFieldService _learningFieldService;
		private readonly IResultService        _resultService;

		public TrainingRulesFiledMigrator( ILearningFieldService learningFieldService, ICacheFieldService cacheFieldService, IResultService resultService )
		{
			_learningFieldService = learningFieldService;
			_cacheFieldService    = cacheFieldService;
			_resultService         = resultService;
		}

		public void MigrateTrainingRules( MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress )
		{
			MigrateTrainingRulesSupplier( migrationConfiguration, progress );
			MigrateTrainingRulesFileFields( migrationConfiguration, progress );
		}

		public void DeleteTrainingRules( MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress )
		{
			// The mappings are copied into a list so that the count and the indexed loop work over
			// a fixed set.
			var mappings = migrationConfiguration.GetMappingsWithDeleteTrainingRulesFlag().ToList();

			var progressLog = new MigrationProgressLog
				              {
					              TotalSteps = mappings.Count, Scope = "Trainingsregeln für Quellfeld löschen"
				              };
			progress.Report( progressLog );

			for ( var i = 0; i < mappings.Count; i++ )
			{
				try
				{
					Mapping mapping = mappings[ i ];

					// Field results are deleted before the field-table fields; if the second call
					// fails, the results for that field are already gone.
					_resultService.DeleteFieldResultsForField( mapping.SourceField.Id );
					_learningFieldService.DeleteFieldTableFields( mapping.SourceField.Id );

					progressLog.SetProgress( i + 1, $@"Die Trainingsregeln für das Feld {mapping.SourceFieldName} wurden gelöscht" );
					progress.Report( progressLog );

					System.Threading.Thread.Sleep( 10 );
				}
				catch ( Exception e )
				{
					// The exception is written to the console and then rethrown, so the remaining
					// mappings are not processed and deletions already done stay in place.
					Console.WriteLine( e );
					throw;
				}
			}

		}

		private void MigrateTrainingRulesSupplier( MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress )
		{
			// Only learning fields of the Supplier table type are read in this pass.
			List<LearningField> learningFields = _learningFieldService.GetAllLearningFields( FieldtableType.Supplier );

			List<Mapping> mappings = migrationConfiguration.GetMappingsWithMigrateTrainingRulesFlag().ToList();
			var sourceFiledIds = mappings.Select( m => m.SourceField.Id ).ToList();

			// Filtering first limits the step total to records that will change; for example, 100
			// supplier fields with 3 matching give TotalSteps 3.
			learningFields = learningFields.Where( a => sourceFiledIds.Contains( a.FieldId ) ).ToList();

			var progressLog = new MigrationProgressLog { TotalSteps = learningFields.Count, Scope = "Trainingsregeln (Supplier) migrieren" };
			progress.Report( progressLog );

			for ( var i = 0; i < learningFields.Count; i++ )
			{
				LearningField learningField = learningFields[ i ];

				// After the first match the field id already holds the target id, so the loop
				// stops there and a later mapping whose source equals that target is not applied.
				foreach ( Mapping mapping in mappings )
				{
					if ( learningField.FieldId == mapping.SourceField.Id )
					{
						learningField.FieldId = mapping.TargetField.Id;
						_learningFieldService.UpdateLearningField( learningField );
						break;
					}
				}

				progressLog.SetProgress( i + 1, $@"Die Trainingsregel {learningField.Id} wurde migriert" );
				progress.Report( progressLog );
				System.Threading.Thread.Sleep( 10 );
			}
		}

		private void MigrateTrainingRulesFileFields( MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress )
		{
			// Cache fields are read through the learning field service but saved through the cache
			// field service.
			List<CacheField> cacheFields = _learningFieldService.GetAllCacheFields();

			List<Mapping> mappings = migrationConfiguration.GetMappingsWithMigrateTrainingRulesFlag().ToList();
			var sourceFiledIds = mappings.Select( m => m.SourceField.Id ).ToList();

			cacheFields = cacheFields.Where( a => sourceFiledIds.Contains( a.FieldId ) ).ToList();

			var progressLog = new MigrationProgressLog { TotalSteps = cacheFields.Count, Scope = "Trainingsregeln (Files) migrieren" };
			progress.Report( progressLog );

			for ( var i = 0; i < cacheFields.Count; i++ )
			{
				CacheField cacheField = cacheFields[ i ];

				// As with supplier fields, the first matching mapping wins and the record is saved
				// once.
				foreach ( Mapping mapping in mappings )
				{
					if ( cacheField.FieldId == mapping.SourceField.Id )
					{
						cacheField.FieldId = mapping.TargetField.Id;
						_cacheFieldService.UpdateCacheField( cacheField );
						break;
					}
				}

				progressLog.SetProgress( i + 1, $@"Die Trainingsregel {cacheField.Id} wurde migriert" );
				progress.Report( progressLog );
				System.Threading.Thread.Sleep( 10 );
			}
		}
	}
}
