/*
 * Converts job-position table rows into ValueListRowAdapter entries keyed by a unique job position
 * number. Execute forwards the table and the private Convert callback to ExecuteConvertionCore. On
 * its first call, Convert sets up the list's column names, ignore flags and mappings. It requires
 * an Auftragsnummer on every row, derives the key and passes the job, sender, service, price and
 * date values to the adapter before FillByMapping.
 */
using System;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public class DataTableToValueListRowConverterForJobPositions : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        #region fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableToValueListRowConverterForJobPositions));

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


        /// <summary>
        /// Private and only ever set to true, so column names, flags and mappings come from the
        /// first row this instance converts.
        /// </summary>
        bool initialized = false;

        private ValueListRowAdapter Convert(ValueListRowAdapterList valueListRowAdapterList, DataRow dataRow)
        {
            if (!initialized)
            {
                // The first thirteen names match, in order, the thirteen values after key, null
                // and null in the constructor below. Steuerschlüssel through Buchungstext receive
                // no value from that constructor call.
                valueListRowAdapterList.ColumnNames = new[]
                {
                    "Auftragsnummer",
                    "Absender",
                    "Absender2",
                    "Leistungscode",
                    "Leistungsbezeichnung",
                    "Menge",
                    "WKZ",
                    "Einzelpreis Netto",
                    "Gesamtpreis Netto",
                    "Gesamtpreis Brutto",
                    "Sperrvermerk",
                    "Leistungsdatum (Start)",
                    "Leistungsdatum (Ende)",
                    "Steuerschlüssel",
                    "Sachkonto",
                    "Kostenstelle",
                    "Kostentraeger",
                    "Projekt",
                    "Buchungstext"
                };
                // Unlike the delivery and order position converters, text is ignored here too.
                valueListRowAdapterList.IgnoreText = true;
                valueListRowAdapterList.IgnoreValue = true;
                valueListRowAdapterList.IgnoreSynonyms = true;
                CheckAndAddMapping(dataRow, "Description", TableColumnNames.GetBeschriftungColumnNames());
                CheckAndAddMapping(dataRow, "Suchtexte", "Suchtexte");
                CheckAndAddMapping(dataRow, "ExportWert", "ExportWert");
                AddCompanyOEColumnMapping(dataRow, 3);
                AddAccountFields(dataRow);
                AddAccountingAttributeFieldsColumnMapping(dataRow);
                AddWorkflowUserColumnMapping(dataRow);
                AddUserDefinedFieldsColumnMapping(dataRow);
                initialized = true;
            }
            // A missing or blank Auftragsnummer throws before any key is built.
            var orderno = GenericDataRowReader.GetValueFromRow<string>(dataRow, true, "Auftragsnummer");
            if (string.IsNullOrWhiteSpace(orderno))
                throw new DataException("Auftragsnummer ist nicht definiert!");
            var PosNo = GetValueFromRow<string>(dataRow, false, "Auftragspositionsnummer","Positionsnummer");
            var UniqPosNo = GetValueFromRow<string>(dataRow, false, "Eindeutige Auftragspositionsnummer");
            var OU = GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3));
            var abs = GetValueFromRow<string>(dataRow, "Absender");
            var abs2 = GetValueFromRow<string>(dataRow, "Absender2");


            // Without a unique number, the key joins OU, Absender, Absender2, order and position
            // with "|", and null parts become empty text. For example, "OE1", "S1", no Absender2,
            // "A100" and "2" give "OE1|S1||A100|2". Without a position number the row throws.
            if (string.IsNullOrWhiteSpace(UniqPosNo))
            {
                if (!string.IsNullOrWhiteSpace(PosNo))
                    UniqPosNo = OU + "|" + abs + "|" + abs2 + "|" + orderno + "|" + PosNo;
                if (string.IsNullOrWhiteSpace(UniqPosNo))
                    throw new DataException("Key ist nicht definiert!");
            }

            var leistungscode = GetValueFromRow<string>(dataRow, "Leistungscode");
            var leistungsbezeichnung = GetValueFromRow<string>(dataRow, "Leistungsbezeichnung");
            var Qua = GetValueFromRow<decimal?>(dataRow, "Menge");
            var WKZ = GetValueFromRow<string>(dataRow, "WKZ");
            var abzenpreis = GetValueFromRow<decimal?>(dataRow, "Einzelpreis Netto");
            var gespreis = GetValueFromRow<decimal?>(dataRow, "Gesamtpreis Netto");
            var gespreisBrutto = GetValueFromRow<decimal?>(dataRow, "Gesamtpreis Brutto");
            var sperrverm = GetValueFromRow<string>(dataRow, "Sperrvermerk");
            var leistungsdatumVon = GetValueFromRow<DateTime?>(dataRow, "Leistungsdatum (Start)");
            var leistungsdatumBis = GetValueFromRow<DateTime?>(dataRow, "Leistungsdatum (Ende)");

            // The thirteen values after key, null and null follow ColumnNames one-to-one.
            var newRow = new ValueListRowAdapter(UniqPosNo, null, null, orderno, abs, abs2, leistungscode, leistungsbezeichnung, Qua, WKZ, abzenpreis, gespreis, gespreisBrutto,
                sperrverm, leistungsdatumVon, leistungsdatumBis);

            FillByMapping(dataRow, newRow);
            return newRow;
        }

        #endregion
    }
}
