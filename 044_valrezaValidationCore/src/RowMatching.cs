/*
 * Picks one row from the cached database rows of a value-list field by testing the document's
 * field values against a matching pattern. The pattern is split on semicolons and line breaks into
 * conditions, which are tried in order until one gives a row. Each condition's prefix keyword and
 * any IFUNIQUE part set a search variant. Its '&'-separated expressions are parsed into a column,
 * an operator and a document value. Conditions with a LEV( expression filter the loaded rows by
 * Levenshtein distance, and other conditions use the cache's own search. Both paths end in
 * GetValueRowResult, which applies active-row filtering and the variant to return one row or null,
 * and record the searched values in _matchedValueContainer.
 */
#region Imports

using valreza.AF.Common;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Validation.Core.Validations;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using valreza.Translation.Service;
using valreza.Translation;

#endregion

namespace valreza.Validation.Core
{
	public class RowMatching
	{

		/// <summary>
		/// Holds the column values used by the most recent search that got as far as querying rows.
		/// A search that stops before that point leaves the previous container in place.
		/// </summary>
		private IMatchedValueContainer _matchedValueContainer;

		/// <summary>
		/// Creates an empty container on first read if no search has set one yet, so callers always
		/// get a non-null container.
		/// </summary>
		public IMatchedValueContainer MatchedValueContainer
		{
			get
			{
				if (_matchedValueContainer == null)
				{
					_matchedValueContainer = new MatchedValueContainer();
				}

				return _matchedValueContainer;
			}
		}

		private readonly ITranslationService _translationService;

		private readonly ILog _log = LogManager.GetLogger(typeof(RowMatching));

		public RowMatching()
		{
			// Resolves the translation service from the global Ninject kernel, so that binding
			// must exist before a RowMatching is constructed.
			_translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
		}

		#region GetValueRow

		/// <summary>
		/// Wraps the validation container in an IGetFieldText adapter so that both public overloads
		/// share the same private search, and writes the time taken to the debug output.
		/// </summary>
		public IValueRow GetValueRow(ValidationInputContainer container, int clientId, string matchingPattern, string internalNameOfExternalDataField, Profile profile, ISimpleRecognitionRowResult inputRow = null)
		{
			var document = new ValidationInputContainerGetFieldTextAdapter(container);
			var watch = Stopwatch.StartNew();
			var result = GetValueRow(clientId, matchingPattern, internalNameOfExternalDataField, profile, inputRow, document);
			watch.Stop();
			DebugCTTools.WriteLine4Debug("RowMatching.GetValueRow in " + watch.Elapsed.ConvertToHumanReadableTimeDuration(), true);

			return result;
		}

		/// <summary>
		/// Same as the overload above, but reads field values from a recognition document through
		/// its own adapter.
		/// </summary>
		public IValueRow GetValueRow(RecognitionDocument currentDocument, int clientId, string matchingPattern, string internalNameOfExternalDataField, Profile profile, ISimpleRecognitionRowResult inputRow = null)
		{
			var document = new RecognitionDocumentGetFieldTextAdapter(currentDocument);
			var watch = Stopwatch.StartNew();
			var result = GetValueRow(clientId, matchingPattern, internalNameOfExternalDataField, profile, inputRow, document);
			watch.Stop();
			DebugCTTools.WriteLine4Debug("RowMatching.GetValueRow in " + watch.Elapsed.ConvertToHumanReadableTimeDuration(), true);

			return result;
		}

