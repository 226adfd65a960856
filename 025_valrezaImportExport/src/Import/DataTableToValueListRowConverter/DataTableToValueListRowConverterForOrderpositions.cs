/*
 * Converts order-position table rows into ValueListRowAdapter entries keyed by a unique order
 * position number. Execute passes the table and the private Convert callback to
 * ExecuteConvertionCore. Convert configures column names, ignore flags and mappings once per
 * instance and requires and normalizes the Bestellnummer. It then derives the key with several
 * fallbacks, logs keys that look malformed and builds the adapter before FillByMapping.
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
    public class DataTableToValueListRowConverterForOrderpositions : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        #region fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableToValueListRowConverterForOrderpositions));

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
        /// Private and only ever set to true, so setup uses the first row this instance converts.
        /// </summary>
        bool initialized = false;

        private ValueListRowAdapter Convert(ValueListRowAdapterList valueListRowAdapterList, DataRow dataRow)
        {
            if (!initialized)
            {
                // The thirteen names follow, in order, the constructor values after key, text and
                // null; the key appears again as the Eindeutige Bestellpositionsnummer value.
                valueListRowAdapterList.ColumnNames = new[]
                {
                    "Bestellnummer",
                    "Sperrvermerk",
                    "Menge",
                    "Gesamtpreis Netto",
                    "Einzelpreis Netto",
                    "Gesamtpreis Brutto",
                    "Artikelnummer1",
                    "Artikelnummer2",
                    "Artikelnummer3",
                    "Leistungsdatum (Start)",
                    "Leistungsdatum (Ende)",

                    "Eindeutige Bestellpositionsnummer",
                    "Bestellpositionsnummer"
                };
                valueListRowAdapterList.IgnoreText = false;
                valueListRowAdapterList.IgnoreValue = true;
                valueListRowAdapterList.IgnoreSynonyms = true;
                CheckAndAddMapping(dataRow, "Description", TableColumnNames.GetBeschriftungColumnNames());
                CheckAndAddMapping(dataRow, "Suchtexte", "Suchtexte");
                CheckAndAddMapping(dataRow, "ExportWert", "ExportWert");
                AddCompanyOEColumnMapping(dataRow, 3);
                CheckAndAddMapping(dataRow, "Absender", "Absender");
                CheckAndAddMapping(dataRow, "Absender2", "Absender2");
                AddAccountFields(dataRow);
                AddAccountingAttributeFieldsColumnMapping(dataRow);
                AddWorkflowUserColumnMapping(dataRow);
                AddUserDefinedFieldsColumnMapping(dataRow);
                CheckAndAddMapping(dataRow, "WKZ", "WKZ");
                CheckAndAddMapping<decimal?>(dataRow, "Menge", "Menge");
                initialized = true;
            }
            // There isn't any explicit key. So we use the orderno

            var orderno = GenericDataRowReader.GetValueFromRow<string>(dataRow, true, "Bestellnummer");
            // The order number is mandatory and is normalized before it becomes part of any key.
            if (string.IsNullOrWhiteSpace(orderno))
                throw new DataException("Bestellnummer ist nicht definiert!");
            orderno = SimpleTextNormalizer.Normalize(orderno);


            var PosNo = GenericDataRowReader.GetValueFromRow<string>(dataRow, false, "Positionsnummer", "Bestellpositionsnummer");
            var UniqPosNo = GenericDataRowReader.GetValueFromRow<string>(dataRow, false, "Eindeutige Bestellpositionsnummer");
            // First fallback joins order and position, e.g. "4711" and "10" give "4711|10".
            if (string.IsNullOrWhiteSpace(UniqPosNo) && !string.IsNullOrWhiteSpace(PosNo))
                UniqPosNo = orderno + "|" + PosNo;
            var OU = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3));

            var Itemno1 = GetValueFromRow<string>(dataRow, false, TableColumnNames.GetArtikelnummerColumnNames(1));

            var Itemno2 = GetValueFromRow<string>(dataRow, false, TableColumnNames.GetArtikelnummerColumnNames(2));
            var Itemno3 = GetValueFromRow<string>(dataRow, false, TableColumnNames.GetArtikelnummerColumnNames(3));

            // Last fallback is OU|order plus the first item number, else the current entry count
            // of Data. For example, no OU, order "4711" and Itemno1 "A-1" give "|4711|A-1"; no
            // item number and 7 entries give "|4711|7".
            if (string.IsNullOrWhiteSpace(UniqPosNo))
            {
                // mastertitle hier OU + Ponr oder Order + Ponr oder Itemno
                UniqPosNo = OU + "|" + orderno;
                if (!string.IsNullOrWhiteSpace(PosNo))
                    UniqPosNo += "|" + PosNo;
                else if (!string.IsNullOrWhiteSpace(Itemno1))
                    UniqPosNo += "|" + Itemno1;
                else  // kann vorkommen wenn PFM und auch Artnr2 -3 nicht da sind
                    UniqPosNo += "|" + valueListRowAdapterList.Data.Count.ToString();
                if (string.IsNullOrWhiteSpace(UniqPosNo))
                    throw new DataException("Bestellpositionsnummer ist nicht definiert!");
            }



            // When no position number was read, PosNo takes the key and the flag records this, so
            // the plausibility check below does not report that equality.
            var orderNoNotBlank = false;
            if (string.IsNullOrWhiteSpace(PosNo) && !string.IsNullOrWhiteSpace(UniqPosNo))
            {
                PosNo = UniqPosNo;
                orderNoNotBlank = true;
            }

            // && binds tighter than ||, so this logs when the key equals the order number, or
            // equals a position number taken from the row, e.g. unique "10" with position "10". It
            // only logs; the row is still built.
            if (!string.IsNullOrWhiteSpace(UniqPosNo) && (UniqPosNo == orderno || UniqPosNo == PosNo && !orderNoNotBlank))
                _log.ErrorFormat("Eindeutige Bestellpositionsnummer ist wahrscheinlich falsch aufgebaut: " + UniqPosNo + " (Bestell:" + orderno + " Pos:" + PosNo + ")");


            var Qsum = GetValueFromRow<decimal?>(dataRow, "Menge");
            var Esum = GetValueFromRow<decimal?>(dataRow, "Einzelpreis Netto");
            var gesSum = GetValueFromRow<decimal?>(dataRow, "Gesamtpreis Netto");
            var gesSumBrutto = GetValueFromRow<decimal?>(dataRow, "Gesamtpreis Brutto");
            var Text = GetValueFromRow<string>(dataRow, false, TableColumnNames.GetBeschriftungColumnNames());
            var leistungsdatumVon = GetValueFromRow<DateTime?>(dataRow, "Leistungsdatum (Start)");
            var leistungsdatumBis = GetValueFromRow<DateTime?>(dataRow, "Leistungsdatum (Ende)");
            var sperrverm = GenericDataRowReader.GetValueFromRow<string>(dataRow, "Sperrvermerk");

            // UniqPosNo is both the key and the Eindeutige Bestellpositionsnummer value; PosNo,
            // possibly copied from it, fills Bestellpositionsnummer.
            var newRow = new ValueListRowAdapter(UniqPosNo, Text, null, orderno, sperrverm, Qsum, gesSum, Esum, gesSumBrutto, Itemno1, Itemno2, Itemno3, leistungsdatumVon, leistungsdatumBis, UniqPosNo, PosNo);
            FillByMapping(dataRow, newRow);
            return newRow;
        }

        #endregion
    }
}
