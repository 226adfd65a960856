/*
 * Does the same supplier-based fill for any field. The caller names the target field and a value
 * list that maps supplier numbers (Key column) to values (Value column). GetAndSetSupplierField
 * decides whether the field may be overwritten, and GetValueToSet finds the value and resolves it
 * to a row of the target field's first value list. The row is stored with UnsafeByDatabase
 * validity and a SystemValue recognition source, then logged.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Addresses;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Jalretor.WebServiceClients.Recognition;


namespace valreza.Jalretor.WebServiceClients.BookingHelper
{
    public class SupplierFieldManager : ProgrammabilityHelper
    {
        #region [ Public Methods ]
        /// <summary>
        /// fieldToSet is used both as the internal field name for the lookup and as the name read
        /// by GetValidityAndValue. The method returns the row set, or null when nothing was
        /// written.
        /// </summary>
        public IValueRow GetAndSetSupplierField(string supplierNumber, int clientId, string fieldToSet, string supplierFieldValueList, bool overrideExisingValues = false)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var jalretorField = fieldService.GetFieldByInternalName(fieldToSet);

            if (jalretorField == null)
                return null;

            if (!String.IsNullOrWhiteSpace(supplierNumber))
            {
                var validity = GetValidityAndValue(fieldToSet, out var fieldValue);

                // A null validity counts like a missing value, so the field is filled. Values from
                // database or system sources are kept unless overrideExisingValues is true.
                if (fieldValue == null || validity == null || ((validity.Source != valreza.CaptureThis.Common.Recognition.ValiditySource.DatabaseValue && validity.Source != valreza.CaptureThis.Common.Recognition.ValiditySource.DatabaseValueProcessed && validity.Source != CaptureThis.Common.Recognition.ValiditySource.SystemValue)) || overrideExisingValues)
                {
                    string fieldToSetValueKey = null;
                    IValueRow fieldToSetValueRow;

                    fieldToSetValueKey = GetValueToSet(supplierNumber, clientId, fieldToSet, supplierFieldValueList, out fieldToSetValueRow);
                    if (!String.IsNullOrEmpty(fieldToSetValueKey))
                    {
                        var validity1 = CaptureThis.Common.Recognition.ValidityContainer.UnsafeByDatabase;
                        // Unlike the Sachkonto path, the recognition source here is SystemValue
                        // rather than Unknown.
                        SetFieldValue(jalretorField.Id, fieldToSetValueRow, validity1, -1, -1, CaptureThis.Common.Recognition.RecognitionSource.SystemValue);

                        WriteLog(fieldToSet + " wurde gesetzt über " + supplierFieldValueList + ". Das " + fieldToSet + " " + fieldToSetValueKey + " ist fest mit dem Absender " + supplierNumber + " verknüpft.", "Info");
                        return fieldToSetValueRow;
                    }
                }
            }

            return null;

        }

        /// <summary>
        /// Reads the Value column for rows whose Key equals supplierNumber. It returns "" and a
        /// null valueRow when no usable value exists.
        /// </summary>
        public string GetValueToSet(string supplierNumber, int clientId, string fieldToSet, string supplierFieldValueList, out IValueRow valueRow)
        {
            valueRow = null;
            var valueToCheck = "";
            List<object> supplierValues = GetColumnValuesFromValueList(supplierNumber, "Key", supplierFieldValueList, "Value");
            // The null-conditional means a null result from the list lookup returns "", just like
            // an empty list does.
            if (supplierValues?.Count > 0)
            {
                // Typically only one entry for each Supplier 

                valueToCheck = supplierValues.FirstOrDefault(x => x != null && (x != String.Empty))?.ToString() ?? "";

                if (!String.IsNullOrEmpty(valueToCheck))
                {
                    var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();
                    var jalretorField = fieldService.GetFieldByInternalName(fieldToSet);

                    var valueListService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IValueListService>();
                    // The key is resolved against the first value list of the target field, not
                    // against supplierFieldValueList; First throws if the field has none.
                    valreza.Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache searchCache = valueListService.CreateDatabaseSearchCache(jalretorField.ValueLists.First(), true);
                    valueRow = searchCache.GetEntryByKey(valueToCheck, clientId);
                }
            }

            return valueToCheck;

        }
        #endregion
    }
}
