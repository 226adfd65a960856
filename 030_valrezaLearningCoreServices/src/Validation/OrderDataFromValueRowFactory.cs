/*
 * Turns recognised value rows into order header and order position objects by reading named
 * columns and filling typed properties. Both methods return null for a null row. Otherwise they
 * build the object around the row and fill it inside one try block whose failures are only logged,
 * so a partly filled object can come back. Beyond plain copying, they derive missing values: the
 * order number falls back to the row key, and the lock state falls back to the goods-receipt flag.
 * For positions, the unit price, quantity and net total are completed from each other. The only
 * shared state is the static logger.
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Validation.FactualCheck;
using System;

namespace valreza.Learning.Core.Services.Validation {
    public class OrderDataFromValueRowFactory : IOrderDataFromValueRowFactory {
        /// <summary>
        /// Maps an order header row. Several text fields are turned into empty strings here when
        /// absent, which the job factory does not do for these fields.
        /// </summary>
        public OrderData CreateOrderDataFromValueRow(IValueRow valueRow) {
            if (valueRow != null) {
                OrderData resultOrderData = new OrderData(valueRow);
                try {
                    resultOrderData.OrderNumber = valueRow.TryGetRowData<string>("Bestellnummer");
                    // A blank or whitespace-only order number is replaced by the row key, so the
                    // order keeps an identifier even without that column.
                    if (string.IsNullOrWhiteSpace(resultOrderData.OrderNumber)) {
                        resultOrderData.OrderNumber = valueRow.Key;
                    }

                    resultOrderData.MandantNo = valueRow.TryGetRowData<string>("CompanyOrganizationalUnit3",
                            "Mandant") ?? "";
                    resultOrderData.SenderNumber = valueRow.TryGetRowData<string>("Absender") ?? "";
                    resultOrderData.SenderNumber2 = valueRow.TryGetRowData<string>("Absender2") ?? "";
                    resultOrderData.TotalAmountNet = valueRow.TryGetRowData<decimal?>("Gesamt Netto");
                    resultOrderData.TotalAmountGross = valueRow.TryGetRowData<decimal?>("Gesamt Brutto");
                    resultOrderData.AmountOfGoodsNet = valueRow.TryGetRowData<decimal?>("Nettowarenwert");
                    resultOrderData.DeliveryNet = valueRow.TryGetRowData<decimal?>("Versandkosten");
                    resultOrderData.PackagingNet = valueRow.TryGetRowData<decimal?>("Verpackungskosten");
                    resultOrderData.PackagingAndDeliveryNet = valueRow.TryGetRowData<decimal?>("Bezugskosten");
                    // IsLocked is nullable; null means the lock note gave no value, and the next
                    // block uses that to choose a fallback.
                    resultOrderData.IsLocked = BoolNullParser.Parse(valueRow.TryGetRowData("Sperrvermerk"));

                    // Without a lock note, the lock is the inverse of the goods-receipt flag:
                    // receipt booked true gives IsLocked false, false gives true, and if both are
                    // absent IsLocked stays null.
                    if (resultOrderData.IsLocked == null) {
                        var bereitZumBuchen = BoolNullParser.Parse(valueRow.TryGetRowData("Wareneingang gebucht"));
                        if (bereitZumBuchen != null) {
                            resultOrderData.IsLocked = !bereitZumBuchen.Value;
                        }
                    }

                    resultOrderData.WorkflowStep1User = valueRow.TryGetRowData<string>(
                        "Workflowschritt 1 Benutzer", "Workflowschritt 1 Benutzer", "Ansprechpartner1", "Ansprechpartner");
                    resultOrderData.WorkflowStep2User = valueRow.TryGetRowData<string>(
                        "Workflowschritt 2 Benutzer", "Workflowschritt 2 Benutzer", "Ansprechpartner2");
                    resultOrderData.WorkflowStep3User = valueRow.TryGetRowData<string>(
                        "Workflowschritt 3 Benutzer", "Workflowschritt 3 Benutzer", "Ansprechpartner3");
                    resultOrderData.LeistungVon = valueRow.TryGetRowData<DateTime?>("Leistungsdatum (Start)");
                    resultOrderData.LeistungBis = valueRow.TryGetRowData<DateTime?>("Leistungsdatum (Ende)");
                    var wkz = valueRow.TryGetRowData<string>("WKZ");
                    resultOrderData.CurrencyCode = wkz;
                }
                catch (Exception ex) {
                    _log.Error(ex);
                }

                return resultOrderData;
            }

            return null;
        }

        /// <summary>
        /// Maps an order position row. The order of the steps matters, because quantity, unit price
        /// and net total are filled in from one another after being read.
        /// </summary>
        public OrderPositionData CreateOrderPositionDataFromValueRow(IValueRow valueRow) {
            if (valueRow != null) {
                OrderPositionData resultOrderData = new OrderPositionData(valueRow);
                try {
                    resultOrderData.OrderPositionId = valueRow.TryGetRowData<string>(
                        "Eindeutige Bestellpositionsnummer");
                    resultOrderData.OrderPositionNumber = valueRow.TryGetRowData<string>("Bestellpositionsnummer");
                    resultOrderData.OrderNumber = valueRow.TryGetRowData<string>("Bestellnummer");
                    resultOrderData.ArticleNumber1 = valueRow.TryGetRowData<string>("Artikelnummer1");
                    resultOrderData.ArticleNumber2 = valueRow.TryGetRowData<string>("Artikelnummer2");
                    resultOrderData.ArticleNumber3 = valueRow.TryGetRowData<string>("Artikelnummer3");
                    resultOrderData.Description = valueRow.TryGetRowData<string>("Beschriftung", "Bezeichnung");
                    resultOrderData.UnitPrice = valueRow.TryGetRowData<decimal?>("Einzelpreis Netto");
                    // A missing quantity becomes 0, and the branches below treat 0 as an unknown
                    // quantity.
                    resultOrderData.Quantity = valueRow.TryGetRowData<decimal?>("Menge") ?? 0;
                    resultOrderData.TotalPriceNet = valueRow.TryGetRowData<decimal?>("Gesamtpreis Netto");

                    // The net total is computed only when it is absent and the quantity is known;
                    // for example, unit price 2.50 and quantity 4 give 10.00.
                    if (resultOrderData.TotalPriceNet == null && resultOrderData.Quantity != 0) {
                        resultOrderData.TotalPriceNet = resultOrderData.UnitPrice * resultOrderData.Quantity ?? 1;
                    }

                    // A zero or missing unit price is derived from the total, which may have just
                    // been computed above; for example, total 10.00 over quantity 4 gives 2.50.
                    // The quantity check keeps the divisor from being zero.
                    if ((resultOrderData.UnitPrice == 0 || resultOrderData.UnitPrice == null) &&
                          resultOrderData.Quantity != 0) {
                        resultOrderData.UnitPrice = resultOrderData.TotalPriceNet / resultOrderData.Quantity ?? 1;
                    }

                    // With quantity 0 the two branches above are skipped and the quantity is
                    // derived instead; for example, total 10.00 over unit price 2.50 gives 4. The
                    // unit price check keeps the divisor nonzero, and a missing total leaves the
                    // quantity null.
                    if (resultOrderData.UnitPrice != null && resultOrderData.UnitPrice != 0 && resultOrderData.Quantity == 0) {
                        resultOrderData.Quantity = resultOrderData.TotalPriceNet / resultOrderData.UnitPrice;
                    }

                    resultOrderData.TotalPriceGross = valueRow.TryGetRowData<decimal?>("Gesamtpreis Brutto");
                    resultOrderData.WKZ = valueRow.TryGetRowData<string>("WKZ");
                    // Position lock state uses the same fallback as the header: the lock note
                    // first, then the goods-receipt flag.
                    resultOrderData.IsLocked = BoolNullParser.Parse(valueRow.TryGetRowData("Sperrvermerk"));

                    if (resultOrderData.IsLocked == null) {
                        var bereitZumBuchen = BoolNullParser.Parse(valueRow.TryGetRowData("Wareneingang gebucht"));
                        if (bereitZumBuchen != null) {
                            resultOrderData.IsLocked = !bereitZumBuchen.Value;
                        }
                    }

                    // The client number goes into ExternalClientNo here, read from the same column
                    // pair the header uses for MandantNo.
                    resultOrderData.ExternalClientNo = valueRow.TryGetRowData<string>("CompanyOrganizationalUnit3",
                        "Mandant");
                    resultOrderData.SenderNumber = valueRow.TryGetRowData<string>("Absender") ?? "";
                    resultOrderData.SenderNumber2 = valueRow.TryGetRowData<string>("Absender2") ?? "";
                    resultOrderData.TaxRateKey = valueRow.TryGetRowData<string>("Steuerschlüssel");
                    resultOrderData.PostingAccount = valueRow.TryGetRowData<string>("Sachkonto");
                    resultOrderData.CostCentre = valueRow.TryGetRowData<string>("Kostenstelle");
                    resultOrderData.CostObject = valueRow.TryGetRowData<string>("Kostentraeger");
                    resultOrderData.Project = valueRow.TryGetRowData<string>("Projekt");
                    resultOrderData.PostingText = valueRow.TryGetRowData<string>("Buchungstext") ?? "";
                    resultOrderData.AccountingAttribute1 = valueRow.TryGetRowData<string>("AccountingAttribute1") ?? "";
                    resultOrderData.AccountingAttribute2 = valueRow.TryGetRowData<string>("AccountingAttribute2") ?? "";
                    resultOrderData.AccountingAttribute3 = valueRow.TryGetRowData<string>("AccountingAttribute3") ?? "";
                    resultOrderData.LeistungVon = valueRow.TryGetRowData<DateTime?>("Leistungsdatum (Start)");
                    resultOrderData.LeistungBis = valueRow.TryGetRowData<DateTime?>("Leistungsdatum (Ende)");
                    // The user-defined slots 1 to 5 take their column names from
                    // InternalNameValueListColumnMapper and default to empty strings.
                    resultOrderData.UserDefined1 = valueRow.TryGetRowData<string>(
                                                       InternalNameValueListColumnMapper.GetBenutzerdefiniert(1)) ?? "";
                    resultOrderData.UserDefined2 = valueRow.TryGetRowData<string>(
                                                       InternalNameValueListColumnMapper.GetBenutzerdefiniert(2)) ?? "";
                    resultOrderData.UserDefined3 = valueRow.TryGetRowData<string>(
                                                       InternalNameValueListColumnMapper.GetBenutzerdefiniert(3)) ?? "";
                    resultOrderData.UserDefined4 = valueRow.TryGetRowData<string>(
                                                       InternalNameValueListColumnMapper.GetBenutzerdefiniert(4)) ?? "";
                    resultOrderData.UserDefined5 = valueRow.TryGetRowData<string>(
                                                       InternalNameValueListColumnMapper.GetBenutzerdefiniert(5)) ?? "";
                }
                catch (Exception ex) {
                    // The exception is only logged. Properties after the failing step keep their
                    // constructor values, and the derived amounts above may be incomplete.
                    _log.Error(ex);
                }

                return resultOrderData;
            }

            return null;
        }
        /// <summary>
        /// Shared by both methods and created once for the type.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(OrderDataFromValueRowFactory));
    }
}