		/// <summary>
		/// Returns null for an empty pattern, an unknown field, a field that is not a value list,
		/// or a cache that is empty for the resolved clients. Otherwise it tries each condition in
		/// pattern order and returns the first row found.
		/// </summary>
		private IValueRow GetValueRow(int clientId, string matchingPattern, string internalNameOfExternalDataField, Profile profile, ISimpleRecognitionRowResult inputRow, IGetFieldText document)
		{
			if (string.IsNullOrWhiteSpace(matchingPattern))
			{
				return null;
			}

			// Splitting on both '\r' and '\n' turns a CRLF line break into an empty entry, which
			// the loop skips as whitespace.
			var conditions = matchingPattern.Split(new[] { ';', '\r', '\n' });
			if (!conditions.Any())
			{
				return null;
			}

			var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			var databaseSearchCacheHelper = IoC_Kernel.Kernel.Instance.Get<IDatabaseSearchCacheHelper>();

			var targetField = fieldService.GetFieldByInternalName(internalNameOfExternalDataField);
			if (targetField == null)
			{
				_log.Error("Can not find Field " + internalNameOfExternalDataField);
				return null;
			}

			if (!targetField.IsValueList)
			{
				_log.Error(string.Format("Field {0} is no ValueList", targetField));
				return null;
			}

			var clientIds = new List<int> { clientId };
			// The client list is passed by ref, so the cache helper can replace it. The resulting
			// list is the one used for the emptiness check and for every condition below.
			var databaseSearchCacheList = databaseSearchCacheHelper.GetDatabaseSearchCache(targetField, ref clientIds, profile.Id);
			var isEmptyAfterClientCheck = databaseSearchCacheList.IsEmpty(clientIds);
			if (isEmptyAfterClientCheck)
			{
				_log.Warn(string.Format("Field {0} is empty", targetField));
				return null;
			}

			var enableRowMatchingDebug = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ROWMATCH_ENABLE_EXTENDED_LOGGING);
			var orderByColumn = "";
			var clientName = CurrentUserHelper.GetCurrentUserName(true);
			var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
			var stationName = document.StationName;
			var barcode = document.Barcode;
			// Debug entries go to the log service only when extended logging is on and the
			// document has both an archive id and a station name.
			var canLog = enableRowMatchingDebug && !string.IsNullOrWhiteSpace(document.ArchiveId) && !string.IsNullOrWhiteSpace(stationName);
			if (canLog)
			{
				logService.Insert(document.ArchiveId, string.Format("Start Search for '{0} ({1})' in Database", targetField.DisplayName, targetField.InternalName), barcode, "Debug", clientName, stationName);
			}

			foreach (var condition in conditions)
			{
				if (string.IsNullOrWhiteSpace(condition))
				{
					continue;
				}

				if (enableRowMatchingDebug & _log.IsInfoEnabled)
				{
					_log.Info("Check " + condition);
				}

				// Removes the variant keywords and IFUNIQUE part, so that only the '&'-joined
				// search expressions remain in the normalized text.
				var conditionNormalized = GetRowMatchingSearchVariantAndNormalizeCondition(condition, out var searchVariant);

				var searchExpressions = conditionNormalized.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

				IValueRow valueRow;
				// One LEV( expression is enough to send the whole condition down the fuzzy path,
				// and that path also handles the condition's plain expressions.
				if (searchExpressions.Any(expression => expression.StartsWith("LEV(", StringComparison.OrdinalIgnoreCase)))
				{
					var globalFields = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS, new string[] {});
					// Clearing the shared list affects every later condition in the loop as well.
					// After clearing, the fuzzy search loads rows with client id 0, because
					// FirstOrDefault returns 0 on an empty list.
					if (globalFields.Contains(internalNameOfExternalDataField))
					{
						//Global Field (z.B Landcode oder Email)
						clientIds.Clear();
					}

					valueRow = GetValueRowByFuzzySearch(inputRow, document, searchExpressions, searchVariant, targetField, databaseSearchCacheList, clientIds, condition, enableRowMatchingDebug, profile);
				}
				else
				{
					valueRow = GetValueRowByExactMatch(inputRow, document, searchExpressions, searchVariant, targetField, databaseSearchCacheList, clientIds, condition, enableRowMatchingDebug, orderByColumn, profile);
				}

				if (valueRow != null)
				{
					return valueRow;
				}
			}

