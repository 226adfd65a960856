/*
 * Part of the statistic service that sorts per-field statistic entries into the IG and WG groups,
 * reads field overview rows from the repository, and builds a threshold warning text.
 * SplittFieldOverviewData asks GetMainCategoryForStatisticEntry for each entry's category, stamps
 * it on the entry and hands both lists back to the container. GetFieldOverviewDatas loads rows for
 * a profile and archive set, then fills in blank names from the field service.
 * SetTresholdTextForStatisticResult compares each group's ProdQuota against the profile's
 * threshold and joins every under-threshold part into one message.
 * GetArchiveIdsFieldIdsAndProfileForStatistic supplies the archive IDs for a supplier or its
 * sender group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Data;

using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Core;
using valreza.AF.Core.Services;
using valreza.AF.Presentation;

using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;

using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.Recognition;

using System.Data.SqlClient;

using Ninject;

using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Translation.Service;
using valreza.Translation;
using valreza.AF.Data;
using valreza.FieldDefinitions;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.AF.Common.IoC_Kernel;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Service Class für die Statistik Ansicht Trainingamodus
    /// </summary>
    public partial class StatisticService : ServiceBase.ServiceBase, IStatisticService
    {
		#region StatisticOverviewDataContainer

		/// <summary>
		/// Rebuilds the container's split data from its total overview data; with no entries, both
		/// lists are handed back empty.
		/// </summary>
		public void SplittFieldOverviewData(StatisticOverviewDataContainer statisticOverviewDataContainer)
		{
			if (statisticOverviewDataContainer == null) throw new ArgumentNullException(nameof(statisticOverviewDataContainer));
			var allFields = statisticOverviewDataContainer.GetTotalOverViewData();

			// Computed once so the per-entry debug checks below do not repeat the PC lookup.
			var writeDebug = DebugTools.IsCurrentPc(DebugTools.CompanyPc.Ixvonix);

			var listIG = new List<StatisticOverviewData>();
			var listWG = new List<StatisticOverviewData>();

			var count = allFields.Count();
			if (count > 0)
			{
				DebugCTTools.WriteLine4Debug($"Check StatisticOverviewData: {count} Values");
				// Resolved once per call and reused for every entry's category lookup.
				var fieldService = Kernel.Instance.Get<IFieldService>();
				foreach (var fieldOverviewData in allFields)
				{
					try
					{
						// Entries categorised as anything other than IndexingField or
						// LineItemField (OrganizationalField for ExternalClientNumber, or None)
						// end up in neither list and are only logged.
						var mainCategory = GetMainCategoryForStatisticEntry(fieldOverviewData, fieldService);
						if (mainCategory == MainCategory.IndexingField)
						{
							listIG.Add(fieldOverviewData);
						}
						else if (mainCategory == MainCategory.LineItemField)
						{
							listWG.Add(fieldOverviewData);
						}
						else
						{
							_log.Warn($"Unsupported Value: {mainCategory} for {fieldOverviewData}");
						}
						if (DebugTools.IsDeveloperPC() & writeDebug)
						{
							DebugCTTools.WriteLine4Debug(fieldOverviewData.DetailText);
						}
						// The category is stored on the entry even when it was not put in either
						// list.
						fieldOverviewData.MainCategory = mainCategory;
					}
					catch (Exception exc)
					{
						// A failing entry is logged and skipped without its MainCategory being
						// set, so one bad entry does not stop the rest.
						_log.Error(exc);
					}
				}
				// Debug-only summary of the average QuotaRecognized overall and per group.
				if (DebugTools.IsDeveloperPC() & writeDebug)
				{
					DebugCTTools.WriteLine4Debug($"Splitt StatisticOverviewData: {allFields.Count} in IG:{listIG.Count} and WG:{listWG.Count}");
					var quotaTotal = allFields.Sum(c => c.QuotaRecognized) / allFields.Count;
					var quotaIG = listIG.Sum(c => c.QuotaRecognized) / listIG.Count;
					var quotaWG = listWG.Sum(c => c.QuotaRecognized) / listWG.Count;
					DebugCTTools.WriteLine4Debug($"StatisticOverviewData> Total: {quotaTotal:N2}% in IG:{quotaIG:N2}% and WG:{quotaWG:N2}%");
				}
			}
			// Called on every path, so the container's split data is always replaced, even by
			// empty lists.
			statisticOverviewDataContainer.FillSplittedFieldOverviewData(listIG, listWG);
		}

		/// <summary>
		///	Estimated by the field, the table or the DisplayName of the entry
		/// </summary>
		static MainCategory GetMainCategoryForStatisticEntry(StatisticOverviewData fieldOverviewData, IFieldService fieldService)
		{
			// Stays None only when the entry has no field, no table and is not the "Dokumenttyp"
			// row.
			var result = MainCategory.None;
			if (fieldOverviewData.FieldId > 0)
			{
				var field = fieldService.GetField(fieldOverviewData.FieldId);
				// ExternalClientNumber is returned as OrganizationalField before its field
				// definition is consulted, which keeps it out of both split lists.
				if (field.InternalName == "ExternalClientNumber")
				{
					if (DebugTools.IsDeveloperPC() && Environment.MachineName != "WKSUSER01" && Environment.MachineName != "WKS20250422") _log.Error($"QAD: Das Feld Mandant wird sonst doppelt (Positiv/Negativ) gezählt!");
					return MainCategory.OrganizationalField;
				}

				// The field definition's MainCategory takes precedence; Field.IsValueOnDocument is
				// only a fallback when the definition is missing or has another category.
				var fieldDefinition = FieldDefinitionHelper.GetFieldDefinition(field.InternalName);
				if (fieldDefinition != null)
				{
					if (fieldDefinition.MainCategory == MainCategory.IndexingField)
					{
						result = MainCategory.IndexingField;
					}
					else if (fieldDefinition.MainCategory == MainCategory.LineItemField)
					{
						result = MainCategory.LineItemField;
					}
					else
					{
						_log.Error($"Unsupported MainCategory:{fieldDefinition.MainCategory} for {field.InternalName} use old Property: Field.IsValueOnDocument={field.IsValueOnDocument}");
						// Fallback: a value on the document counts as IndexingField, anything else
						// as LineItemField.
						if (field.IsValueOnDocument)
						{
							result = MainCategory.IndexingField;
						}
						else
						{
							result = MainCategory.LineItemField;
						}
					}
				}
				else
				{
					_log.Error($"No FieldDefinition for {field.InternalName} use old Property: Field.IsValueOnDocument={field.IsValueOnDocument}");
					if (field.IsValueOnDocument)
					{
						result = MainCategory.IndexingField;
					}
					else
					{
						result = MainCategory.LineItemField;
					}
				}
			}
			else if (fieldOverviewData.TableId > 0)
			{
				// Entries with no field but a table are classed by the table: a non-virtual table
				// counts as IndexingField, a virtual one as LineItemField.
				var lineItemService = Kernel.Instance.Get<ILineItemService>();
				var table = lineItemService.GetTable(fieldOverviewData.TableId);
				if (!table.IsVirtual)
				{
					result = MainCategory.IndexingField;
				}
				else
				{
					result = MainCategory.LineItemField;
				}
			}
			else if (fieldOverviewData.DisplayName == "Dokumenttyp")
			{
				// The document-type row carries neither a field nor a table id, so it is
				// recognised by its display name.
				result = MainCategory.IndexingField;
			}
			else
			{
				_log.Warn($"Unsupported Value: {fieldOverviewData}");
			}

			return result;
		}

		private List<StatisticOverviewData> GetFieldOverviewDatas(StatisticMonitorResult supplierMonitorResult, List<string> archiveIds, List<int> allFieldIdsForProfile, IStatisticRepository statisticRepository, bool useFreeformAndTrainingInStat)
		{
			var result = new List<StatisticOverviewData>();
			// Passed to the repository as true on every call.
			bool useAllFieldIdsForProfile = true;

			// An entry without a supplier is queried with -1 as the supplier id.
			var supplierId = supplierMonitorResult.Supplier?.Id ?? -1;

			var list = statisticRepository.GetStatisticOverviewDatasForFields(supplierMonitorResult.ProfileId, supplierMonitorResult.ClientId, archiveIds, 
				allFieldIdsForProfile, supplierMonitorResult.AddressType, supplierId, useAllFieldIdsForProfile, useFreeformAndTrainingInStat, false, false);
			result.AddRange(list);
			// Fills in blank DisplayName and InternalName on the rows just loaded, before they are
			// returned.
			UpdateFieldNamesInStatisticOverviewData(list);

			return result;
		}

		/// <summary>
		/// Read DisplayName InternalName from DB
		/// </summary>
		private void UpdateFieldNamesInStatisticOverviewData(List<StatisticOverviewData> statisticOverviewData)
		{
			try
			{
				var fieldService = base.ServiceFactory.Get<IFieldService>();
				foreach (var item in statisticOverviewData)
				{
					if (item.FieldId > 0)
					{
						// A field is only loaded from the service when at least one name is blank;
						// names that are already present are never overwritten.
						var missingDisplayName = string.IsNullOrWhiteSpace(item.DisplayName);
						var missingInternalName = string.IsNullOrWhiteSpace(item.InternalName);
						if (missingDisplayName | missingInternalName)
						{
							var field = fieldService.GetField(item.FieldId);
							// Doctype fields keep their blank names.
							if (field.IsDoctypeField)
							{
								continue;
							}
							if (missingDisplayName)
							{
								item.DisplayName = field.DisplayName;
							}
							if (missingInternalName)
							{
								item.InternalName = field.InternalName;
							}
						}
					}
				}
			}
			catch (Exception exc)
			{
				// Any failure stops the name filling for the remaining items; the rows are still
				// returned by the caller.
				_log.Error(exc);
			}
		}

		/// <summary>
		/// Returns an empty string when no group is at or below the threshold. Otherwise it returns
		/// a translated header followed by one part per group, in the order sender, doctype,
		/// fields, tables.
		/// </summary>
		private string SetTresholdTextForStatisticResult(Profile profile, StatisticOverviewDataContainer statisticOverviewDataContainer)
		{
			var result = string.Empty;
			var firstList = statisticOverviewDataContainer.Fields;
			var secondList = statisticOverviewDataContainer.Doctype;
			var thirdList = statisticOverviewDataContainer.Sender;
			var fourthList = statisticOverviewDataContainer.Tables;
			var docCount = 0;

			try
			{
				// The threshold defaults to 80 when the profile has no such setting; a quota equal
				// to it still counts as under the threshold.
				var tresholdQuoteForWarning = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TRAINING_STATISTIC_TRESHOLD, 80);
				//Sender
				var senderText = string.Empty;
				if (thirdList != null && thirdList.Any())
				{
					// The sender and doctype quotas are summed across their entries. With the
					// default 80, a sender sum of 75 gives "Absender (75.00%)", while a sum of 85
					// gives no sender text.
					var quotaSender = thirdList.Sum(c => c.ProdQuota);
					// docCount tracks the highest DocumentCount seen across all groups and is only
					// used in the developer note at the end.
					docCount = Math.Max(docCount, thirdList.Max(x => x.DocumentCount));
					if (quotaSender <= tresholdQuoteForWarning)
					{
						senderText = $"{_translationService.Translate(TranslationKeys.Absender, "Absender")} ({quotaSender:0.00}%)";
					}
				}
				var doctypeText = string.Empty;
				//Doctype
				if (secondList != null && secondList.Any())
				{
					var quotaDoctype = secondList.Sum(c => c.ProdQuota);
					docCount = Math.Max(docCount, secondList.Max(x => x.DocumentCount));
					if (quotaDoctype <= tresholdQuoteForWarning)
					{
						doctypeText = $"{_translationService.Translate(TranslationKeys.Dokumenttyp, "Dokumenttyp")} ({quotaDoctype:0.00}%)";
					}
				}
				//Fields
				var fieldText = string.Empty;
				if (firstList != null)
				{
					// Only rows with a field id are checked; each one at or below the threshold
					// adds its own line, such as "Name (72.50%)" followed by a newline.
					var fieldsForSpecification = firstList.Where(x => x.FieldId > 0).ToList();
					if (fieldsForSpecification.Any())
					{
						docCount = Math.Max(docCount, firstList.Max(x => x.DocumentCount));
						if (fieldsForSpecification.Any(c => c.ProdQuota <= tresholdQuoteForWarning))
						{
							var indexingfieldsUnderLevel = fieldsForSpecification.Where(c => c.ProdQuota <= tresholdQuoteForWarning);

							var fieldService = Kernel.Instance.Get<IFieldService>();
							foreach (var item in indexingfieldsUnderLevel)
							{
								var formatString = "{0} ({1:0.00}%)" + Environment.NewLine;
								// The profile-specific display name is preferred; the field's
								// plain DisplayName is used when it is empty.
								var fieldName = fieldService.GetDisplayName(item.FieldId, profile);
								if (!string.IsNullOrEmpty(fieldName))
								{
									fieldText += $"{string.Format(formatString, fieldName, item.ProdQuota)}";
								}
								else
								{
									var field = fieldService.GetField(item.FieldId);
									fieldText += $"{string.Format(formatString, field.DisplayName, item.ProdQuota)}";
								}
							}
						}
					}
				}
				//Tablefields
				var tablefieldText = string.Empty;
				if (fourthList != null)
				{
					// Table rows are checked only when they have a table id, and they are named by
					// the table's DisplayName.
					var fieldsForSpecification = fourthList.Where(x => x.TableId > 0).ToList();
					if (fieldsForSpecification.Any())
					{
						docCount = Math.Max(docCount, fieldsForSpecification.Max(x => x.DocumentCount));
						if (fieldsForSpecification.Any(c => c.ProdQuota <= tresholdQuoteForWarning))
						{
							var tablefieldsUnderLevel = fieldsForSpecification.Where(c => c.ProdQuota <= tresholdQuoteForWarning);
							var lineItemService = Kernel.Instance.Get<ILineItemService>();
							foreach (var item in tablefieldsUnderLevel)
							{
								var table = lineItemService.GetTable(item.TableId);
								var formatString = "{0} ({1:0.00}%)" + Environment.NewLine;
								var fieldName = table.DisplayName;
								tablefieldText += $"{string.Format(formatString, fieldName, item.ProdQuota)}";
							}
						}
					}
				}
				// The header is built only if at least one group produced text; the threshold is
				// put into the translated format string.
				if (!string.IsNullOrWhiteSpace(fieldText) || !string.IsNullOrWhiteSpace(doctypeText) || !string.IsNullOrWhiteSpace(senderText) || !string.IsNullOrWhiteSpace(tablefieldText))
				{
					var formatString = _translationService.Translate(TranslationKeys.Trainingshinweis_Mindestquote_nicht_erreicht, "Trainingshinweis: Mindestquote von {0}% noch nicht durchgängig erreicht!");
					var t0 = string.Format(formatString, tresholdQuoteForWarning);
					result = t0;

					// Adds a newline before a non-empty part unless the result already ends with
					// one. The header has no trailing newline, so the first part gets one, while
					// field and table text already end with a newline.
					bool TestAppend(string text)
					{
						if (string.IsNullOrWhiteSpace(text))
						{
							return false;
						}
						if (!result.EndsWith(Environment.NewLine))
						{
							result += Environment.NewLine;
						}
						result += $"{text}";
						return true;
					}
					TestAppend(senderText);
					TestAppend(doctypeText);
					TestAppend(fieldText);
					TestAppend(tablefieldText);
				}
				else
				{
					result = string.Empty;
				}
			}
			catch (Exception exc)
			{
				_log.Error(exc);
				// On failure, the exception text is returned as the result instead of a warning.
				result = exc.ToString();
			}
			// The document count note is appended only on a developer PC or with a debugger
			// attached, and only to a non-empty result.
			if (docCount > 0)
			{
				if(DebugTools.IsDeveloperPC() || Debugger.IsAttached)
				{
					if (!string.IsNullOrWhiteSpace(result))
					{
						result = $"{result}{Environment.NewLine}{TranslationKeys.Entwicklerinformationen} : {Environment.NewLine}{string.Format("Basierend auf {0} Dokument(en)", docCount)}";
					}
				}
			}
			return result;
		}

		private List<string> GetArchiveIdsFieldIdsAndProfileForStatistic(Supplier supplier, IStatisticRepository statisticRepository, int maxDocumentCount)
		{
			// A null supplier yields an empty archive id list without querying the repository.
			if (supplier == null) return new List<string>();
			// Both the supplier id and the parent sender group id are taken from the supplier; the
			// repository returns at most maxDocumentCount archive ids for them.
			var supplierId = supplier.GetSupplierIdForStatisticIfNotSenderGroup();
			var senderGroupId = supplier.GetParentSenderGroupIdForStatistic();
			var archiveIds = statisticRepository.GetDocumentsForSupplierStatistic(supplierId, senderGroupId, maxDocumentCount);
			return archiveIds;
        }

        #endregion
    }
}
