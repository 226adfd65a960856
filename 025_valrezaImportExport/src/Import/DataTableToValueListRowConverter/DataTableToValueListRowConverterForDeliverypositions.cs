/*
 * Turns each row of a delivery-position table into a ValueListRowAdapter whose key identifies one
 * delivery position. Execute hands the table, the report and the private Convert callback to
 * ExecuteConvertionCore in the base class. On its first call, Convert sets up the shared list's
 * column names, ignore flags and column mappings. On every call it reads numbers, prices and item
 * numbers, works out a key and builds the adapter, then calls FillByMapping. The key is the unique
 * delivery position number, else the unique order position number, else a composite MultipleKey.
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
    public class DataTableToValueListRowConverterForDeliverypositions : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        #region fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableToValueListRowConverterForDeliverypositions));

        #endregion

        #region methods

        /// <summary>
        /// The client and the three ignore parameters are not passed on; the ignore flags are set
        /// inside Convert instead.
        /// </summary>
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
        /// Private and only ever set to true, so one instance takes ColumnNames, flags and mappings
        /// from the first row it converts, even if it is later given another list.
        /// </summary>
        bool initialized = false;

        private ValueListRowAdapter Convert(ValueListRowAdapterList valueListRowAdapterList, DataRow dataRow)
        {
            if (!initialized)
            {
                // The fourteen names line up one-to-one, in order, with the constructor values
                // after key, text and null further down, so reordering one means reordering the
                // other.
                valueListRowAdapterList.ColumnNames = new[]
                {
                    "Eindeutige Bestellpositionsnummer",
                    "Eindeutige Lieferpositionsnummer",
                    "Bestellpositionsnummer",
                    "Absender",
                    "Gesamtpreis Netto",
                    "Gesamtpreis Brutto",
                    "Artikelnummer1",
                    "Artikelnummer2",
                    "Artikelnummer3",
                    "Menge",
                    "Einzelpreis Netto",
                    "Bestellnummer",
                    "Lieferscheinnummer",
                    "Sperrvermerk"
                };
                valueListRowAdapterList.IgnoreText = false;
                valueListRowAdapterList.IgnoreValue = true;
                valueListRowAdapterList.IgnoreSynonyms = true;
                // Mappings are registered against this first row only; Description uses the same
                // GetBeschriftungColumnNames candidates that Text is read from below.
                CheckAndAddMapping(dataRow, "Description", TableColumnNames.GetBeschriftungColumnNames());
                CheckAndAddMapping(dataRow, "Suchtexte", "Suchtexte");
                CheckAndAddMapping(dataRow, "ExportWert", "ExportWert");
                CheckAndAddMapping(dataRow, "Bestellnummer", "Bestellnummer");
                CheckAndAddMapping(dataRow, "Lieferscheinnummer", "Lieferscheinnummer");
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

            #region Die eindeutigen Nummern

            // A blank delivery number is replaced by the order one, so the composite key below is
            // built only when both are blank.
            var UniqueDeliveryPosNo = GenericDataRowReader.GetValueFromRow<string>(dataRow, false, "Eindeutige Lieferpositionsnummer");
            var UniqueOderderPosNo = GenericDataRowReader.GetValueFromRow<string>(dataRow, false, "Eindeutige Bestellpositionsnummer");
            if (string.IsNullOrWhiteSpace(UniqueDeliveryPosNo))
                UniqueDeliveryPosNo = UniqueOderderPosNo; // Ohne eindeutige Lieferpositionsnummer zählt die Bestellpositionsnummer als Ersatz


            #endregion

            #region Die Daten, die unzureichend sind

            // PosNo only feeds the composite key, while PosNoOrig is the value that goes into the
            // adapter.
            var PosNo = GetValueFromRow<string>(dataRow, false, "Lieferpositionsnummer", "Positionsnummer");
            var PosNoOrig = GenericDataRowReader.GetValueFromRow<string>(dataRow, false, "Bestellpositionsnummer");
            var BeleghNo = GetValueFromRow<string>(dataRow, true, "Lieferscheinnummer");
            if (string.IsNullOrWhiteSpace(PosNo))
                PosNo = PosNoOrig; // Ohne Lieferpositionsnummer zählt die Bestellpositionsnummer als Ersatz
            var orderno = GetValueFromRow<string>(dataRow, false, "Bestellnummer");

            var Abs1 = GetValueFromRow<string>(dataRow, true, "Absender");
            #endregion

            #region die Felder

            string Text = GetValueFromRow<string>(dataRow, false, TableColumnNames.GetBeschriftungColumnNames());
            var Itemno1 = GetValueFromRow<string>(dataRow, false, TableColumnNames.GetArtikelnummerColumnNames(1));
            var Itemno2 = GetValueFromRow<string>(dataRow, false, TableColumnNames.GetArtikelnummerColumnNames(2));
            var itemno3 = GetValueFromRow<string>(dataRow, false, TableColumnNames.GetArtikelnummerColumnNames(3));
            // This value fills the last column, Sperrvermerk.
            var bestellerinfo = GetValueFromRow<string>(dataRow, "Sperrvermerk", "Reklamation vorhanden");

            #endregion

            // various keys allow the usage of multiple instances with the same key
            // but the beleghNo could contain special characters like slash - this destroys the virtual path (VIR_PFAD)
            BeleghNo = SimpleTextNormalizer.Normalize(BeleghNo);
            orderno = SimpleTextNormalizer.Normalize(orderno);

            // The position id part uses the first non-blank of position number, unique order
            // position number and the three item numbers, else the entry count of Data.
            if (string.IsNullOrWhiteSpace(UniqueDeliveryPosNo))
            {
                // bei Belegen mit mehreren OE muss man die Positionsnummer zwingend mitgeben, da es eindeutige Nummern
                // nur je Auftrag gibt
                var key = new MultipleKey();
                key.SetKeyValue("LS", BeleghNo);
                key.SetKeyValue("BE", orderno);
                key.SetKeyValue("ABS", Abs1);
                // jede Beleg OE besitzt eine eigene Nummerierung für die Positionen
                string prodId = "";
                // Example: no position numbers and Itemno1 "A-77" give PosId "|A-77"; with nothing
                // at all and 5 entries in Data it is "|5".
                if (!string.IsNullOrWhiteSpace(PosNo))
                    prodId += "|" + PosNo;
                else if (!string.IsNullOrWhiteSpace(UniqueOderderPosNo))
                    prodId += "|" + UniqueOderderPosNo;
                else if (!string.IsNullOrWhiteSpace(Itemno1))
                    prodId += "|" + Itemno1;
                else if (!string.IsNullOrWhiteSpace(Itemno2))
                    prodId += "|" + Itemno2;
                else if (!string.IsNullOrWhiteSpace(itemno3))
                    prodId += "|" + itemno3;
                else //letzte Notbremse
                    prodId += "|" + valueListRowAdapterList.Data.Count.ToString();

                key.SetKeyValue("PosId", prodId);

                // The four pairs are written into one string; an empty result throws a
                // DataException.
                UniqueDeliveryPosNo = key.WriteToString();

                if (string.IsNullOrWhiteSpace(UniqueDeliveryPosNo))
                    throw new DataException("\"Eindeutige Lieferpositionsnummer\" ist nicht definiert!");
            }

            var Qsum = GetValueFromRow<decimal?>(dataRow, "Menge");
            var Esum = GetValueFromRow<decimal?>(dataRow, "Einzelpreis Netto");
            var GesamtSumNetto = GetValueFromRow<decimal?>(dataRow, "Gesamtpreis Netto");
            var GesamtSumBrutto = GetValueFromRow<decimal?>(dataRow, "Gesamtpreis Brutto");
            // The key is passed twice: as the first argument and as the value for Eindeutige
            // Lieferpositionsnummer.
            var newRow = new ValueListRowAdapter(UniqueDeliveryPosNo, Text, null, UniqueOderderPosNo, UniqueDeliveryPosNo, PosNoOrig, Abs1, GesamtSumNetto, GesamtSumBrutto,
           Itemno1, Itemno2, itemno3, Qsum, Esum, orderno, BeleghNo, bestellerinfo);
           
            FillByMapping(dataRow, newRow);
            return newRow;
        }

        #endregion
    }
}