			return null;
		}

		/// <summary>
		/// Keywords are detected only at the start of the upper-cased condition, but Regex.Replace
		/// removes them wherever they occur.
		/// </summary>
		private static String GetRowMatchingSearchVariantAndNormalizeCondition(String condition, out RowMatchingSearchVariant rowMatchingSearchVariant)
		{
			rowMatchingSearchVariant = RowMatchingSearchVariant.Unknown;

			var conditionNormalized = condition.Replace("\t", " ").Trim();
			var conditionNormalizedUpper = conditionNormalized.ToUpper();


			var useFirst = conditionNormalizedUpper.StartsWith("USEFIRST");
			var useLast = conditionNormalizedUpper.StartsWith("USELAST");
			var useLongest = conditionNormalizedUpper.StartsWith("USELONGEST");
			var useShortest = conditionNormalizedUpper.StartsWith("USESHORTEST");

			// After the keywords are removed, one outer pair of brackets is trimmed. For example,
			// "USELONGEST(X)" becomes "X" with variant UseLongest.
			conditionNormalized = Regex.Replace(conditionNormalized, "USEFIRST", "", RegexOptions.IgnoreCase);
			conditionNormalized = Regex.Replace(conditionNormalized, "USELAST", "", RegexOptions.IgnoreCase);
			conditionNormalized = Regex.Replace(conditionNormalized, "USELONGEST", "", RegexOptions.IgnoreCase);
			conditionNormalized = Regex.Replace(conditionNormalized, "USESHORTEST", "", RegexOptions.IgnoreCase);

			//The user can write USELONGEST() or USEONGEST, but USESHORTEST( USEFIRST and USELSAST don't have parameters
			conditionNormalized = conditionNormalized.Trim('(', ')');

			// USEFIRST is checked first, so a condition starting with it wins over the other
			// flags. A condition with none of the prefixes becomes UseUnique.
			if (useFirst)
			{
				rowMatchingSearchVariant = RowMatchingSearchVariant.UseFirst;
			}
			else if (useLast)
			{
				rowMatchingSearchVariant = RowMatchingSearchVariant.UseLast;
			}
			else if (useShortest)
			{
				rowMatchingSearchVariant = RowMatchingSearchVariant.UseShortest;
			}
			else if (useLongest)
			{
				rowMatchingSearchVariant = RowMatchingSearchVariant.UseLongest;
			}
			else
			{
				rowMatchingSearchVariant = RowMatchingSearchVariant.UseUnique;
			}

			// IFUNIQUE anywhere in the condition overrides any USE prefix. For example,
			// "X,IFUNIQUE(A,B)" is first trimmed to "X,IFUNIQUE(A,B", then cut to "X," before the
			// keyword, then trimmed to "X". The column list is parsed again later from the raw
			// condition.
			if (conditionNormalizedUpper.Contains("IFUNIQUE"))
			{
				conditionNormalized = conditionNormalized.Substring(0, conditionNormalized.ToUpper().IndexOf("IFUNIQUE"));
				conditionNormalized = conditionNormalized.Trim(',');

				rowMatchingSearchVariant = RowMatchingSearchVariant.IfColumnsAreUnique;
			}

			return conditionNormalized;
		}

		/// <summary>
		/// Loads every row of the field's first value list for the first client id and narrows them
		/// in memory, one expression at a time. The rows left are mapped back to cache entries for
		/// the variant selection.
		/// </summary>
		private IValueRow GetValueRowByFuzzySearch(ISimpleRecognitionRowResult inputRow, IGetFieldText document, String[] searchExpressions, RowMatchingSearchVariant searchVariant, Field targetField, IDatabaseSearchCacheList databaseSearchCacheList, List<int> clientIds,
			string condition, bool enableRowMatchingDebug, Profile profile)
		{
			// Without a value list there are no rows or columns to match, so the condition yields
			// nothing.
			if (targetField.ValueLists == null || targetField.ValueLists.Count == 0)
			{
				return null;
			}

			var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
			var canLog = enableRowMatchingDebug && !string.IsNullOrWhiteSpace(document.ArchiveId) && !string.IsNullOrWhiteSpace(document.StationName);
			var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

			var valueList = targetField.ValueLists[0];
			var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();
			var rows = valueListService.LoadRowsForClient(valueList, clientIds.FirstOrDefault(), ValueListRow.ValueListRowGroupLoadType.WithoutGroups);
			var matchedValueContainer = new MatchedValueContainerByFieldValue();
			// OrderBy on a bool puts the non-LEV expressions first, and the sort is stable. Exact
			// filters therefore shrink the row set before distances are computed, and the
			// Levenshtein expressions keep their relative order.
			var searchExpressionsOrdered = searchExpressions.OrderBy(expression => expression.StartsWith("LEV(", StringComparison.OrdinalIgnoreCase));
			foreach (var searchExpression in searchExpressionsOrdered)
			{
				if (searchExpression.StartsWith("LEV(", StringComparison.OrdinalIgnoreCase))
				{
					//LEV(minValue,1)
					var levenshteinExpression = searchExpression.Replace("LEV(", string.Empty);
					levenshteinExpression = levenshteinExpression.Trim(')');
					// What is left is split on commas. The first part is a normal search
					// expression, and the optional second part is the maximum allowed distance.
					var search = levenshteinExpression.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					var fieldNameBefore = search[0]?.Trim();
					var valueRowSearch = GetValueRowSearch(document, inputRow, fieldNameBefore);
					if (valueRowSearch == null)
					{
						return null;
					}

					if (valueRowSearch.Operator != "=")
					{
						return null;
					}

					//add optional differenceThreshold
					var differenceThresholdValue = search.Length > 1 ? search[1]?.Trim() : "1";
					// A missing or non-numeric threshold falls back to 1.
					if (!int.TryParse(differenceThresholdValue, out var threshold))
					{
						threshold = 1;
					}

					if (valueRowSearch.Value == null)
					{
						return null;
					}

					if (!TryGetColumnIndexAndName(valueList, valueRowSearch.FieldName, out var columnIndex, out var _))
					{
						return null;
					}

					var distance = new VectorLevenshtein();
					// Every remaining row is scored against the document value, and only the rows
					// at the smallest distance are kept. For example, with threshold 1 and
					// distances [2, 0, 0], the minimum is 0, so the last two rows stay. With
					// distances [2, 3], the minimum is 2, which is above 1, so the method returns
					// null. An empty row list gives a minimum of 0 and stays empty.
					var rowsWithDifference = rows.Select(row => new Tuple<ValueListRow, int>(row,
						distance.GetDistance(row.Values[columnIndex]?.ToString() ?? "", valueRowSearch.Value?.ToString() ?? ""))).ToList();

					//Find nearest distance
					var minDistance = rowsWithDifference.Count == 0 ? 0 : rowsWithDifference.Min(x => x.Item2);

					//No match
					if (minDistance > threshold)
					{
						return null;
					}

					//Apply found minDistance to rows and select them for further refinement
					rows = rowsWithDifference.Where(x => x.Item2 == minDistance).Select(x => x.Item1).ToList();

					var field = fieldService.GetFieldByInternalName(valueRowSearch.FieldName);
					matchedValueContainer.Add(field?.DisplayName ?? valueRowSearch.FieldName, valueRowSearch.Value);
				}
				else
				{
					var valueRowSearch = GetValueRowSearch(document, inputRow, searchExpression);
					if (valueRowSearch == null)
					{
						return null;
					}

					if (valueRowSearch.Operator != "=")
					{
						return null;
					}

					//If Database contains "Apple", we know there is a "Apple Juice" we are looking for therefore comparison > is not supported
					//However "Apple" == "Apple" and comparison is supported

					if (!TryGetColumnIndexAndName(valueList, valueRowSearch.FieldName, out var columnIndex, out var _))
					{
						return null;
					}

					//No sql ">"-Check possible atm
					rows = rows.Where(row => (row.Values[columnIndex]?.ToString() ?? "") == (valueRowSearch.Value?.ToString() ?? "")).ToList();

					var field = fieldService.GetFieldByInternalName(valueRowSearch.FieldName);
					matchedValueContainer.Add(field?.DisplayName ?? valueRowSearch.FieldName, valueRowSearch.Value);
				}
			}

			// The container is replaced before the result is chosen, so it holds the searched
			// values even when GetValueRowResult returns null.
			_matchedValueContainer = matchedValueContainer;
			// Rows are mapped back to cache entries by id, using the same client list as the cache
			// lookups.
			var entriesByValue = rows.Select(row => databaseSearchCacheList.GetEntryById(row.Id.ToString() ?? "", clientIds)).ToArray();
			return GetValueRowResult(document, entriesByValue, searchVariant, targetField, canLog, logService, condition, profile);
		}

		/// <summary>
		/// Accepts either a column name of the value list or the internal field name linked to a
		/// column. In the second case it returns the column's own name and its index.
		/// </summary>
		private bool TryGetColumnIndexAndName(IValueList valueList, string linkedFieldInternalName, out int columnIndex, out string columnName)
		{
			columnIndex = valueList.GetColumnIndex(linkedFieldInternalName, true);
			if (columnIndex > -1)
			{
				columnName = linkedFieldInternalName;
				return true;
			}

			//If not a column name or internal field name as search field, then try the field display name.
			var columnDescription = valueList.ValueListDescription.ValueListColumnDescriptions
				.SingleOrDefault(description => linkedFieldInternalName.Equals(description.LinkedInternalNameOfField, StringComparison.OrdinalIgnoreCase));

			// SingleOrDefault throws if more than one column description links to the same field.
			// If the lookup finds the description, the method returns true with whatever index
			// GetColumnIndex gives for that column name.
			if (columnDescription != null)
			{
				columnName = columnDescription.ColumnName;
				columnIndex = valueList.GetColumnIndex(columnName, true);
				return true;
			}
			else
			{
				columnName = null;
				return false;
			}
		}

		/// <summary>
		/// Builds the column/value query from all expressions and lets the cache run it. If any
		/// expression cannot be resolved, the query is empty and no search is run.
		/// </summary>
		private IValueRow GetValueRowByExactMatch(ISimpleRecognitionRowResult inputRow, IGetFieldText document, String[] searchExpressions, RowMatchingSearchVariant searchVariant, Field targetField, IDatabaseSearchCacheList databaseSearchCacheList, List<int> clientIds,
			string condition, bool enableRowMatchingDebug, string orderByColumn, Profile profile)
		{
			var columnValuesPairsToSearch = GetValueRowSearchContainer(searchExpressions, document, inputRow, orderByColumn, enableRowMatchingDebug);

			var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
			var canLog = enableRowMatchingDebug && !string.IsNullOrWhiteSpace(document.ArchiveId) && !string.IsNullOrWhiteSpace(document.StationName);

			if (columnValuesPairsToSearch.Query.Any())
			{
				// The query is capped at 500 rows by GetValueRowSearchContainer. The matched-value
				// container is rebuilt from the same query right after.
				var entriesByValue = databaseSearchCacheList.GetByValueRowSearchContainer(columnValuesPairsToSearch, clientIds);
				LogOrPrintLastSqlQuery();
				_matchedValueContainer = Fill(columnValuesPairsToSearch);

				return GetValueRowResult(document, entriesByValue, searchVariant, targetField, canLog, logService, condition, profile);
			}
			else
			{
				if (canLog)
				{
					var currentUserName = CurrentUserHelper.GetCurrentUserName(true);
					logService.Insert(document.ArchiveId, string.Format("Search with Pattern '{0}' not possible (Some search values are missing)", condition), document.Barcode, "Debug", currentUserName, document.StationName);
				}
			}

			return null;
		}

		/// <summary>
		/// Narrows the found rows to active ones when multiple factual checks require it, then
		/// applies the search variant. It returns one row only if the variant's rule is met, and
		/// null otherwise.
		/// </summary>
		private IValueRow GetValueRowResult(IGetFieldText document, IValueRow[] entriesByValue, RowMatchingSearchVariant searchVariant, Field targetField, bool canLog, ILogService logService,
			string condition, Profile profile)
		{
			var currentUserName = CurrentUserHelper.GetCurrentUserName(true);

			//if FactualCheck is enabled, we should use only active Rows (except if MultipleFactualChecks are enabled, then we search in all Rows and choose the newest)
			if (entriesByValue != null && entriesByValue.Any() && profile.FactualCheckSettings.MultipleFactualChecksEnabled)
			{
				// The factual-check time span is resolved from the document's creation date and
				// archive id, and its SearchOnlyInActiveData flag decides whether inactive rows
				// are dropped.
				var service = IoC_Kernel.Kernel.Instance.Get<IResetDocumentsToRecognitionService>();
				var factualCheckConfiguration = service.GetCurrentFactualCheckTimeSpanSetting(profile.FactualCheckSettings, document.CreationDate, document.ArchiveId);
				var searchOnlyInActiveData = factualCheckConfiguration != null && factualCheckConfiguration.SearchOnlyInActiveData;

				if (canLog)
				{
					// The logged answer is to the question of whether all data is searched, so it
					// is "No" when only active data is used.
					var yesNo = searchOnlyInActiveData ? _translationService.Translate(TranslationKeys.No) : _translationService.Translate(TranslationKeys.Yes);
					var message = string.Format(_translationService.Translate(TranslationKeys.RowMatch_Suche_Ueber_alle_Daten_p0), yesNo);
					logService.Insert(document.ArchiveId, message, document.Barcode, "Debug", currentUserName, document.StationName);
				}

				if (searchOnlyInActiveData)
				{
					// Keeps only rows whose "Aktiv" row data reads as true. If none remain, the
					// else branch below reports no hits.
					entriesByValue = entriesByValue.Where(entry => entry.TryGetRowData<bool>("Aktiv")).ToArray();

					if (!entriesByValue.Any())
					{
						_log.InfoFormat("No active row found by {0}", condition);
					}
				}
			}

			if (entriesByValue != null && entriesByValue.Any())
			{
				_log.InfoFormat("Found {0} Rows by {1}", entriesByValue.Length, condition);

				// This flag is true exactly when one row was found, and both branches below rely
				// on that meaning.
				var moreThanOneValueRow = entriesByValue.Length == 1;
				var useFirstOrLast = (searchVariant == RowMatchingSearchVariant.UseFirst ||
									searchVariant == RowMatchingSearchVariant.UseLast ||
									searchVariant == RowMatchingSearchVariant.UseShortest ||
									searchVariant == RowMatchingSearchVariant.UseLongest);


				// IfColumnsAreUnique goes to the else branch below, where the IFUNIQUE column check
				// decides whether several rows may still give a result.
				if (searchVariant == RowMatchingSearchVariant.UseUnique || (!useFirstOrLast && searchVariant != RowMatchingSearchVariant.IfColumnsAreUnique))
				{
					// The unique variants accept a result only when exactly one row was found. Two
					// or more rows give null, with each row listed in the debug log.
					if (moreThanOneValueRow)
					{
						var resultItem = entriesByValue.Single();

						if (canLog)
						{
							var message = string.Format(_translationService.Translate(TranslationKeys.RowMatch_p0_fuer_p1_wurde_gefunden_durch_p2p3),
								resultItem.DisplayValue, targetField.DisplayName, Environment.NewLine, condition); ;
							logService.Insert(document.ArchiveId, message, document.Barcode, "Success", currentUserName, document.StationName);
						}

						_log.InfoFormat("Use {0} as unique result", resultItem);
						return resultItem;
					}
					else
					{
						_log.Info("No unique result found");
						if (canLog)
						{
							var message = string.Format(_translationService.Translate(TranslationKeys.RowMatch_Keine_eindeutigen_Treffer_fuer_p0_druch_p1p2), targetField.DisplayName, Environment.NewLine, condition);
							logService.Insert(document.ArchiveId, message, document.Barcode, "Debug", currentUserName, document.StationName);
							LogRows(document, entriesByValue, logService, currentUserName);
						}
					}
				}
				else
				{
					// The IFUNIQUE check runs for IfColumnsAreUnique, the variant of every condition
					// that holds the keyword. Rows count as duplicates when every listed column holds
					// the same string, so "X,IFUNIQUE(A,B)" over rows (A=1,B=2), (A=1,B=2) gives one
					// distinct group and picks the last row, while (A=1,B=2), (A=1,B=3) gives two
					// groups and returns null.
					if (condition.ToUpper().Contains("IFUNIQUE"))
					{
						//Equals(ValueListColumName) && IfUnique(ValueListColumNameRow2, ValueListColumNameRow3);
						var ifUniqueExpression = condition.Substring(condition.ToUpper().IndexOf("IFUNIQUE"));
						ifUniqueExpression = Regex.Replace(ifUniqueExpression, "IFUNIQUE", "", RegexOptions.IgnoreCase);
						ifUniqueExpression = ifUniqueExpression.Trim('(', ')');
						var internalNamesToComparewith = ifUniqueExpression.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
						var columnNames = internalNamesToComparewith.Select(x => 
						{
							TryGetColumnIndexAndName(targetField.ValueLists[0], x.Trim(), out var _, out var columnName);
							return columnName;
						}).Where(x => !string.IsNullOrEmpty(x)).ToArray();

						if (columnNames.Length > 0)
						{
							var distinctCols = entriesByValue.Distinct(new MultiColumnEqualityComparer(columnNames));

							var distinctCount = distinctCols.Count();
							if (distinctCount > 1)
							{
								_log.Info("No unique result found");
								if (canLog)
								{
									var message = string.Format(_translationService.Translate(TranslationKeys.RowMatch_Keine_eindeutigen_Treffer_fuer_p0_druch_p1p2), targetField.DisplayName, Environment.NewLine, condition);
									logService.Insert(document.ArchiveId, message, document.Barcode, "Debug", currentUserName, document.StationName);
									LogRows(document, entriesByValue, logService, currentUserName);
								}
								return null;
							}
						}
					}


					// The positional variants pick from the order in which the rows arrived.
					// IfColumnsAreUnique rows that passed the column check land in the final else
					// branch and take the last row.
					IValueRow resultItem;
					var type = "N/A";
					if (searchVariant == RowMatchingSearchVariant.UseFirst)
					{
						resultItem = entriesByValue.First();
						type = "FIRST";
					}
					else if (searchVariant == RowMatchingSearchVariant.UseLast)
					{
						resultItem = entriesByValue.Last();
						type = "LAST";
					}
					else if (searchVariant == RowMatchingSearchVariant.UseShortest)
					{
						// Rows are ordered by their Key with the default comparer, and the first
						// one in that order is taken.
						resultItem = entriesByValue.OrderBy(x => x.Key).First();
						type = "SHORTEST";
					}
					else if (searchVariant == RowMatchingSearchVariant.UseLongest)
					{
						// The same ordering by Key as for shortest, but the last one in that order
						// is taken.
						resultItem = entriesByValue.OrderBy(x => x.Key).Last();
						type = "LONGEST";
					}
					else
					{
						resultItem = entriesByValue.Last();
						type = "LAST";
					}

					if (canLog)
					{
						// When more than one row was found, the log message also lists all
						// candidate rows, so the pick can be traced.
						if (!moreThanOneValueRow)
						{
							type = type + " of " + Environment.NewLine + GetTextForRows(entriesByValue);
						}

						var message = string.Format(_translationService.Translate(TranslationKeys.RowMatch_p0_fuer_p1_wurde_gefunden_durch_p2p3_p4),
							resultItem.DisplayValue, targetField.DisplayName, Environment.NewLine, condition, type);

						logService.Insert(document.ArchiveId, message, document.Barcode, "Success", currentUserName, document.StationName);
					}

					_log.InfoFormat("Use {0} as result", resultItem);
					return resultItem;
				}
			}
			else
			{
				// Reached for a null or empty result set, including the case where the active-row
				// filter removed every row.
				if (canLog)
				{
					var message = string.Format(_translationService.Translate(TranslationKeys.RowMatch_Keine_Treffer_fuer_p0_durch_p1), targetField.DisplayName, condition);
					logService.Insert(document.ArchiveId, message, document.Barcode, "Debug", currentUserName, document.StationName);
				}
			}

			return null;
		}

		/// <summary>
		/// Writes the numbered row listing built by GetTextForRows as a single debug log entry.
		/// </summary>
		private static void LogRows(IGetFieldText document, IValueRow[] entriesByValue, ILogService logService, string currentUserName)
		{
			var message = GetTextForRows(entriesByValue);
			logService.Insert(document.ArchiveId, message, document.Barcode, "Debug", currentUserName, document.StationName);
		}

		/// <summary>
		/// Numbers the rows from 1, one per line. For example, two rows give "#1 &lt;text&gt;" and
		/// "#2 &lt;text&gt;", where the text is each row's FullRowText.
		/// </summary>
		private static string GetTextForRows(IValueRow[] entriesByValue)
		{
			var sb = new StringBuilder();
			for (var i = 0; i < entriesByValue.Length; i++)
			{
				var entry = entriesByValue[i];
				sb.Append("#" + (i + 1) + " ");
				sb.Append(entry.FullRowText + Environment.NewLine);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Converts each expression into a column/operator/value triple. The first expression that
		/// cannot be resolved clears the whole query, so callers never search with only part of a
		/// condition.
		/// </summary>
		public ValueRowSearchContainer GetValueRowSearchContainer(String[] searchExpressions, IGetFieldText document, ISimpleRecognitionRowResult inputRow, String orderByColumn, Boolean enableRowMatchingDebug)
		{
			var columnValuesPairsToSearch = new ValueRowSearchContainer(orderByColumn);
			columnValuesPairsToSearch.LimitResultsTo = 500;

			foreach (var searchExpression in searchExpressions)
			{
				var valueRowSearch = GetValueRowSearch(document, inputRow, searchExpression);
				if (valueRowSearch == null)
				{
					if (_log.IsInfoEnabled & enableRowMatchingDebug)
					{
						_log.InfoFormat("Condition '{0}' is missing or invalid", searchExpression);
					}

					columnValuesPairsToSearch.Clear();
					break;
				}

				if (_log.IsInfoEnabled & enableRowMatchingDebug)
				{
					_log.InfoFormat("Use '{0}' for {1}", valueRowSearch.Value, valueRowSearch.FieldName);
				}

				columnValuesPairsToSearch.Add(valueRowSearch);
			}

			return columnValuesPairsToSearch;
		}

		/// <summary>
		/// Parses one expression into tokens. A Doc-namespace token supplies the value from the
		/// document, an operator token supplies the operator, and a Ref-namespace token supplies
		/// the column name. If a kind appears more than once, the last one wins, and tokens of
		/// other namespaces are ignored.
		/// </summary>
		private ValueRowSearch GetValueRowSearch(IGetFieldText document, ISimpleRecognitionRowResult inputRow, String searchExpression)
		{
			// These characters separate conditions and expressions, so they cannot appear in a
			// single expression once the pattern has been split.
			if (searchExpression.Contains(";") || searchExpression.Contains("&"))
			{
				throw new OperationCanceledException("Only InternalNames of Fields are allowed");
			}

			var expressionParser = new ExpressionParser();
			var expressions = expressionParser.CreateExpressions(searchExpression);
			if (!expressions.Any())
			{
				_log.InfoFormat("Expresion '{0}' is invalid", searchExpression);
				return null;
			}

			var valueRowSearch = new ValueRowSearch();

			// An expression without an operator leaves Operator unset. The fuzzy path then rejects
			// it, because it requires the operator "=".
			foreach (var expression in expressions)
			{
				if (string.Equals(expression.Namespace, "Doc", StringComparison.InvariantCultureIgnoreCase))
				{
					//Doc.Field
					var fieldInternalNameToCheck = expression.Text;

					//Check if document contains value for given field
					if (!TryGetDocumentValue(document, inputRow, fieldInternalNameToCheck, searchExpression, out var documentValue))
					{
						return null;
					}

					valueRowSearch.Value = documentValue;
				}
				else if (expression.IsOperator)
				{
					valueRowSearch.Operator = expression.Text;
				}
				else if (string.Equals(expression.Namespace, "Ref", StringComparison.InvariantCultureIgnoreCase))
				{
					valueRowSearch.FieldName = expression.Text;
				}
			}

			return valueRowSearch;
		}

		/// <summary>
		/// Fails when the document value is missing, only whitespace, or spans several lines. A
		/// multiline value cannot be compared as a single column value.
		/// </summary>
		private bool TryGetDocumentValue(IGetFieldText document, ISimpleRecognitionRowResult inputRow, string fieldInternalNameToCheck, string searchExpression, out object documentValue)
		{
			documentValue = document.GetObject(fieldInternalNameToCheck, inputRow);
			var documentValueString = documentValue?.ToString() ?? "";
			if (string.IsNullOrWhiteSpace(documentValueString))
			{
				_log.InfoFormat("Value for expression '{0}' is missing", searchExpression);
				return false;
			}

			if (documentValueString.Contains("\r") || documentValueString.Contains("\n"))
			{
				_log.InfoFormat("Value for expression '{0}' is multiline", searchExpression);
				return false;
			}

			// For these four fields the value is replaced by a string with the sender type trimmed
			// off. All other fields keep the object returned by the document.
			if (fieldInternalNameToCheck == "SupplierRefId"
				|| fieldInternalNameToCheck == "SenderNumber2"
				|| fieldInternalNameToCheck == "ExternalClientNumber"
				|| fieldInternalNameToCheck == "CompanyOrganizationvalreZa3")
			{
				//RecognitionSettings:PathToRefFile
				//When Recipient ID is PATH TO EXTERNAL FILE the ID entterd is like "0'-'0"
				//As we compare here the DB IDs are just '0' and '-' will result in empty Result for Path externals
				documentValue = documentValueString.TrimSenderType();
			}

			return true;
		}

		/// <summary>
		/// Takes the RowMatchingesult per fielddNname and value (string) and stores the values pairs in a <see cref="IMatchedValueContainer"/>.
		/// </summary>
		private IMatchedValueContainer Fill(ValueRowSearchContainer columnValuesPairsToSearch)
		{
			// Each entry is keyed by the field's display name when the field is known, and by the
			// raw column name otherwise.
			var result = new MatchedValueContainerByFieldValue();
			var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			foreach (var valueRowSearch in columnValuesPairsToSearch.Query)
			{
				var columnName = valueRowSearch.FieldName;
				var field = fieldService.GetFieldByInternalName(columnName);
				result.Add(field?.DisplayName ?? columnName, valueRowSearch.Value);
			}

			return result;
		}

		/// <summary>
		/// Because the method is marked Conditional("DEBUG"), calls to it are only compiled into
		/// builds that define DEBUG.
		/// </summary>
		[DebuggerStepThrough]
		[Conditional("DEBUG")]
		private void LogOrPrintLastSqlQuery()
		{
			// Reads the last SQL text stored in a static by the data layer, and prints it only
			// when debug logging is on or a debugger is attached.
			var query = Statics.LastSqlQuery;

			if (_log.IsDebugEnabled || Debugger.IsAttached)
			{
				_log.Debug(query);
				DebugCTTools.WriteLine4Debug(query, true);
			}
		}

		/// <summary>
		/// Treats two rows as equal when every configured column holds the same string. The
		/// IFUNIQUE check uses this to count distinct column combinations.
		/// </summary>
		private class MultiColumnEqualityComparer: IEqualityComparer<IValueRow>
		{
			private readonly string[] _columnNames;

			public MultiColumnEqualityComparer(string[] columnNames)
			{
                _columnNames = columnNames ?? throw new ArgumentNullException("columnNames");
			}
			/// <summary>
			/// The comparison is ordinal and case-sensitive. Two null values count as equal, so
			/// rows missing the same column still match.
			/// </summary>
			public bool Equals(IValueRow x, IValueRow y)
			{
				bool output = true;

				foreach (var columnName in _columnNames)
				{
					var valueX = x.TryGetRowData<string>(columnName);
					var valueY = y.TryGetRowData<string>(columnName);

					output &= string.Equals(valueX, valueY);
				}

				return output;
			}

			/// <summary>
			/// XORs the hash codes of the non-null column values onto a fixed seed. Rows that are
			/// equal under Equals have the same values in every column, so they always get the same
			/// hash.
			/// </summary>
			public int GetHashCode(IValueRow obj)
			{
				int hashCode = 365;

				foreach (var columnName in _columnNames)
				{
					var columnValue = obj.TryGetRowData<string>(columnName);

					if (columnValue != null)
					{
						hashCode = hashCode ^ columnValue.GetHashCode();
					}
				}

				return hashCode;
			}
		}

		#endregion
	}
}
