/*
 * Fills the posting-account field, found by internal name "PostingAccount", from a supplier
 * number. It looks the number up in the "KreditorenSachkonten" value list and resolves the
 * posting-account key found there to a full value row from the field's own value list. An existing
 * value is replaced only when the field is empty, when its validity source is anything other than
 * NoSource, DefaultValueSource or ReExamined, or when an override is requested. A value that is
 * set is marked UnsafeByDatabase and logged against the document through the inherited WriteLog.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System.Linq;
using valreza.AF.Common;
using Ninject;

namespace valreza.Learning.Core.Services.Booking
{
    public class SachkontoManager : ProgrammabilityHelper
    {
        public SachkontoManager(IProgrammabilityBase programmabilityBase, int clientId = 0, Domain.Entities.Profiles.Profile profile = null) : base(programmabilityBase, clientId, profile)
        {
        }

        public IValueRow GetAndSetSachkonto(string kreditorenNummer, int clientId, bool overrideExisingValues = false)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // A setup without a "PostingAccount" field returns null without touching the document.
            var sachkontoField = fieldService.GetFieldByInternalName("PostingAccount");
            if (sachkontoField == null) return null;

            if (!string.IsNullOrWhiteSpace(kreditorenNummer))
            {
                object existingSachkonto;
                var validity = GetValidityAndValue(BookingTableConstantFieldNames.Sachkonto, out existingSachkonto);

                // Example: an existing value whose source is DefaultValueSource is kept unless
                // overrideExisingValues is true, while an empty field is always filled.
                if (((existingSachkonto == null) || //entweder ist noch nichts im SK gesetzt
                    ((validity.Source != ValiditySource.NoSource) && //oder es wurde etwas in die Source gesetzt, was aber vom User ist
                    (validity.Source != ValiditySource.DefaultValueSource) &&
                    (validity.Source != ValiditySource.ReExamined)))
                    || overrideExisingValues)
                {
                    string sachkontoToSet = null;


                    ////Variante: AP NR verspricht immer das richtige Sachkonto
                    IValueRow sachkontoValueRow = null;

                    sachkontoToSet = GetSachkontoKeyToSet(kreditorenNummer, clientId, out sachkontoValueRow);

                    // Nothing is set or logged when no posting-account key is found; the method
                    // then returns null.
                    if (!string.IsNullOrEmpty(sachkontoToSet))
                    {
                        var validityToSet = ValidityContainer.UnsafeByDatabase;

                        // The resolved IValueRow, not the key string, is stored as the internal
                        // value.
                        SetFieldValue(sachkontoField.Id, sachkontoValueRow, validityToSet);
                        WriteLog(
                            $"Sachkonto wurde gesetzt über Absendersachkonten. Das Sachkonto {sachkontoToSet} ist fest mit dem Absender {kreditorenNummer} verknüpft.", "Info");

                        return sachkontoValueRow;
                    }
                }
            }
            else
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-empty posting-account value for the supplier number, or "" if
        /// there is none. The out row is looked up by that key and the given clientId in the
        /// field's first value list; the key is returned even when no row matches.
        /// </summary>
        public string GetSachkontoKeyToSet(string kreditorenNummer, int clientId, out IValueRow valueRow)
        {
            valueRow = null;
            string sachkontoToSet = "";

            var variants = GetColumnValuesFromValueList(kreditorenNummer, BookingTableConstantFieldNames.Kreditorennummer, "KreditorenSachkonten", BookingTableConstantFieldNames.Sachkonto);

            if (variants.Count > 0)
            {
                sachkontoToSet = variants.FirstOrDefault(x => x != null && x != string.Empty)?.ToString() ?? "";
                if (!string.IsNullOrEmpty(sachkontoToSet))
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var sachkontoField = fieldService.GetFieldByInternalName("PostingAccount");

                    var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    // Only the first value list attached to the field is searched; the second
                    // argument to CreateDatabaseSearchCache is passed as true.
                    IDatabaseSearchCache sachkontoCachedSearchService = valueListService.CreateDatabaseSearchCache(sachkontoField.ValueLists.First(), true);

                    valueRow = sachkontoCachedSearchService.GetEntryByKey(sachkontoToSet, clientId);

                }
            }

            return sachkontoToSet;
        }
    }
}
