/*
 * Runs a fixed sequence of keyword-driven free-form searches over an invoice recognition
 * container, one per target field such as tax, totals, dates and reference numbers. Each Recognize
 * run builds a fresh FreeFormValueByKeywordFinder and passes it the container, an internal field
 * name, an array of label strings and a validator for each field in turn. The profile can switch
 * fields off by name. Tax-related labels are generated from the client's configured tax rates, and
 * one extra field is driven entirely by profile settings. Any exception stops the remaining
 * searches and is only logged.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.FieldValidator;
using valreza.ValbeNor.Recognition.FieldValidator;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Recognition.Recognition.FreeFormService
{
    /// <summary>
    /// Subclass of FreeFormRecognitionService; apart from the static logger, the only state it
    /// keeps between runs is the UseCleanOcrWhenNoResult flag.
    /// </summary>
    public class AdditionalFreeFormRecognitionService : FreeFormRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AdditionalFreeFormRecognitionService));

        /// <summary>
        /// Defaults to false. It is read once at the start of each Recognize run and copied into
        /// that run's finder, so changing it later does not affect a finder that was already
        /// created.
        /// </summary>
        private bool _useCleanOcrWhenNoResult = false;

        public bool UseCleanOcrWhenNoResult
        {
            get { return _useCleanOcrWhenNoResult; }
            set { _useCleanOcrWhenNoResult = value; }
        }

        /// <summary>
        /// Returns nothing; all of its effects come through the finder calls on the container,
        /// which run strictly in source order.
        /// </summary>
        public override void Recognize(RecognitionContainer container)
        {
            try
            {
                // If the container, its reader or its recognition document is null, the whole step
                // does nothing and writes no log line. Profile is not part of this check, so a
                // null Profile throws at the next line and ends up in the catch below.
                if (container != null && container.MultiPageResultReader != null && container.RecognitionDocument != null)
                {
                    _log.InfoFormat("Start AdditionalFreeFormRecognitionService");
                    var timeStopWatch = new Stopwatch();
                    timeStopWatch.Start();

                    // Internal field names listed in this profile setting are skipped. Each block
                    // below tests a fixed name with Contains, so an entry must equal that name
                    // exactly: an entry "Gross" suppresses only the Gross search.
                    var disableValues = container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Disable_FF_Recognition_For_InternalFieldNameList);

                    // One finder per run, configured before its first Recognize call so every
                    // search in this run uses the same UseCleanOcrWhenNoResult value.
                    var freeFormValueByKeywordFinder = new FreeFormValueByKeywordFinder();
                    freeFormValueByKeywordFinder.UseCleanOcrWhenNoResult = UseCleanOcrWhenNoResult;

                    #region EF-Invoice                    

                    // Every amount field in this region uses ValidationAmount; only the label
                    // array differs between them.
                    if (!disableValues.Contains("UsedPartsTax"))
                    {
                        freeFormValueByKeywordFinder.Recognize(container,
                          "UsedPartsTax",
                          new string[] { "Altteilesteuer", "MWSt. Altteile", "MWSt/Alt", "MWSt/Altt" },
                          new ValidationAmount());
                    }

                    // The label "Warenwert" is also in the NetTotal list further down, so it is
                    // searched for both fields.
                    if (!disableValues.Contains("InvoiceValueOfGoods"))
                    {

                        freeFormValueByKeywordFinder.Recognize(container,
                          "InvoiceValueOfGoods",
                          new string[] { "Nettowaren wert", "Warenwert" },
                          new ValidationAmount());
                    }

                    if (!disableValues.Contains("Packaging"))
                    {
                        freeFormValueByKeywordFinder.Recognize(container,
                        "Packaging",
                        new string[] { "Verpackung", "Packaging", "Verpackungskosten" },
                        new ValidationAmount());
                    }

                    if (!disableValues.Contains("Shipping"))
                    {
                        freeFormValueByKeywordFinder.Recognize(container,
                        "Shipping",
                        new string[] { "Versand", "Porto", "Shipping", "Frachtkosten" },
                        new ValidationAmount());
                    }

                    if (!disableValues.Contains("PackagingAndShipping"))
                    {
                        freeFormValueByKeywordFinder.Recognize(container,
                        "PackagingAndShipping",
                        new string[] { "Verpackung/Versand", "Bezugskosten" },
                        new ValidationAmount());
                    }

                    #endregion

                    #region ValbeNor

                    // The list includes city-name prefixes alongside plain labels; all of them are
                    // checked with ValidationDate.
                    if (!disableValues.Contains("InvoiceDate"))
                    {
                        freeFormValueByKeywordFinder.Recognize(container,
                         "InvoiceDate",
                         new string[] { "Gutschriftsdatum", "Rechnungsdatum", "Rechnungs-/Zahlungsdatum", "Datum der Rechnung", "Rechn.-Datum", "Wien, am", "Leipzig,", "Datum", "Tag der Ausstellung" },
                         new ValidationDate());
                    }

                    if (!disableValues.Contains("InvoiceNumber"))
                    {
                        // Base labels for the invoice number; the array may be replaced below by a
                        // copy with one more entry.
                        var keywords = new string[] { "Gutschrifts-Nr", "Rechnungsnummer", "Invoice No", "Belegnummer", "Beleg-Nr", "Rechnung Nr.", "Rech.-Nr.:", "Rechn.-Nr.", "Re.- Nr.",
                          "FAKTURA NR", "Rech./Gut.Nummer", "Rechnung", "Rechnungs-",
                          "Schlußrechnung", "Schlussrechnung", "Abschlagsforderung", "Abschlagsrechnung" };
                        // When a Doctype final result exists and its Keyword is not blank, that
                        // keyword is appended after the fixed labels as one more invoice-number
                        // label. With no Doctype result, or a blank keyword, the fixed list is
                        // used unchanged.
                        var doctype = container.RecognitionDocument.GetFinalResultByInternalNameOrFieldName("Doctype");
                        if (doctype != null)
                        {
                            if(!string.IsNullOrWhiteSpace(doctype.Keyword))
                            {
                                // Arrays have a fixed size, so the labels are copied into a list,
                                // extended, and turned back into a new array.
                                var keywordListTemp = new List<string>(keywords);
                                keywordListTemp.Add(doctype.Keyword);
                                keywords = keywordListTemp.ToArray();
                            }
                        }
                        // Checked with the invoice-number validator rather than an amount or date
                        // check.
                        freeFormValueByKeywordFinder.Recognize(container,
                         "InvoiceNumber",
                         keywords,
                         new ValidationInvoiceNo());
                    }

                    if (!disableValues.Contains("ServiceDate"))
                    {
                        // Labels for the service date include English forms next to German ones,
                        // all checked with ValidationDate.
                        freeFormValueByKeywordFinder.Recognize(container,
                         "ServiceDate",
                         new string[] { "Lieferscheindatum", "Leistungserbringung", "Leistungszeitraum", "Leistungsdatum", "Liefertermin", "Lieferzeit", "LS-Datum", "delivery date", "deliverydate", "Versanddatum", "Lieferdatum", "Leistung:", "Ship Date", "Delivery Note Date", "ETD" },
                         new ValidationDate());
                    }

                    if (!disableValues.Contains("ServiceDateEnd"))
                    {
                        // "ETA" is the only label in this block.
                        freeFormValueByKeywordFinder.Recognize(container,
                         "ServiceDateEnd",
                         new string[] { "ETA" },
                         new ValidationDate());
                    }

                    if (!disableValues.Contains("ServicePeriod"))
                    {
                        freeFormValueByKeywordFinder.Recognize(container,
                         "ServiceDateEnd",
                         new string[] { "Leistungszeitraum", "Leistungsdatum", "Performance period" },
                         new ValidationDate());
                    }


                    if (!disableValues.Contains("Gross"))
                    {
                        // The gross list mixes long phrases with short generic entries such as
                        // "Brutto" and "Zahlbetrag" that also appear at the start of longer labels
                        // in the same list.
                        freeFormValueByKeywordFinder.Recognize(container,
                         "Gross",
                         new string[] {
                "Betrag brutto",
                "Summe brutto",
                "Rechnungsbetrag",
                "Gutschriftsbetrag",
                "Endbetrag",
                "Bruttobetrag",
                "Gesamtbetrag Brutto",
                "Gesamtrechnungsbetrag",
                "Schlusszahlungsbetrag",
                "inkl. MwSt.",
                "inkl. Mehrwertsteuer",
                "Summe mit Pfand",
                "Gesamtbetrag",
                "Zahlungsbetrag",
                "Invoice claim amout",
                "Gutschriftsbetrag",
                "Rechnungssumme",
                    "Do zaplaty",
                    "Razem",
                    "Zahlbetrag dieser Rechnung",
                    "Zahlbetrag",
                    "Zur Zahlung",
                    "Brutto"
                         },
                         new ValidationAmount());
                    }

                    if (!disableValues.Contains("NetTotal"))
                    {

                        // These net-total labels carry no tax rate; the rate-specific Net and Net2
                        // labels are built later from the configured tax rates.
                        freeFormValueByKeywordFinder.Recognize(container,
                         "NetTotal",
                         new string[] {"Betrag netto",
                "Summe netto",
                "GESAMT (ohne MwST)",
                "Nettobetrag",
                "Gesamt Netto",
                "Nettosumme",
                "Gesamtbetrag netto",
                "Gesamtsumme (ohne MwSt.):",
                "ohne MwSt",
                "ohne Mehrwertsteuer",
                "Nettorechnungsbetrag",
                "Subtotal",
                "Netto",
                "Zusammen EUR",
                "Summe Positionen",
                "Warenwert",
                "Zwischensumme" },
                         new ValidationAmount());
                    }

                    if (!disableValues.Contains("VatTotal"))
                    {

                        // VAT-total labels without a rate; the rate-specific VAT and VAT2 labels
                        // are generated further down.
                        freeFormValueByKeywordFinder.Recognize(container,
                         "VatTotal",
                         new string[] {"TVA",
                "Umsatzsteuer",
                "Steuerbetrag",
                "zuzüglich MwSt.",
                "zuzüglich Mehrwertsteuer",
                "Mehrwertsteuer",
                "MwSt",
                "UST" },
                         new ValidationAmount());
                    }

                    if (!disableValues.Contains("CustomerNumber"))
                    {

                        // The customer number is checked with the invoice-number validator, like
                        // the contract number.
                        freeFormValueByKeywordFinder.Recognize(container,
                           "CustomerNumber",
                           new string[] { "CustomerNumber", "Kundennummer", "Kunde" },
                           new ValidationInvoiceNo());
                    }

                    if (!disableValues.Contains("ContractNumber"))
                    {

                        // Like the customer number, the list includes the internal field name
                        // itself as one of the labels.
                        freeFormValueByKeywordFinder.Recognize(container,
                           "ContractNumber",
                           new string[] { "ContractNumber", "Vertragsnummer", "Vertrag" },
                           new ValidationInvoiceNo());
                    }


                    bool needTaxRates = true;

                    if (needTaxRates)
                    {
                        // ITaxRateService is resolved from the shared Ninject kernel on every run.
                        // If resolution fails, it throws into the catch below, which skips all
                        // tax-rate fields and ActivityNumber.
                        var taxRateService = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();
                        // Rates are looked up for this profile and client. Each pair, a rate and
                        // its alternative, feeds one VAT field and one Net field below.
                        var taxRateSource = taxRateService.GetTaxRateContainer(container.Profile, container.ClientId);

                        if (!disableValues.Contains("VAT"))
                        {
                            // Labels for the first rate and its alternative. For example, TaxRate1
                            // of 19 with no alternative gives the seven AddVatKeyword labels for
                            // 19. If neither rate has a value, the call still runs with an empty
                            // array.
                            var vatKeywords = new List<string>();

                            if (taxRateSource.TaxRate1.HasValue)
                            {
                                AddVatKeyword(vatKeywords, taxRateSource.TaxRate1.Value);
                            }

                            if (taxRateSource.TaxRate1Alternative.HasValue)
                            {
                                AddVatKeyword(vatKeywords, taxRateSource.TaxRate1Alternative.Value);
                            }

                            freeFormValueByKeywordFinder.Recognize(container,
                          "VAT",
                          vatKeywords.ToArray(),
                          new ValidationAmount());
                        }

                        if (!disableValues.Contains("Net"))
                        {
                            // Same two rates as the VAT block, formatted with AddNetKeyword
                            // instead; the local name vatKeywords is reused even though these are
                            // net labels.
                            var vatKeywords = new List<string>();

                            if (taxRateSource.TaxRate1.HasValue)
                            {
                                AddNetKeyword(vatKeywords, taxRateSource.TaxRate1.Value);
                            }

                            if (taxRateSource.TaxRate1Alternative.HasValue)
                            {
                                AddNetKeyword(vatKeywords, taxRateSource.TaxRate1Alternative.Value);
                            }

                            freeFormValueByKeywordFinder.Recognize(container,
                          "Net",
                          vatKeywords.ToArray(),
                          new ValidationAmount());
                        }

                        if (!disableValues.Contains("VAT2"))
                        {
                            // Second rate pair, TaxRate2 and TaxRate2Alternative, giving up to 14
                            // labels (7 per rate) when both are set.
                            var vatKeywords = new List<string>();

                            if (taxRateSource.TaxRate2.HasValue)
                            {
                                AddVatKeyword(vatKeywords, taxRateSource.TaxRate2.Value);
                            }

                            if (taxRateSource.TaxRate2Alternative.HasValue)
                            {
                                AddVatKeyword(vatKeywords, taxRateSource.TaxRate2Alternative.Value);
                            }

                            freeFormValueByKeywordFinder.Recognize(container,
                          "VAT2",
                          vatKeywords.ToArray(),
                          new ValidationAmount());
                        }

                        if (!disableValues.Contains("Net2"))
                        {
                            // Net labels for the second rate pair, up to six (3 per rate) when
                            // both rates are set.
                            var vatKeywords = new List<string>();

                            if (taxRateSource.TaxRate2.HasValue)
                            {
                                AddNetKeyword(vatKeywords, taxRateSource.TaxRate2.Value);
                            }

                            if (taxRateSource.TaxRate2Alternative.HasValue)
                            {
                                AddNetKeyword(vatKeywords, taxRateSource.TaxRate2Alternative.Value);
                            }

                            freeFormValueByKeywordFinder.Recognize(container,
                          "Net2",
                          vatKeywords.ToArray(),
                          new ValidationAmount());
                        }

                    }

                    #endregion


                    // ActivityNumber is searched only when the profile's CAN_USE_QUANETRO flag
                    // reads true; the call passes false as its default.
                    if (container.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false))
                    {
                        if (!disableValues.Contains("ActivityNumber"))
                        {
                            // The label list comes from a profile setting whose key is the shared
                            // prefix followed by the field name.
                            var customSettingKey = ProfileCustomSettingConstants.AdditionalFreeFormRecognition_Keywords_For_ + "ActivityNumber";
                            var keywords = container.Profile.GetCustomSettingValues(customSettingKey);
                            // With no configured labels there is no search at all, unlike the
                            // tax-rate fields; matches are validated with ValidationNumber.
                            if (keywords.Length > 0)
                            {
                                freeFormValueByKeywordFinder.Recognize(container,
                                    "ActivityNumber",
                                    keywords,
                                    new ValidationNumber());
                            }
                        }
                    }

                    // Reached only when no exception occurred, so the duration is logged only for
                    // runs that finish; a failed guard above logs nothing at all.
                    timeStopWatch.Stop();
                    _log.InfoFormat("Finished AdditionalFreeFormRecognitionService in {0} ms", timeStopWatch.ElapsedMilliseconds);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller cannot tell a failed run from a
                // successful one. Fields recognized before the exception are not rolled back here.
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Appends seven VAT labels for one rate, using string.Format with the current culture. For
        /// 19 the first two are "Umsatzsteuer 19%" and "19% Umsatzsteuer". A decimal keeps its
        /// scale, so 19.00m prints as "19.00", and 7.5m prints as "7,5" under a German culture; the
        /// labels carry exactly that text.
        /// </summary>
        private static void AddVatKeyword(List<string> vatKeywords, decimal taxRate)
        {
            vatKeywords.Add(string.Format("Umsatzsteuer {0}%", taxRate));
            vatKeywords.Add(string.Format("{0}% Umsatzsteuer", taxRate));
            // Spacing differs between forms: the "zuzüglich" and "zzgl." labels put a space before
            // the percent sign, the others do not.
            vatKeywords.Add(string.Format("zuzüglich MwSt. {0} %", taxRate));
            vatKeywords.Add(string.Format("zzgl. MwSt. {0} %", taxRate));
            vatKeywords.Add(string.Format("{0}% MwSt.", taxRate));
            vatKeywords.Add(string.Format("MwSt. {0}%", taxRate));

            vatKeywords.Add(string.Format("MwSt. ({0}%)", taxRate));
        }

        /// <summary>
        /// Appends three net labels per rate to whatever list is passed in. For 7 they are "7%
        /// MwSt. auf", "MwSt. 7% auf" and "mehrwertsteuerpflichtige Leistung (7%)". Culture and
        /// decimal scale affect the text just as in AddVatKeyword.
        /// </summary>
        private static void AddNetKeyword(List<string> vatKeywords, decimal taxRate)
        {
            vatKeywords.Add(string.Format("{0}% MwSt. auf", taxRate));
            vatKeywords.Add(string.Format("MwSt. {0}% auf", taxRate));

            vatKeywords.Add(string.Format("mehrwertsteuerpflichtige Leistung ({0}%)", taxRate));
        }
    }
}
