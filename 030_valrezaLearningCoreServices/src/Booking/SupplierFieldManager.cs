/*
 * Sets a document field from a supplier number. The field's internal name and the value list that
 * maps suppliers to values are given by the caller. The mapping list is searched on its "Key"
 * column and its "Value" column is returned. That value is then resolved to a row in the target
 * field's first value list for the given client. An existing value is replaced only when the field
 * is empty, its validity is missing, its source is anything other than NoSource,
 * DefaultValueSource or ReExamined, or an override is requested. A value that is set is stored as
 * UnsafeByDatabase with RecognitionSource.SenderList and logged.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using Ninject;

namespace valreza.Learning.Core.Services.Booking
{
    public class SupplierFieldManager : ProgrammabilityHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SupplierFieldManager));
        public SupplierFieldManager(IProgrammabilityBase programmabilityBase, int clientId = 0, Domain.Entities.Profiles.Profile profile = null) : base(programmabilityBase, clientId, profile)
        {
        }

        public IValueRow GetAndSetSupplierField(string supplierNumber, int clientId, string fieldToSet, string supplierFieldValueList, bool overrideExisingValues = false)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetFieldByInternalName(fieldToSet);
            // An unknown field internal name returns null without changing the document.
            if (field == null) return null;

            if (!string.IsNullOrWhiteSpace(supplierNumber))
            {
                object existingSachkonto;
                var validity = GetValidityAndValue(fieldToSet, out existingSachkonto);

                // A missing validity counts as an empty field, so the source checks below only run
                // when a validity exists.
                if (((existingSachkonto == null || validity == null) || //entweder ist noch nichts im SK gesetzt
                    ((validity.Source != ValiditySource.NoSource) && //oder es wurde etwas in die Source gesetzt, was aber vom User ist
                    (validity.Source != ValiditySource.DefaultValueSource) &&
                    (validity.Source != ValiditySource.ReExamined)))
                    || overrideExisingValues)
                {
                    string valueToSet = null;


                    ////Variante: AP NR verspricht immer das richtige Sachkonto
                    IValueRow valueRow;

                    // A blank result means no mapping was found, and the method then returns null.
                    valueToSet = GetValueToSet(supplierNumber, clientId, fieldToSet, supplierFieldValueList, out valueRow);

                    if (!string.IsNullOrEmpty(valueToSet))
                    {
                        var validityToSet = ValidityContainer.UnsafeByDatabase;

                        // Row and table are -1, so the value goes to the header field; SenderList
                        // records that it came from the supplier mapping.
                        SetFieldValue(field.Id, valueRow, validityToSet, -1, -1, RecognitionSource.SenderList);
                        WriteLog($"{fieldToSet} wurde gesetzt über {supplierFieldValueList}. Das {fieldToSet} {valueToSet} ist fest mit dem Absender {supplierNumber} verknüpft.", "Info");

                        return valueRow;
                    }
                }
            }
            else
            {
                
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-empty "Value" entry for the supplier as the key, or "" when there
        /// is none. The row lookup mirrors SachkontoManager but runs under a try block.
        /// </summary>
        public string GetValueToSet(string supplierNumber, int clientId, string fieldToSet, string supplierFieldValueList, out IValueRow valueRow)
        {
            valueRow = null;
            string valueToSet = "";
            try
            {
                var variants = GetColumnValuesFromValueList(supplierNumber, "Key", supplierFieldValueList, "Value");

                if (variants.Count > 0)
                {
                    valueToSet = variants.FirstOrDefault(x => x != null && x != string.Empty)?.ToString() ?? "";

                    if (!string.IsNullOrEmpty(valueToSet))
                    {
                        var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                        var field = fieldService.GetFieldByInternalName(fieldToSet);

                        var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                        IDatabaseSearchCache fieldCachedSearchService =
                            valueListService.CreateDatabaseSearchCache(field.ValueLists.First(), true);

                        valueRow = fieldCachedSearchService.GetEntryByKey(valueToSet, clientId);
                        // A missing row is only logged; the key is still returned and valueRow
                        // stays null.
                        if (valueRow == null)
                        {
                            _log.Error($"No ValueRow for Key: '{valueToSet}' and CliendId: '{clientId}' in {field.DisplayName}/{field.InternalName}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception raised after the key was found still returns that key, with
                // valueRow possibly null; exceptions do not reach the caller.
                _log.Error($"Error for Sender: {supplierNumber} in {supplierFieldValueList} ({e.ToString()})");
            }
            return valueToSet;
        }
    }
}
