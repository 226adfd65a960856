/*
 * Fills the posting-account field from the account assigned to a creditor. GetAndSetSachkonto
 * looks up the "PostingAccount" field and checks whether the current Sachkonto value may be
 * replaced. If it may, it asks GetSachkontoKeyToSet for a key: that method reads the Sachkonto
 * column of the "KreditorenSachkonten" value list for rows matching the creditor number, then
 * resolves the first non-empty entry to a row through a search cache over the field's first value
 * list. The resolved row is written to the field and logged.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Jalretor.WebServiceClients.Completion;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Addresses;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Jalretor.WebServiceClients.Recognition;

namespace valreza.Jalretor.WebServiceClients.BookingHelper
{
    public class SachkontoManager : ProgrammabilityHelper
    {
        #region [ Public Methods ]
        /// <summary>
        /// Returns the row that was set, or null when the field does not exist, the creditor number
        /// is blank, the existing value is kept, or no key is found.
        /// </summary>
        public IValueRow GetAndSetSachkonto(string kreditorenNummer, int clientId, bool overrideExisingValues = false)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var jalretorSachkontoField = fieldService.GetFieldByInternalName("PostingAccount");

            if (jalretorSachkontoField == null)
                return null;

            if (!String.IsNullOrWhiteSpace(kreditorenNummer))
            {
                var validity = GetValidityAndValue(JalretorConstantFieldNames.Sachkonto, out var fieldValue);

                // An existing value is replaced when it is null, or when its source is none of
                // DatabaseValue, DatabaseValueProcessed or SystemValue; overrideExisingValues
                // forces replacement whatever the source.
                if (fieldValue == null || ((validity.Source != valreza.CaptureThis.Common.Recognition.ValiditySource.DatabaseValue && validity.Source != valreza.CaptureThis.Common.Recognition.ValiditySource.DatabaseValueProcessed && validity.Source != CaptureThis.Common.Recognition.ValiditySource.SystemValue)) || overrideExisingValues)
                {
                    string sachkontoKeyToSet = null;
                    IValueRow sachkontoValueRow = null;

                    sachkontoKeyToSet = GetSachkontoKeyToSet(kreditorenNummer, clientId, out sachkontoValueRow);
                    // An empty key means the creditor has no assigned account, so nothing is
                    // written and the method falls through to null.
                    if (!String.IsNullOrEmpty(sachkontoKeyToSet))
                    {
                        var validity1 = CaptureThis.Common.Recognition.ValidityContainer.UnsafeByDatabase;
                        // The row found by the lookup is written with UnsafeByDatabase validity
                        // and an Unknown recognition source.
                        SetFieldValue(jalretorSachkontoField.Id, sachkontoValueRow, validity1, -1, -1, valreza.CaptureThis.Common.Recognition.RecognitionSource.Unknown);

                        WriteLog(string.Format("Sachkonto wurde gesetzt über Absendersachkonten. Das Sachkonto {0} ist fest mit dem Absender {1} verknüpft.", sachkontoKeyToSet, kreditorenNummer), "Info");
                        return sachkontoValueRow;
                    }
                }
            }

            return null;

        }

        /// <summary>
        /// Returns the key found, or "" when there is none; valueRow stays null unless a non-empty
        /// key was found.
        /// </summary>
        public string GetSachkontoKeyToSet(string kreditorenNummer, int clientId, out IValueRow valueRow)
        {
            valueRow = null;
            var sachkontoKeyToSet = "";
            List<object> supplierValues = GetColumnValuesFromValueList(kreditorenNummer, JalretorConstantFieldNames.Kreditorennummer, "KreditorenSachkonten", JalretorConstantFieldNames.Sachkonto);
            if (supplierValues.Count > 0)
            {
                // Typically only one entry for each Supplier 

                sachkontoKeyToSet = supplierValues.FirstOrDefault(x => x != null && (x != String.Empty))?.ToString() ?? "";

                if (!String.IsNullOrEmpty(sachkontoKeyToSet))
                {
                    var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();
                    var jalretorSachkontoField = fieldService.GetFieldByInternalName("PostingAccount");

                    var valueListService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IValueListService>();
                    // The field is fetched again here so this method also works when called
                    // directly; First throws if the field has no value list.
                    valreza.Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache searchCache = valueListService.CreateDatabaseSearchCache(jalretorSachkontoField.ValueLists.First(), true);
                    valueRow = searchCache.GetEntryByKey(sachkontoKeyToSet, clientId);
                }
            }
            return sachkontoKeyToSet;
        }
        #endregion
    }
}
