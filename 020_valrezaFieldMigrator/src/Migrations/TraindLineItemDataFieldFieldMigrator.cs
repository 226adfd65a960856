/*
 * Moves trained line-item cells from each mapping's source field id to its target field id and
 * saves every line item that changed. For each mapping, in the order GetMappings returns them, it
 * scans all trained line items and rekeys matching cells in TrainedCells, rewriting FieldId and
 * ColumnId where they equal the source id. Progress advances one step per mapping. Changed items
 * are written only after all mappings have run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using Ninject;

namespace valreza.FieldMigrator.Migrations {

	public class TraindLineItemDataFieldFieldMigrator : ITraindLineItemDataFieldMigrator {

		public void ChangeFieldOnAllTraindLineItemData( MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress ) {
			var mappings = migrationConfiguration.GetMappings();
			var progressLog = new MigrationProgressLog { TotalSteps = mappings.Count, Scope = "Felder des Tabellentrainings migrieren" };

			progress.Report( progressLog );

			// The line-item service is resolved from the IoC kernel here instead of being passed
			// to a constructor.
			ILineItemService lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
			List<TrainedLineItem> allTrainedLineItems = lineItemService.GetAllTrainedLineItems();

			List<TrainedLineItem> changedTrainedLineItems = new List<TrainedLineItem>();
			// Records each (line item, new key) pair so that a moved cell is not moved again; with
			// mappings 5→8 then 8→9, a cell moved from 5 stays under 8.
			var migratedCells = new HashSet<Tuple<TrainedLineItem, int>>();

			var i = 1;
			foreach ( Mapping mapping in mappings ) {
				foreach ( TrainedLineItem trainedLineItem in allTrainedLineItems ) {
					// Matching cells are collected first because TrainedCells cannot be changed
					// while it is being enumerated.
					var trainedCellsWithMigratedFields = new Dictionary<int, TrainedLineItemCellData>();

					foreach ( KeyValuePair<int, TrainedLineItemCellData> trainedCell in trainedLineItem.Data.TrainedCells ) {
						if ( trainedCell.Key != mapping.SourceField.Id || migratedCells.Contains( Tuple.Create( trainedLineItem, trainedCell.Key ) ) ) {
							continue;
						}

						// When the target key already exists, the source cell is left in place and
						// nothing is overwritten.
						if ( trainedLineItem.Data.TrainedCells.ContainsKey( mapping.TargetField.Id ) ) {
							continue;
						}

						trainedCellsWithMigratedFields.Add( trainedCell.Key, trainedCell.Value );
					}

					if ( trainedCellsWithMigratedFields.Count == 0 ) {
						continue;
					}

					foreach ( var changedTrainedLineItem in trainedCellsWithMigratedFields ) {
						var key = mapping.TargetField.Id;
						var cellData = changedTrainedLineItem.Value;

						if ( cellData.FieldId == mapping.SourceField.Id ) {
							cellData.FieldId = mapping.TargetField.Id;
						}

						if ( cellData.ColumnId == mapping.SourceField.Id ) {
							cellData.ColumnId = mapping.TargetField.Id;
						}

						// The cell is re-added under the target id after the source entry is
						// removed, so the dictionary never holds both keys for the moved cell.
						trainedLineItem.Data.TrainedCells.Remove( mapping.SourceField.Id );
						trainedLineItem.Data.TrainedCells.Add( key, cellData );
						migratedCells.Add( Tuple.Create( trainedLineItem, key ) );

						// A line item changed by several mappings is saved only once.
						if ( !changedTrainedLineItems.Contains( trainedLineItem ) ) {
							changedTrainedLineItems.Add( trainedLineItem );
						}
					}
				}

				progressLog.SetProgress(
					i++, $@"Tabellentraining für Feld '{mapping.SourceFieldName} ({mapping.SourceField.DisplayName})' wurden auf " +
						 $@"'{mapping.TargetFieldName} ({mapping.TargetField.DisplayName})' migriert"
				);
				progress.Report( progressLog );
				Thread.Sleep( 10 );
			}

			if ( changedTrainedLineItems.Count <= 0 ) {
				return;
			}

			foreach ( TrainedLineItem trainedLineItem in changedTrainedLineItems ) {
				lineItemService.Update( trainedLineItem );
			}
		}
	}
}
