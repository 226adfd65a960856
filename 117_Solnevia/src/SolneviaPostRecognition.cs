/*
 * Normalises order and delivery note numbers after recognition, first in the OrderNo and
 * DeliveryNoteNumber header results and then in the matching columns of each line-item table. Each
 * value goes through SolneviaNormalisation. Only a changed value is re-matched against the value
 * lists for the container's client, which gives an existing entry or a dummy, and is then written
 * back with that row. Exceptions are logged and not rethrown.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Addresses;
using System.Linq;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using Ninject;

namespace Solnevia
{
	[Programmability("Projekt spezifisches PostRecognition für Solnevia", 999999)]
	public class SolneviaPostRecognition : ProgrammabilityBase, IPostRecognition
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(SolneviaPostRecognition));

		public void Process(RecognitionContainer container)
		{
			try
			{
				Initialize(container);

				var normalisation = new SolneviaNormalisation();
				var fieldService = Kernel.Instance.Get<IFieldService>();
				var valueListService = Kernel.Instance.Get<IValueListService>();
		

				Field field = fieldService.GetFieldByInternalName("OrderNo");

				foreach (RecognitionResult recognitionResult in container.RecognitionDocument.GetPossibleResults(field))
				{
					// Null results and results with null text are skipped. For example, /4711/0815
					// is trimmed to 4711/0815 and then cut at the first slash to 4711.
					var text = recognitionResult?.Text;

					if (text != null)
					{
						var normalizedText = normalisation.NormalizeOrderNumber(text);
						if (recognitionResult.Text != normalizedText)
						{ 
                        // A new search cache over the OrderNo field's value lists is built for
                        // each changed value, and the lookup key is the normalised text for the
                        // container's client.
                        IDatabaseSearchCacheList cache = valueListService.CreateDatabaseSearchCache(field.ValueLists, false);
						var row = cache.GetEntryByKeyOrCreateDummy(normalizedText, container.ClientId);
						recognitionResult.Set(normalizedText, row);
						}
					}
				}

				Field deliveryNoteField = fieldService.GetFieldByInternalName("DeliveryNoteNumber");

				foreach (RecognitionResult recognitionResult in container.RecognitionDocument.GetPossibleResults(deliveryNoteField))
				{
						// Null or whitespace text comes back unchanged, so it is never rewritten;
						// -LS123. becomes LS123.
						var normalizedText = normalisation.NormalizeDeliveryNoteNumber(recognitionResult.Text);
						if (recognitionResult.Text != normalizedText)
						{ 
                        IDatabaseSearchCacheList cache = valueListService.CreateDatabaseSearchCache(deliveryNoteField.ValueLists, false);
						var row = cache.GetEntryByKeyOrCreateDummy(normalizedText, container.ClientId);
						recognitionResult.Set(normalizedText, row);
						}
				}

			var list = container.RecognitionDocument.GetPossibleTables();
			if (list.Any())
			{
				foreach (var lineItemDataTable in list)
				{
					// Columns are found by internal name or by name, and a table without the
					// column is left alone for that field.
					var  column = lineItemDataTable.GetColumnByInternalNameOrName("OrderNo");
					if (column != null)
					{
						var columnName = column.ColumnName;
						foreach (var lineItemDataRow in lineItemDataTable)
						{
							var cell = lineItemDataRow.GetOrCreateCell(columnName);
							if (cell != null)
							{
								var text = cell.Text;
								var normalizedText = normalisation.NormalizeOrderNumber(text);
								if (text != normalizedText)
								{
                                    // Table cells are matched against the value lists of the
                                    // header OrderNo field.
                                    IDatabaseSearchCacheList cache = valueListService.CreateDatabaseSearchCache(field.ValueLists, false);
									var row = cache.GetEntryByKeyOrCreateDummy(normalizedText, container.ClientId);
									cell.Set(normalizedText, row);
								}
							}
						}
					}
				
					var column1 = lineItemDataTable.GetColumnByInternalNameOrName("DeliveryNoteNumber");
					if (column1 != null)
					{
						var columnName = column1.ColumnName;
						foreach (var lineItemDataRow in lineItemDataTable)
						{
							var cell = lineItemDataRow.GetOrCreateCell(columnName);
							if (cell != null)
							{
								var text = cell.Text;
								var normalizedText = normalisation.NormalizeDeliveryNoteNumber(text);
								if (text != normalizedText)
								{
                                    IDatabaseSearchCacheList cache = valueListService.CreateDatabaseSearchCache(deliveryNoteField.ValueLists, false);
									var row = cache.GetEntryByKeyOrCreateDummy(normalizedText, container.ClientId);
									cell.Set(normalizedText, row);
								}
							}
						}
					}
				}

			}
			}

			catch (Exception exception)
			{
				// Because the exception is only logged, changes made before the failure stay in
				// place and the fields and tables after it are left unnormalised.
				_log.Error(exception);
			}
		}
	}
}
