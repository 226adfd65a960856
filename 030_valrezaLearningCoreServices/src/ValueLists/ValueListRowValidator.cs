/*
 * Checks that a value-list row has a usable key. The key column must exist in the list and in the
 * row, and its value must be non-blank. No other row, either among the list's pending RowsForDb or
 * in the database for the same client, may hold the same value. Structural problems throw;
 * validation failures return false with a translated message in errorMessage.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Translation.Service;
using System.Linq;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Translation;
using valreza.Learning.Core.IServices;

namespace valreza.Learning.Core.Services.ValueLists
{
	public class ValueListRowValidator : IValueListRowValidator
	{
		private readonly IValueListService _valueListService;

		private readonly ITranslationService _translationService;

		public ValueListRowValidator(IValueListService valueListService, ITranslationService translationService)
		{
			_valueListService = valueListService;
			_translationService = translationService;
		}

		public bool ValidateKeyColumn(ValueListRow valueListRow, IValueList valueList, out string errorMessage)
		{
			errorMessage = string.Empty;

			var keyColumnName = valueList.GetKeyColumnName();

			var keyColumnIndex = valueList.GetColumnIndex(keyColumnName); 

			// A missing key column is a setup error, so it throws instead of returning false.
			if (keyColumnIndex < 0)
			{
				var message = string.Format("Spalte nicht gefunden: {0} ColumnIndex:{1}", keyColumnName, keyColumnIndex);
				throw new InvalidOperationException(message);
			}

			if (!valueListRow.Values.ContainsKey(keyColumnIndex))
			{
				throw new OperationCanceledException($"Spalte {keyColumnName} nicht in der ValueListRow: {valueListRow} vorhanden (ColumnIndex: {keyColumnIndex}) - Ggf. Client einmal neu starten");
			}

			// A null cell becomes an empty string and so fails the first check. The checks run in
			// order and stop at the first failure, leaving that check's message.
			var value = valueListRow.Values[keyColumnIndex]?.ToString() ?? "";
			if (!CheckIfKeyColumnIsSet(value, ref errorMessage))
			{
				return false;
			}

			if (!CheckKeyColumnInRowsForDb(valueListRow, valueList, keyColumnName, value, ref errorMessage))
			{
				return false;
			}

			if (!CheckKeyColumnInDatabase(valueListRow, valueList, keyColumnName, value, ref errorMessage))
			{
				return false;
			}

			return true;
		}

		private bool CheckIfKeyColumnIsSet(string value, ref string errorMessage)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				errorMessage = _translationService.Translate(TranslationKeys.Schluesselwert_fuer_Wertelistenzeile_muss_gesetzt_werden);
				return false;
			}

			return true;
		}

		private bool CheckKeyColumnInRowsForDb(ValueListRow valueListRow, IValueList valueList, string keyColumnName, string keyColumnValue, ref string errorMessage)
		{
			foreach (var rowForDb in valueList.RowsForDb)
			{
				// Skips the row being validated so it does not conflict with itself. Other rows
				// are compared by exact, case-sensitive string match.
				if (valueListRow == rowForDb)
				{
					continue;
				}

				var rowForDbKeyColumnValue = rowForDb.Values[valueList.GetColumnIndex(keyColumnName)]?.ToString();
				if (keyColumnValue == rowForDbKeyColumnValue)
				{
					errorMessage = string.Format(_translationService.Translate(TranslationKeys.Schluesselwert_p0_fuer_Werteliste_bereits_vorhanden), keyColumnValue);
					return false;
				}
			}

			return true;
		}

		private bool CheckKeyColumnInDatabase(ValueListRow valueListRow, IValueList valueList, string keyColumnName, string keyColumnValue, ref string errorMessage)
		{
			var cache = _valueListService.CreateDatabaseSearchCache(valueList);
			var clientIds = new[] { valueListRow.ClientId };
			var rows = cache.GetByColumnValue(keyColumnName, keyColumnValue, clientIds);
			var row = rows?.FirstOrDefault();
			// Only the first row returned for this client is examined. It counts as no conflict
			// when it is the same row, compared by Id as text, so editing an existing row keeps
			// its key; a null result also passes.
			if (row == null || row.Id.Equals(valueListRow.Id.ToString()))
			{
				return true;
			}

			errorMessage = string.Format(_translationService.Translate(TranslationKeys.Schluesselwert_p0_fuer_Werteliste_bereits_vorhanden), keyColumnValue);
			return false;
		}
	}
}
