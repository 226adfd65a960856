/*
 * Converts job table rows into ValueListRowAdapter entries keyed by the Auftragsnummer itself.
 * Execute passes the table and the private Convert callback to ExecuteConvertionCore. Convert
 * reads the job, main job numbers, organisational unit, senders, net total, lock note, trade
 * clause and five workflow users. It builds the adapter, sets the list's column names and ignore
 * flags, then calls FillByMapping. It registers no column mappings and keeps no initialisation
 * flag, so column names and flags are reassigned on every row.
 */
using System.Data;
using valreza.AF.Common.Logging;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public class DataTableToValueListRowConverterForJobs : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        #region fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableToValueListRowConverterForJobs));

        #endregion

        #region methods

        public ValueListRowAdapterList Execute(ValueListRowAdapterList valueListRowAdapterList, Client client,
            CommonDataExchangeReport report, string internalNameOfField, DataTable dataTable, bool? ignoreText = null, bool? ignoreValue = null, bool? ignoreSynonyms = null)
        {
            return ExecuteConvertionCore(
                valueListRowAdapterList,
                report,
                internalNameOfField,
                dataTable,
                Convert,
                true);
        }

        private ValueListRowAdapter Convert(ValueListRowAdapterList valueListRowAdapterList, DataRow dataRow)
        {
            // The key comes straight from this value, with no derivation or fallback.
            var jobno = GetValueFromRow<string>(dataRow, true, "Auftragsnummer");

            var hauptauftragsnummer1 = GetValueFromRow<string>(dataRow, "Hauptauftragsnummer 1");
            var hauptauftragsnummer2 = GetValueFromRow<string>(dataRow, "Hauptauftragsnummer 2");
            var hauptauftragsnummer3 = GetValueFromRow<string>(dataRow, "Hauptauftragsnummer 3");

            var OU = GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3));
            var abs1 = GetValueFromRow<string>(dataRow, "Absender");


            var abs2 = GetValueFromRow<string>(dataRow, "Absender2", "Absender 2");
            var wkz = GetValueFromRow<string>(dataRow, "WKZ");
            var gesSum = GetValueFromRow<decimal?>(dataRow, "Gesamt Netto", "Gesamt Netto");

            var gewicht = GetValueFromRow<decimal?>(dataRow, "Gesamtgewicht Netto");

            var sperrverm = GetValueFromRow<string>(dataRow, "Sperrvermerk");

            var leistungsdatumVon = GetValueFromRow<System.DateTime?>(dataRow, "Leistungsdatum (Start)");
            var leistungsdatumBis = GetValueFromRow<System.DateTime?>(dataRow, "Leistungsdatum (Ende)");
            var Handelsklausel = GetValueFromRow<string>(dataRow, "Handelsklausel");
            // Each workflow user is read from its Workflowschritt column or the Ansprechpartner
            // alternatives; step 1 also accepts a plain Ansprechpartner.
            var Ansprechpartner1 = GetValueFromRow<string>(dataRow, "Workflowschritt 1 Benutzer", "Ansprechpartner1", "Ansprechpartner");
            var Ansprechpartner2 = GetValueFromRow<string>(dataRow, "Workflowschritt 2 Benutzer", "Ansprechpartner2");
            var Ansprechpartner3 = GetValueFromRow<string>(dataRow, "Workflowschritt 3 Benutzer", "Ansprechpartner3");
            var Ansprechpartner4 = GetValueFromRow<string>(dataRow, "Workflowschritt 4 Benutzer", "Ansprechpartner4");
            var Ansprechpartner5 = GetValueFromRow<string>(dataRow, "Workflowschritt 5 Benutzer", "Ansprechpartner5");

            // After key, null and null, the fifteen values follow ColumnNames below one-to-one,
            // with OU matching CompanyOrganizationalUnit3.
            var newRow = new ValueListRowAdapter(jobno, null, null, jobno, hauptauftragsnummer1, hauptauftragsnummer2, hauptauftragsnummer3, OU, abs1, abs2, gesSum, sperrverm, Handelsklausel, Ansprechpartner1, Ansprechpartner2, Ansprechpartner3, Ansprechpartner4, Ansprechpartner5);

            // Reassigned with identical content on every Convert call.
            valueListRowAdapterList.ColumnNames = new[] {
                    "Auftragsnummer",
                    "Hauptauftragsnummer 1",
                    "Hauptauftragsnummer 2",
                    "Hauptauftragsnummer 3",
                    "CompanyOrganizationalUnit3",
                    "Absender",
                    "Absender2",
                    "Gesamt Netto",
                    "Sperrvermerk",
                    "Handelsklausel",
                    "Workflowschritt 1 Benutzer",
                    "Workflowschritt 2 Benutzer",
                    "Workflowschritt 3 Benutzer",
                    "Workflowschritt 4 Benutzer",
                    "Workflowschritt 5 Benutzer"
            };
            valueListRowAdapterList.IgnoreText = true;
            valueListRowAdapterList.IgnoreValue = true;
            valueListRowAdapterList.IgnoreSynonyms = true;

            FillByMapping(dataRow, newRow);
            return newRow;
        }

        #endregion
    }
}
