/*
 * Builds either a delivery-note header record or a delivery-position record from one recognized
 * value row by reading named columns. Both public methods return null for a null row. Otherwise
 * each creates the target object from the row and fills its properties one column at a time inside
 * a try block. A failure on any read is logged through the shared static logger, and the partly
 * filled object is still returned. The position builder also derives a missing net total, unit
 * price or quantity from the other two.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;	
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Learning.Core.Services.Validation
{
    public class DeliveryDataFromValueRowFactory:IDeliveryDataFromValueRowFactory
    {
        /// <summary>
        /// This logger is shared by both methods and is where read errors end up, so exceptions
        /// from column reads never reach the caller.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeliveryDataFromValueRowFactory));

        public DeliveryNoteData CreateDeliveryDataFromValueRow(IValueRow valueRow)
        {
            if (valueRow != null)
            {
                var factualAccountingData = new DeliveryNoteData(valueRow);
                // Key is copied before the try block, so it is set even when a later column read
                // throws.
                factualAccountingData.Key = valueRow.Key;
                try
                {
                    // Unlike most string fields here, OrderNo keeps a null result instead of
                    // falling back to an empty string.
                    factualAccountingData.OrderNo = valueRow.TryGetRowData<string>("Bestellnummer");
                    // A null result becomes an empty string, so this field and every other one
                    // using ?? "" is non-null once its line has run.
                    factualAccountingData.DeliveryNoteNumber = valueRow.TryGetRowData<string>("Lieferscheinnummer" ) ?? "";
                    factualAccountingData.MandantNo = valueRow.TryGetRowData<string>("CompanyOrganizationalUnit3", "Mandant") ?? "";
                    factualAccountingData.SenderNumber = valueRow.TryGetRowData<string>("Absender" ) ?? "";
                    factualAccountingData.SenderNumber2 = valueRow.TryGetRowData<string>("Absender2" ) ?? "";
                    // Header amounts stay nullable and are never derived, so a missing column
                    // leaves null rather than zero.
                    factualAccountingData.TotalAmountNet = valueRow.TryGetRowData<decimal?>("Gesamt Netto" );
                    factualAccountingData.TotalAmountGross = valueRow.TryGetRowData<decimal?>("Gesamt Brutto" );
                    factualAccountingData.AmountOfGoodsNet = valueRow.TryGetRowData<decimal?>("Nettowarenwert" );
                    factualAccountingData.DeliveryNet = valueRow.TryGetRowData<decimal?>("Versandkosten" );
                    factualAccountingData.PackagingNet = valueRow.TryGetRowData<decimal?>("Verpackungskosten" );
                    factualAccountingData.PackagingAndDeliveryNet = valueRow.TryGetRowData<decimal?>("Bezugskosten" );
                    var waehrung = valueRow.TryGetRowData<string>("WKZ") ?? "";
                    factualAccountingData.CurrencyCode = waehrung;
                    // Two column names are passed together, and the combined result is handed to
                    // BoolNullParser to produce the lock flag.
                    factualAccountingData.IsLocked = BoolNullParser.Parse(valueRow.TryGetRowData("Sperrvermerk", "Reklamation vorhanden"));
                }
                catch (Exception e)
                {   
                    // Properties assigned before the exception keep their values, and those after
                    // it keep their defaults.
                    _log.Error(e);
                }
                return factualAccountingData;
            }
            // Null comes back only for a null row; any non-null row yields an object, even when
            // reading fails.
            return null;
        }

        public DeliveryPositionData CreateDeliveryPositionDataFromValueRow(IValueRow valueRow)
        {
            if (valueRow != null)
            {
                var groupDataGoods = new DeliveryPositionData(valueRow);

                try
                {
                    // Two column names are passed together. If this yields nothing usable, the
                    // check below falls back to the row Key.
                    groupDataGoods.PositionId = valueRow.TryGetRowData<string>("Eindeutige Lieferpositionsnummer", "Eindeutige Positionsnummer" );
                    // A whitespace-only value also counts as missing here, so a value of " " is
                    // replaced by the row Key too.
                    if (string.IsNullOrWhiteSpace(groupDataGoods.PositionId))
                    {
                        // so lieder nicht der fall, die technische Schlüssel sollten wir vermeiden
                        // wird nur eingesetzt, falls es wo noch vorhanden ist
                        groupDataGoods.PositionId = valueRow.Key;
                    }
                    // These three position numbers have no ?? fallback and stay null when the row
                    // has no value for them.
                    groupDataGoods.OrderPositionId = valueRow.TryGetRowData<string>("Eindeutige Bestellpositionsnummer" );
                    groupDataGoods.OrderPositionNumber = valueRow.TryGetRowData<string>("Bestellpositionsnummer" );
                    groupDataGoods.PositionNumber = valueRow.TryGetRowData<string>("Positionsnummer" );
                    groupDataGoods.DeliveryNoteNumber = valueRow.TryGetRowData<string>("Lieferscheinnummer" ) ?? "";
                    groupDataGoods.SenderNumber = valueRow.TryGetRowData<string>("Absender" ) ?? "";
                    groupDataGoods.SenderNumber2 = valueRow.TryGetRowData<string>("Absender2" ) ?? "";
                    groupDataGoods.OrderNumber = valueRow.TryGetRowData<string>("Bestellnummer" ) ?? "";
                    groupDataGoods.ArticleNumber1 = valueRow.TryGetRowData<string>("Artikelnummer1") ?? "";
                    groupDataGoods.ArticleNumber2 = valueRow.TryGetRowData<string>("Artikelnummer2") ?? "";
                    groupDataGoods.ArticleNumber3 = valueRow.TryGetRowData<string>("Artikelnummer3") ?? "";
                    groupDataGoods.Description = valueRow.TryGetRowData<string>("Beschriftung", "Bezeichnung") ?? "";
                    groupDataGoods.UnitPrice = valueRow.TryGetRowData<decimal?>("Einzelpreis Netto");
                    groupDataGoods.Quantity = valueRow.TryGetRowData<decimal?>("Menge");
                    groupDataGoods.TotalPriceNet = valueRow.TryGetRowData<decimal?>("Gesamtpreis Netto");
                    // This runs only when "Gesamtpreis Netto" gave no value. Multiplication binds
                    // before ??, so the product is computed first, e.g. 2.5 * 4 = 10. If either
                    // unit price or quantity is null, the product is null and the total becomes 1.
                    if (!groupDataGoods.TotalPriceNet.HasValue) groupDataGoods.TotalPriceNet = groupDataGoods.UnitPrice * groupDataGoods.Quantity ?? 1;
                    // A missing or zero unit price is derived as total divided by quantity, e.g.
                    // 10 / 4 = 2.5. A missing quantity gives null and so 1. A quantity of exactly
                    // zero is treated like a missing one and also gives 1.
                    if (groupDataGoods.UnitPrice == null || groupDataGoods.UnitPrice == decimal.Zero) groupDataGoods.UnitPrice = groupDataGoods.Quantity == 0 ? 1 : groupDataGoods.TotalPriceNet / groupDataGoods.Quantity ?? 1;
                    // With a zero quantity the unit price is non-zero here, either as read or as
                    // set by the step above. The quantity
                    // is then recovered as total / unit price, e.g. 10 / 2.5 = 4. The unit price
                    // check guards this division against zero.
                    if ((groupDataGoods.Quantity == 0) && (groupDataGoods.UnitPrice != 0)) groupDataGoods.Quantity = groupDataGoods.TotalPriceNet / groupDataGoods.UnitPrice;
                    // The gross total is read after the net derivation and is never derived
                    // itself, so it stays null when missing.
                    groupDataGoods.TotalPriceGross = valueRow.TryGetRowData<decimal?>("Gesamtpreis Brutto");
                    // Unlike the header's CurrencyCode, the position's WKZ has no empty-string
                    // fallback and can be null.
                    groupDataGoods.WKZ = valueRow.TryGetRowData<string>("WKZ");
                    groupDataGoods.IsLocked = BoolNullParser.Parse(valueRow.TryGetRowData("Sperrvermerk", "Reklamation vorhanden"));
                    // This reads the same column names as the header's MandantNo, but stores the
                    // result as ExternalClientNo.
                    groupDataGoods.ExternalClientNo = valueRow.TryGetRowData<string>("CompanyOrganizationalUnit3", "Mandant") ?? "";
                    groupDataGoods.TaxRateKey = valueRow.TryGetRowData<string>("Steuerschlüssel");
                    groupDataGoods.PostingAccount = valueRow.TryGetRowData<string>("Sachkonto");
                    groupDataGoods.CostCentre = valueRow.TryGetRowData<string>("Kostenstelle" );
                    groupDataGoods.CostObject = valueRow.TryGetRowData<string>("Kostentraeger" );
                    groupDataGoods.Project = valueRow.TryGetRowData<string>("Projekt");
                    groupDataGoods.PostingText = valueRow.TryGetRowData<string>("Buchungstext") ?? "";
                    groupDataGoods.AccountingAttribute1 = valueRow.TryGetRowData<string>("AccountingAttribute1") ?? "";
                    groupDataGoods.AccountingAttribute2 = valueRow.TryGetRowData<string>("AccountingAttribute2") ?? "";
                    groupDataGoods.AccountingAttribute3 = valueRow.TryGetRowData<string>("AccountingAttribute3") ?? "";
                    // Column names for the user-defined fields come from the mapper by index 1 to
                    // 5 rather than from fixed strings.
                    groupDataGoods.UserDefined1 = valueRow.TryGetRowData<string>(InternalNameValueListColumnMapper.GetBenutzerdefiniert(1)) ?? "";
                    groupDataGoods.UserDefined2 = valueRow.TryGetRowData<string>(InternalNameValueListColumnMapper.GetBenutzerdefiniert(2)) ?? "";
                    groupDataGoods.UserDefined3 = valueRow.TryGetRowData<string>(InternalNameValueListColumnMapper.GetBenutzerdefiniert(3)) ?? "";
                    groupDataGoods.UserDefined4 = valueRow.TryGetRowData<string>(InternalNameValueListColumnMapper.GetBenutzerdefiniert(4)) ?? "";
                    groupDataGoods.UserDefined5 = valueRow.TryGetRowData<string>(InternalNameValueListColumnMapper.GetBenutzerdefiniert(5)) ?? "";
                }
                catch (Exception e)
                {
                    // An exception after the price derivation leaves all later fields, such as the
                    // accounting attributes, at their defaults.
                    _log.Error(e);
                }
                // The object is returned whether or not the catch block ran, so callers cannot
                // tell a complete result from a partial one.
                return groupDataGoods;
            }
            return null;
        }
    }
}
