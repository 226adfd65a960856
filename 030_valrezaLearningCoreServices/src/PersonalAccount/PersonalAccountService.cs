/*
 * Links a recognised document's "PersonalAccount" field and its "SupplierRefId" field.
 * RecognizePersonalAccount leaves an existing value alone when it came from sender training or the
 * top-ranked source. Otherwise it looks up the supplier reference id, or failing that the receiver
 * organisation level 3 key, in a value-list search cache filtered by the document's company
 * organisation fields. When a row is found, it copies page, source and validity from the field
 * used for the lookup and logs each outcome through ILogService. SetSupplierRefIdByPersonalAccount
 * goes the other way for incoming documents only, under the same protection of trained values.
 * Both methods change the recognition document in place and return nothing.
 */
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.PersonalAccount;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.PersonalAccount
{
	public class PersonalAccountService : IPersonalAccountService
	{
		private readonly IFieldService _fieldService;

		private readonly IValueListService _valueListService;

		private readonly ILogService _logService;

		public PersonalAccountService(IFieldService fieldService, IValueListService valueListService, ILogService logService)
		{
			_fieldService = fieldService;
			_valueListService = valueListService;
			_logService = logService;
		}

		public void RecognizePersonalAccount(RecognitionContainer recognitionContainer)
		{
			RecognitionDocument recognitionDocument = recognitionContainer.RecognitionDocument;
			Learning.Domain.Entities.Recognition.Field field = _fieldService.GetFieldByInternalName("PersonalAccount");
			RecognitionResult personalAccountResult = recognitionDocument.GetOrCreateFinalResult(field);
			// A non-null value from any other source is overwritten below; a null value is always
			// filled when a lookup succeeds.
			if (personalAccountResult.InternalValue != null
				&& (personalAccountResult.RecognitionSource == RecognitionSource.SenderTraining || personalAccountResult.RecognitionSource == RecognitionSource.FromTopRanked))
			{
				return;
			}
			Learning.Domain.Entities.Recognition.ValueLists.IValueList databaseSearchValueList = _valueListService.TryGetValueListByName("PersonalAccount");
			IDatabaseSearchCache databaseSearchCache = _valueListService.CreateDatabaseSearchCache(databaseSearchValueList, false);
			// The filter is built once and used by both the supplier and the receiver lookup.
			DatabaseSearchCacheFilter filter = GetCompanyOrganizationvalreZaFilter(recognitionDocument);
			RecognitionResult supplierRefIdResult = recognitionDocument.GetFinalResultByInternalNameOrFieldName("SupplierRefId");
			string supplierRefId = supplierRefIdResult?.Key;
			// The supplier key takes priority: once it passes IsCreditorOrDebitorOrForm, the
			// receiver branch is never tried, even when the lookup finds nothing; only null is
			// excluded here, so an empty key still reaches the type check.
			if (supplierRefId != null && OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(supplierRefId))
			{
				// When the search cache is null, the row is null as well, and the "not found"
				// message is logged.
				Learning.Domain.ValueObjects.ValueLists.ValueRow personalAccountValueRow = databaseSearchCache?.GetEntryByKey(supplierRefId, recognitionContainer.ClientId, filter, false);
				if (personalAccountValueRow == null)
				{
					WriteLog(recognitionDocument, $"Es wurde das Personenkonto zum Absender {supplierRefId} nicht gefunden");
					return;
				}
				// The result is written before the success log, so the log entry describes a value
				// already set.
				WritePersonalAccountToDocument(recognitionDocument, personalAccountResult, personalAccountValueRow, field, supplierRefIdResult);
				WriteLog(recognitionDocument, $"Es wurde das Personenkonto {personalAccountValueRow.DisplayValue} zu dem Absender {supplierRefId} gesetzt.", "Success");
				return;
			}
			RecognitionResult receiverOrgaLevel3Result = recognitionDocument.GetFinalResultByInternalNameOrFieldName("ReceiverOrganizationvalreZa3");
			string receiverOrgaLevel3 = receiverOrgaLevel3Result?.Key;
			// The receiver key is used only when the supplier key was missing or failed the type
			// check; an empty receiver key is skipped here.
			if (!string.IsNullOrEmpty(receiverOrgaLevel3) && OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(receiverOrgaLevel3))
			{
				Learning.Domain.ValueObjects.ValueLists.ValueRow personalAccountValueRow = databaseSearchCache?.GetEntryByKey(receiverOrgaLevel3, recognitionDocument.ClientId, filter, false);
				if (personalAccountValueRow == null)
				{
					WriteLog(recognitionDocument, $"Es wurde das Personenkonto zum Empfänger {receiverOrgaLevel3} nicht gefunden");
					return;
				}
				WritePersonalAccountToDocument(recognitionDocument, personalAccountResult, personalAccountValueRow, field, receiverOrgaLevel3Result);
				WriteLog(recognitionDocument, $"Es wurde das Personenkonto {personalAccountValueRow.DisplayValue} zu dem Empfänger {receiverOrgaLevel3} gesetzt.", "Success");
				return;
			}
			// Reached when neither key is present or qualifies; the PersonalAccount result keeps
			// whatever value it had.
			WriteLog(recognitionDocument, "Es konnte kein Personenkonto ermittelt werden.");
		}

		public void SetSupplierRefIdByPersonalAccount(RecognitionContainer recognitionContainer)
		{
			RecognitionDocument recognitionDocument = recognitionContainer.RecognitionDocument;
			Learning.Domain.Entities.Recognition.Field field = _fieldService.GetFieldByInternalName("SupplierRefId");
			RecognitionResult supplierRefIdResult = recognitionDocument.GetOrCreateFinalResult(field);
			if (supplierRefIdResult.InternalValue != null
				&& (supplierRefIdResult.RecognitionSource == RecognitionSource.SenderTraining || supplierRefIdResult.RecognitionSource == RecognitionSource.FromTopRanked))
			{
				return;
			}
			// Only documents whose input type IsIncoming get a supplier reference from the
			// personal account.
			if (!recognitionContainer.RecognitionDocument.DocumentInputType.IsIncoming())
			{
				return;
			}
			RecognitionResult personalAccountResult = recognitionDocument.GetFinalResultByInternalNameOrFieldName("PersonalAccount");
			string personalAccount = personalAccountResult?.Key;
			if (personalAccount == null)
			{
				return;
			}
			// The personal account result's key, not its display value, becomes the supplier
			// reference, together with that result's page, source and validity.
			supplierRefIdResult.Page = personalAccountResult.Page;
			supplierRefIdResult.RecognitionSource = personalAccountResult.RecognitionSource;
			supplierRefIdResult.Validity = personalAccountResult.Validity;
			supplierRefIdResult.Set(personalAccount);
		}

		/// <summary>
		/// Adds one filter column for each of levels 2, 4, 5, 6 and 7 that has a non-empty value;
		/// when none has one, the filter has no columns.
		/// </summary>
		private static DatabaseSearchCacheFilter GetCompanyOrganizationvalreZaFilter(RecognitionDocument recognitionDocument)
		{
			DatabaseSearchCacheFilter databaseSearchCacheFilter = new DatabaseSearchCacheFilter();
			CreateCompanyOrganizationvalreZaFilterColumn(recognitionDocument, databaseSearchCacheFilter, "CompanyOrganizationvalreZa2", "CompanyOrganizationalUnit2");
			CreateCompanyOrganizationvalreZaFilterColumn(recognitionDocument, databaseSearchCacheFilter, "CompanyOrganizationvalreZa4", "CompanyOrganizationalUnit4");
			CreateCompanyOrganizationvalreZaFilterColumn(recognitionDocument, databaseSearchCacheFilter, "CompanyOrganizationvalreZa5", "CompanyOrganizationalUnit5");
			CreateCompanyOrganizationvalreZaFilterColumn(recognitionDocument, databaseSearchCacheFilter, "CompanyOrganizationvalreZa6", "CompanyOrganizationalUnit6");
			CreateCompanyOrganizationvalreZaFilterColumn(recognitionDocument, databaseSearchCacheFilter, "CompanyOrganizationvalreZa7", "CompanyOrganizationalUnit7");
			return databaseSearchCacheFilter;
		}

		/// <summary>
		/// Skips fields whose final result is missing or has an empty key, so absent levels add no
		/// column to the filter.
		/// </summary>
		private static void CreateCompanyOrganizationvalreZaFilterColumn(RecognitionDocument recognitionDocument, DatabaseSearchCacheFilter databaseSearchCacheFilter, string companyOrganizationvalreZaFieldName, string companyOrganizationvalreZaColumnName)
		{
			string companyOrganizationvalreZaValue = recognitionDocument.GetFinalResultByInternalName(companyOrganizationvalreZaFieldName)?.Key;
			if (!string.IsNullOrEmpty(companyOrganizationvalreZaValue))
			{
				DatabaseSearchCacheFilterColumn companyOrganizationvalreZaFilterColumn = new DatabaseSearchCacheFilterColumn
				{
					ColumnName = companyOrganizationvalreZaColumnName,
					Value = companyOrganizationvalreZaValue,
					IncludeNullValueInSearch = true
				};
				databaseSearchCacheFilter.FilterColumns.Add(companyOrganizationvalreZaFilterColumn);
			}
		}

		/// <summary>
		/// Page, source and validity are copied before Set, and AddFinalResult then registers the
		/// result on the document under the given field.
		/// </summary>
		private static void WritePersonalAccountToDocument(RecognitionDocument document, RecognitionResult personalAccountResult, Learning.Domain.ValueObjects.ValueLists.ValueRow personalAccountValueRow, Learning.Domain.Entities.Recognition.Field personalAccountField, RecognitionResult sourceResult)
		{
			personalAccountResult.Page = sourceResult.Page;
			personalAccountResult.RecognitionSource = sourceResult.RecognitionSource;
			personalAccountResult.Validity = sourceResult.Validity;
			personalAccountResult.Set(personalAccountValueRow);
			document.AddFinalResult(personalAccountField, personalAccountResult);
		}

		/// <summary>
		/// The log type defaults to "Info", and the success paths pass "Success"; the station name
		/// comes from the document's mode, and the user name from EnvironmentTools.
		/// </summary>
		private void WriteLog(RecognitionDocument recognitionDocument, string message, string logtype = "Info")
		{
			string barcode = recognitionDocument.GetBarcode();
			string stationname = LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);
			_logService.Insert(recognitionDocument.ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, stationname);
		}
	}
}
