/*
 * Wraps one ValueRow and exposes selected cells as strings, each looked up by an internal column
 * name. Every access queries the row again and calls ToString on what it finds. A missing cell
 * gives an empty string, so these string properties never return null. Several property names
 * differ from the column they read; for example, Kostentraeger reads MainJobNumber2 and Container
 * reads JobReference1.
 */
using System;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.ZendeNix
{
    public class JobPositionAdapterForValueRow
    {
        private readonly ValueRow _valueRow;

        public JobPositionAdapterForValueRow(ValueRow valueRow)
        {
            // The row is required, since every property dereferences it.
            _valueRow = valueRow ?? throw new ArgumentNullException(nameof(valueRow));
        }

        public ValueRow ValueRow => _valueRow;

        /// <summary>
        /// Reads "SupplierRefId", the same internal name ResultsAdapter.SenderNumber uses for the
        /// document field.
        /// </summary>
        public string SenderNumber => _valueRow.TryGetRowDataByInternalName("SupplierRefId")?.ToString() ?? "";

        public string CompanyOrganizationvalreZa3 => _valueRow.TryGetRowDataByInternalName("CompanyOrganizationvalreZa3")?.ToString() ?? "";

        public string JobPositionId => _valueRow.TryGetRowDataByInternalName("JobPositionId")?.ToString() ?? "";

        public string JobPositionNumber => _valueRow.TryGetRowDataByInternalName("JobPositionNumber")?.ToString() ?? "";

        public string JobNumber_KostentraegerAndSender => _valueRow.TryGetRowDataByInternalName("JobNumber")?.ToString() ?? "";

        public string OrderNo => _valueRow.TryGetRowDataByInternalName("OrderNo")?.ToString() ?? "";

        public string Kostentraeger => _valueRow.TryGetRowDataByInternalName("MainJobNumber2")?.ToString() ?? "";

        public string Container => _valueRow.TryGetRowDataByInternalName("JobReference1")?.ToString() ?? "";

        /// <summary>
        /// Factor, Avis, ETA, ArtikelMatchCode and Beschaffungkategorie map in that order onto the
        /// generic columns UserDefined1 to UserDefined5.
        /// </summary>
        public string Factor => _valueRow.TryGetRowDataByInternalName("UserDefined1")?.ToString() ?? "";

        public string Avis => _valueRow.TryGetRowDataByInternalName("UserDefined2")?.ToString() ?? "";

        public string ETA => _valueRow.TryGetRowDataByInternalName("UserDefined3")?.ToString() ?? "";

        public string ArtikelMatchCode => _valueRow.TryGetRowDataByInternalName("UserDefined4")?.ToString() ?? "";

        public string Beschaffungkategorie => _valueRow.TryGetRowDataByInternalName("UserDefined5")?.ToString() ?? "";

        public string FullRowText => _valueRow.FullRowText;

        /// <summary>
        /// True for a MainJobNumber2 value such as "4711-0" but false for "4711-01". A missing
        /// column yields "" and therefore false.
        /// </summary>
        public bool IsDummyKostentraeger => Kostentraeger.EndsWith("-0");

        /// <summary>
        /// Shows only the full row text, not the individual mapped values.
        /// </summary>
        public override string ToString()
        {
            return "FullRowText: " + FullRowText;
        }
    }
}
