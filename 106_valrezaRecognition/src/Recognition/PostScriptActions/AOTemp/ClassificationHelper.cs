/*
 * Corrects the page doctypes of a classified multi-page document after recognition, going by which
 * recognized fields and tables each page carries. ValidateClassificationDoctypes builds an
 * in-memory profile that lists target doctypes, their allowed source doctypes and their field
 * lists. It assigns each target to the page that best matches its fields, adds
 * Gutachten_Hauptblatt where no page has it, re-marks invoice pages found by DMS fingerprint, and
 * then hands over to InvoiceClassifier. PostCorrectAfterLineItemRecognition gathers per-page flags
 * into DoctypeAnalyzingContainer objects and applies its rules in a fixed priority order. Most
 * doctype changes go through SetDoctypeToPages, which inserts a doctype name into the matching
 * classification page results.
 */
using static valreza.AF.Common.Extensions.StringNormalizationAndCorrectionExtensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Classification;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.Services.Classification;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Recognition.Analyzer;
using valreza.Recognition.Recognition.LineItems;
using Ninject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    /// <summary>
    /// Holds the per-page doctype rules. Only ValidateClassificationDoctypes and the private
    /// helpers it calls use the instance state, which is _profile and dmsForInvoice; all other
    /// members are static.
    /// </summary>
    public class ClassificationHelper
    {
        /// <summary>
        /// Semicolon-separated names of amount fields. It serves both as a field list in the
        /// generated profile and as the fields counted by CustomCheckHardCoded. Bruttobetrag
        /// appears twice, so a page that has it counts it twice after Split.
        /// </summary>
        public static string amountFields = "Erwarteter Restwert;" +
                                            "Wiederbeschaffungswert;" +
                                            "Wertminderung;" +
                                            "WBWistNetto;" +
                                            "NetCash;" +
                                            "Gross;" +
                                            "VAT;" +
                                            "Restwert;" +
                                            "Bruttobetrag;" +
                                            "Netto Gesamt;" +
                                            "Mehrwertsteuer gesamt;" +
                                            "Bruttobetrag;" +
                                            "NFA Brutto gesamt;" +
                                            "NFA Mehrwertsteuer gesamt;" +
                                            "NFA Netto gesamt;" +
                                            "Steuer Gesamt;" +
                                            "Mehrwertsteuer";

        /// <summary>
        /// Semicolon-separated names of sum fields, kept in the same format as amountFields so that
        /// it can be split on ';'.
        /// </summary>
        public static string duplicateAmountFieldsCalculation = "Summe Lohnkosten;" +
                                                                "Summe Ersatzteile;" +
                                                                "Summe Lackkosten;" +
                                                                "Summe Nebenkosten;" +
                                                                "Summe Rabatt;" +
                                                                "Summe Rabatt2;" +
                                                                "Summe Entsorgung;" +
                                                                "Summe Fahrzeugverbringung;" +
                                                                "Summe KlebeUndDichtMaterial;" +
                                                                "Summe Kleinersatzteile;" +
                                                                "Summe Lackmaterial;" +
                                                                "Summe Material Hohlraumkonservierung;" +
                                                                "Summe Material Unterbodenschutz;" +
                                                                "Summe Rabatt Arbeitslohn;" +
                                                                "Summe Rabatt Ersatzteile;" +
                                                                "Summe Rabatt Lackierung;" +
                                                                "Summe Rabatt Nebenkosten;" +
                                                                "Summe Schwemmmaterial;" +
                                                                "Summe Sonstiges;" +
                                                                "Summe UPE Ersatzteile";

        /// <summary>
        /// Semicolon-separated names of invoice sum fields, in the same format as
        /// duplicateAmountFieldsCalculation.
        /// </summary>
        public static string duplicateAmountFieldsInvoice = "Summe Lohnkosten (Rechnung);" +
                                                            "Summe Ersatzteile (Rechnung);" +
                                                            "Summe Lackkosten (Rechnung);" +
                                                            "Summe Nebenkosten (Rechnung);" +
                                                            "Summe Rabatt (Rechnung);" +
                                                            "Summe Rabatt2 (Rechnung);" +
                                                            "Summe Entsorgung (Rechnung);" +
                                                            "Summe Fahrzeugverbringung (Rechnung);" +
                                                            "Summe KlebeUndDichtMaterial (Rechnung);" +
                                                            "Summe Kleinersatzteile (Rechnung);" +
                                                            "Summe Lackmaterial (Rechnung);" +
                                                            "Summe Material Hohlraumkonservierung (Rechnung);" +
                                                            "Summe Material Unterbodenschutz (Rechnung);" +
                                                            "Summe Rabatt Arbeitslohn (Rechnung);" +
                                                            "Summe Rabatt Ersatzteile (Rechnung);" +
                                                            "Summe Rabatt Lackierung (Rechnung);" +
                                                            "Summe Rabatt Nebenkosten (Rechnung);" +
                                                            "Summe Schwemmmaterial;" +
                                                            "Summe Sonstiges (Rechnung);" +
                                                            "Summe UPE Ersatzteile (Rechnung)";

        /// <summary>
        /// Semicolon-separated names of vehicle data fields. The profile uses this list for the
        /// FahrzeugdatenKalkulation, Nationale, Gutachten_Hauptblatt and Werkstattrechnung targets.
        /// </summary>
        public static string vehicleFields = "KFZ Kennzeichen;" +
                                             "Fahrgestellnummer;" +
                                             "Erste Zulassung;" +
                                             "Laufleistung;" +
                                             "Fahrzeugzustand;" +
                                             "Farbe;" +
                                             "HSN;" +
                                             "TSN;" +
                                             "Fahrzeugart;" +
                                             "Hersteller;" +
                                             "Typ;" +
                                             "Untertyp;" +
                                             "Hubraum;" +
                                             "Leistung;" +
                                             "Motorart;" +
                                             "Aufbau;" +
                                             "Anzahl Türen;" +
                                             "Fahrzeugausstattung;" +
                                             "Serienausstattung;" +
                                             "Sonderausstattung;" +
                                             "Zusatzausstattung;" +
                                             "Anzahl Vorbesitzer";

        /// <summary>
        /// Profile built fresh on each ValidateClassificationDoctypes call and read there for the
        /// DTS target list and by DTSettings.ParseFromSettings; nothing else assigns it.
        /// </summary>
        private valreza.Learning.Domain.Entities.Profiles.Profile _profile;

        /// <summary>
        /// Runs the profile-driven doctype correction in a fixed order: target assignment, the
        /// Gutachten_Hauptblatt fallback, DMS invoice re-marking, then InvoiceClassifier. The
        /// fallback skips pages whose doctype is already a parsed target, so the target loop must
        /// run first.
        /// </summary>
        public void ValidateClassificationDoctypes(MultiPageResultReader reader,
                                                   valreza.CaptureThis.Common.Classification.IClassificationResult classification,
                                                   RecognitionResultSet resultSet, RecognitionContainer container)
        {
            // Without a classification there are no page results to change, so the method does
            // nothing, and InvoiceClassifier is not run either.
            if (classification is null)
            {
                return;
            }

            // A new Profile on each call, so defaults from an earlier document never carry over;
            // AddToProfile fills it only where a key is missing.
            _profile = new Profile();
            // Add default values from the Gutachten profile
            InitializeDefaultSettingsForGutachten(_profile);

            // The DTS entry holds the target doctype names, so this yields
            // FahrzeugdatenKalkulation, Nationale, Endsummenkalkulation, Gutachten_Hauptblatt and
            // Werkstattrechnung, handled in that order.
            var cls = _profile.CustomSettings["DTS"].Split(';').ToList();
            var settings = new List<valreza.Learning.Core.Services.Classification.DTSettings>();

            foreach (var classr in cls)
            {
                // A null parse result is skipped and never reaches settings, so
                // CustomCheckHardCoded will not treat that name as an already assigned target.
                var s = valreza.Learning.Core.Services.Classification.DTSettings.ParseFromSettings(classr, _profile);

                if (s is not null)
                {
                    settings.Add(s);
                    // The result holds at most one page, or the calculation page when the settings
                    // request the ECA check. The target name classr itself is the doctype written
                    // to that page.
                    var pagesToChange = GetBestPageForDoctype(s, resultSet, classification);

                    if (pagesToChange != null && pagesToChange.Count > 0)
                    {
                        SetDoctypeToPages(pagesToChange, classr, resultSet, classification);
                    }
                }
            }

            // Takes the parsed settings so that pages already carrying one of the target doctypes
            // are left out of the Gutachten_Hauptblatt search.
            CustomCheckHardCoded(resultSet, classification, settings);

            // Re-marks pages whose best fingerprint match is a DMS fingerprint from the
            // dmsForInvoice list and whose recognized DocType field reads exactly INVOICE. Such
            // pages get Rechnung_Allgemein.
            if (container.DmsFingerprintResults is not null)
            {
                foreach (var res in container.DmsFingerprintResults.PageResults)
                {
                    if (res.Value is not null && res.Value.BestMatchingFingerprintResult is not null)
                    {
                        var dmsRes = res.Value.BestMatchingFingerprintResult as DmsFingerprintResult;

                        if (dmsRes is not null)
                        {
                            // The service is resolved from the IoC kernel for each matching page
                            // rather than once before the loop.
                            var dmsFingerprintService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IDmsFingerprintService>();
                            var dmsFingerPrint = dmsFingerprintService.GetDmsFingerprint(dmsRes.DmsFingerprintId);

                            if (dmsFingerPrint is not null)
                            {
                                // The DMS name match is exact and case-sensitive through
                                // List.Contains. The page must also have a recognized DocType
                                // field, or the page is left unchanged.
                                if (dmsForInvoice.Contains(dmsFingerPrint.DmsName) && resultSet.PageResults.ContainsKey(res.Key) && resultSet.PageResults[res.Key].ContainsKey("DocType") && resultSet.PageResults[res.Key]["DocType"].Text == "INVOICE")
                                {
                                    SetDoctypeToPages(new List<int>() { res.Key }, "Rechnung_Allgemein", resultSet, classification);
                                }
                            }
                        }
                    }
                }
            }

            // Runs last, so the invoice classifier sees every doctype inserted above.
            var classifier = new InvoiceClassifier();
            classifier.Classify(reader, resultSet, classification);
        }

        /// <summary>
        /// Builds one DoctypeAnalyzingContainer per OCR page and passes them to
        /// ProcessAnalyzingContainer. A missing classification or reader ends the call without
        /// changes.
        /// </summary>
        public static void PostCorrectAfterLineItemRecognition(MultiPageResultReader reader, IClassificationResult classification, RecognitionResultSet resultSet, bool checkReplacementDoctypes)
        {
            if (classification is null)
            {
                return;
            }

            if (reader is null)
            {
                return;
            }

            List<DoctypeAnalyzingContainer> items = new List<DoctypeAnalyzingContainer>();

            foreach (var p in reader.OcrPages)
            {
                // Lowercases the page text, strips spaces and removes special characters. This
                // lets the keyword checks match single lowercase words without spaces.
                var fulltext = p.FullText.ToLower().Replace(" ", "").RemoveSpecialChars(true);
                var cont = new DoctypeAnalyzingContainer();
                cont.Page = p.Page;
                // Uses InvoiceClassifier.GetHardCodedDoctypeFromPage, not the method of the same
                // name in this class; an empty string means no hard-coded doctype was found.
                cont.HardCodedDoctype = InvoiceClassifier.GetHardCodedDoctypeFromPage(p, resultSet, fulltext);
                cont.IsPossibleExpertise = CheckIfExpertiseItemsAreRecognized(p, resultSet, fulltext);
                cont.HasInvoiceLineItems = CheckIfLineItemsAreRecognized(p, resultSet, fulltext);
                // A page with no word list counts as low; otherwise, for example, 89 words is low
                // and 90 is not.
                cont.HasLowWordCount = p.Words is null || p.Words.Count() < 90;
                // A page with no entry in PageResults counts as low. With at most two recognized
                // values it is low too, so three values makes the flag false.
                cont.HasLowFieldCount = !resultSet.PageResults.ContainsKey(p.Page) || resultSet.PageResults[p.Page].Values.Count <= 2;

                items.Add(cont);
            }

            // IsInvoiceType is not assigned in this loop, so the Anhang rule in
            // ProcessAnalyzingContainer depends on the value the container already carries.
            ProcessAnalyzingContainer(items, resultSet, classification, checkReplacementDoctypes);
        }

        /// <summary>
        /// Applies the first matching rule to each page in this order. The first source is the
        /// classified invoice covering the page; the second is a hard-coded doctype; the third is
        /// an expertise doctype taken from the Kalkulation variable. After that comes the Anhang
        /// rule for sparse pages, and last the carry-over of a DAT or Audatex doctype from the
        /// previous page. The finally block runs on every continue, so lastPageContainer always
        /// points at the page just handled, even one that was skipped.
        /// </summary>
        private static void ProcessAnalyzingContainer(List<DoctypeAnalyzingContainer> analyzingContainer, RecognitionResultSet resultSet, valreza.CaptureThis.Common.Classification.IClassificationResult classificationResult, bool checkRepalcementDoctypes)
        {
            if (analyzingContainer is null)
            {
                return;
            }

            if (classificationResult is null)
            {
                return;
            }

            DoctypeAnalyzingContainer lastPageContainer = null;
            List<Invoice> classifiedInvoices = null;

            // ClassifiedInvoices is expected to hold a List of Invoice when present; without it
            // the invoice rule is skipped for all pages.
            if (resultSet.Variables.ContainsKey("ClassifiedInvoices"))
            {
                classifiedInvoices = (List<Invoice>)resultSet.Variables["ClassifiedInvoices"];
            }

            foreach (var container in analyzingContainer)
            {
                // Looked up once here so the finally block can record the doctype even when the
                // try body exits early.
                valreza.CaptureThis.Common.Classification.IClassificationPageResult pageResult = classificationResult.PageResults.FirstOrDefault(c => c.Page == container.Page);

                try
                {
                    var res = classificationResult.PageResults.FirstOrDefault(c => c.Page == container.Page);

                    // Pages without a classification result are skipped. The finally block still
                    // makes them the previous page for the carry-over rule.
                    if (res is null)
                    {
                        continue;
                    }

                    // An invoice whose Pages contain this page decides the doctype unless the
                    // expertise override below applies. If the override does not apply,
                    // invoice.Type replaces any hard-coded doctype found earlier.
                    if (classifiedInvoices is not null)
                    {                        
                        var invoice = classifiedInvoices.FirstOrDefault(c => c.Pages.Contains(container.Page));

                        if (invoice is not null)
                        {
                            bool ok = false;

                            // The override needs all of the following. The invoice is not an
                            // Audatex invoice, the page has expertise table rows and no invoice
                            // line items, and the current doctype is not Endsummenkalkulation.
                            if (!invoice.HasAudatexInvoice && container.IsPossibleExpertise && !container.HasInvoiceLineItems && (pageResult?.DocType?.DocType != "Endsummenkalkulation"))
                            {
                                if (resultSet.Variables is not null && resultSet.Variables.ContainsKey("Kalkulation"))
                                {
                                    var ecaData = resultSet.Variables["Kalkulation"] as Endsummenkalkulation;

                                    // If Typ matches neither branch, ok still becomes true, so the
                                    // hard-coded doctype from PostCorrectAfterLineItemRecognition
                                    // is kept instead of invoice.Type.
                                    if (ecaData.Typ == Typ.Audatex)
                                        container.HardCodedDoctype = "Gutachten_Audatex";

                                    if (ecaData.Typ == Typ.DAT || ecaData.Typ == Typ.DAT3)
                                        container.HardCodedDoctype = "Gutachten_DAT";

                                    ok = true;
                                }
                            }

                            // Reached when the override conditions fail or the Kalkulation
                            // variable is missing.
                            if (!ok)
                            {
                                container.HardCodedDoctype = invoice.Type;
                            }
                        }
                    }

                    // A non-empty doctype, whether from the invoice or from the page checks, ends
                    // the handling of this page.
                    if (!string.IsNullOrEmpty(container.HardCodedDoctype))
                    {
                        SetDoctypeToPage(res.Page, container.HardCodedDoctype, resultSet, classificationResult);
                        continue;
                    }

                    // Same mapping from the Kalkulation type as the invoice override, but without
                    // the invoice and line-item conditions. DAT and DAT3 both map to
                    // Gutachten_DAT.
                    if (container.IsPossibleExpertise && (pageResult?.DocType?.DocType != "Endsummenkalkulation"))
                    {
                        if (resultSet.Variables is not null && resultSet.Variables.ContainsKey("Kalkulation"))
                        {
                            var ecaData = resultSet.Variables["Kalkulation"] as Endsummenkalkulation;

                            if (ecaData.Typ == Typ.Audatex)
                                container.HardCodedDoctype = "Gutachten_Audatex";

                            if (ecaData.Typ == Typ.DAT)
                                container.HardCodedDoctype = "Gutachten_DAT";

                            if (ecaData.Typ == Typ.DAT3)
                                container.HardCodedDoctype = "Gutachten_DAT";
                        }

                        if (!string.IsNullOrEmpty(container.HardCodedDoctype))
                        {
                            SetDoctypeToPage(res.Page, container.HardCodedDoctype, resultSet, classificationResult);
                            continue;
                        }
                    }

                    // Sparse pages without line items are filed as Anhang. All four flags must
                    // hold, for example two recognized values, fewer than 90 words, no line-item
                    // rows and an invoice type.
                    if (container.HasLowFieldCount && container.HasLowWordCount && !container.HasInvoiceLineItems && container.IsInvoiceType)
                    {
                        SetDoctypeToPage(res.Page, "Anhang", resultSet, classificationResult);
                        continue;
                    }


                    // Carry-over rule: when both this page and the previous page have expertise
                    // table rows, the previous page's doctype is copied. It is copied only if that
                    // doctype contains DAT or Audatex.
                    if (lastPageContainer is not null)
                    {
                        var lastDoctypName = classificationResult.PageResults.FirstOrDefault(c => c.Page == lastPageContainer.Page);

                        // Read at this point in the loop, so it reflects any doctype already set
                        // on the previous page during this loop.
                        var type1 = lastDoctypName?.ClassifierResults.FirstOrDefault();
                        var type2 = pageResult.ClassifierResults.FirstOrDefault();

                        // Pages whose first classifier result is Endsummenkalkulation or
                        // FahrzeugdatenKalkulation keep their own doctype.
                        if (!string.IsNullOrEmpty(type1) && type2 != "Endsummenkalkulation" && type2 != "FahrzeugdatenKalkulation")
                        {
                            if (lastPageContainer.IsPossibleExpertise && container.IsPossibleExpertise && (type1.Contains("DAT") || type1.Contains("Audatex")))
                            {
                                SetDoctypeToPage(res.Page, type1, resultSet, classificationResult);
                                continue;
                            }
                        }
                    }
                }
                finally
                {
                    // Records the page's doctype as text on the container whether or not a rule
                    // changed it.
                    if (pageResult?.DocType != null)
                    {
                        container.FoundDoctype = pageResult.DocType.ToString();
                    }

                    lastPageContainer = container;
                }
            }
        }

        /// <summary>
        /// Adds Gutachten_Hauptblatt to one page when no page has it yet. Candidates are pages that
        /// list it among their top five possible doctypes and are not already assigned a parsed
        /// target doctype. The winning candidate is chosen by its position in ClassifierResults and
        /// then by the number of amount fields found on it.
        /// </summary>
        private void CustomCheckHardCoded(RecognitionResultSet container, valreza.CaptureThis.Common.Classification.IClassificationResult classi, List<DTSettings> settings)
        {
            bool found = false;
            var classificationPage = "Gutachten_Hauptblatt";
            var maxResult = 2;

            foreach (valreza.CaptureThis.Common.Classification.IClassificationPageResult r in classi.PageResults)
            {
                if (r.DocType != null && !string.IsNullOrEmpty(r.DocType.DocType))
                {
                    if (r.DocType.DocType == classificationPage)
                    {
                        found = true;
                    }
                }
            }

            var cr = new List<PageCheckResult>();

            if (!found)
            {
                foreach (valreza.CaptureThis.Common.Classification.IClassificationPageResult r in classi.PageResults)
                {
                    if (r.PossibleDoctypes is not null && r.PossibleDoctypes.Count > 0)
                    {
                        // Pages already carrying one of the targets assigned by the settings loop
                        // are excluded.
                        if (settings.Any(c => c.TargetDoctype == r.DocType.DocType))
                        {
                            continue;
                        }

                        // Only the first five possible doctypes count, so a page that lists
                        // Gutachten_Hauptblatt sixth is ignored.
                        if (r.PossibleDoctypes.Take(5).Any(c => c.DocType == classificationPage))
                        {
                            var options = amountFields.Split(';');
                            int k = 0;

                            foreach (var re in options)
                            {
                                if (ResultExistsOnPage(re, r.Page, container))
                                {
                                    k++;
                                }
                            }

                            var pc = new PageCheckResult();
                            pc.Page = r.Page;
                            pc.OldDoctype = r.PossibleDoctypes?.FirstOrDefault()?.DocType;

                            var list = new List<string>();

                            foreach (var re in options)
                            {
                                var exists = ResultExistsOnPage(re, r.Page, container);

                                if (exists)
                                {
                                    list.Add(re);
                                }
                            }

                            // Because of the & with the existing value, this flag can only stay or
                            // turn false. The candidate filter below does not read it.
                            pc.FieldCountsReached = (list?.Count >= maxResult) & pc.FieldCountsReached;
                            pc.FoundFieldNames.AddRange(list);

                            // IndexOf returns -1 when Gutachten_Hauptblatt is not in
                            // ClassifierResults, and -1 sorts ahead of every real index in the
                            // ordering below.
                            pc.IndexOfClassification = r.ClassifierResults.IndexOf(classificationPage);

                            if (pc.FoundFieldNames.Count > 0)
                            {
                                cr.Add(pc);
                            }
                        }
                    }
                }
            }

            if (cr.Count > 0)
            {
                cr = cr.Where(c => c.FoundFieldNames.Count > 0).ToList();

                if (cr.Count > 0)
                {
                    // For example, a page at index 0 with one field beats a page at index 1 with
                    // four fields. Between two pages at index 0, three found names beat two.
                    var res = cr.OrderBy(c => c.IndexOfClassification).ThenByDescending(c => c.FoundFieldNames.Count);
                    // Indexes PageResults by page number minus one, so page 1 must sit at position
                    // 0 and the list must be in page order.
                    classi.PageResults[res.ElementAt(0).Page - 1].Insert(classificationPage);
                }
            }
        }

        /// <summary>
        /// Wraps a single page in a list for SetDoctypeToPages.
        /// </summary>
        public static void SetDoctypeToPage(int page, string dt, RecognitionResultSet container, valreza.CaptureThis.Common.Classification.IClassificationResult classi)
        {
            SetDoctypeToPages(new List<int> { page }, dt, container, classi);
        }

        /// <summary>
        /// Inserts dt into every classification page result whose Page is in pages. Page numbers
        /// without a result are ignored, and a null argument leaves everything unchanged.
        /// </summary>
        public static void SetDoctypeToPages(List<int> pages, string dt, RecognitionResultSet container, valreza.CaptureThis.Common.Classification.IClassificationResult classi)
        {
            if (container is not null && pages is not null && classi is not null)
            {
                foreach (valreza.CaptureThis.Common.Classification.IClassificationPageResult r in classi.PageResults)
                {
                    if (pages.Contains(r.Page))
                    {
                        // Insert needs a PossibleDoctypes list, so an empty one is created for
                        // pages that have none.
                        if (r.PossibleDoctypes is null)
                            r.PossibleDoctypes = new List<valreza.CaptureThis.Common.Classification.IClassificationDocType>();

                        r.Insert(dt);
                    }
                }
            }
        }

        /// <summary>
        /// Returns at most one page for a target doctype and an empty list when none qualifies.
        /// When the settings request the ECA check and the parser finds a calculation page above
        /// zero, that page wins without any field check.
        /// </summary>
        private List<int> GetBestPageForDoctype(valreza.Learning.Core.Services.Classification.DTSettings settings, RecognitionResultSet container, valreza.CaptureThis.Common.Classification.IClassificationResult classi)
        {
            var pages = new List<int>();

            if (settings is not null)
            {
                // A calculation page of 0 or less falls through to the field-based search.
                if (settings.CheckEca)
                {
                    var calcpage = valreza.Recognition.Recognition.Analyzer.AOCalculationParser.GetCalculationPage(container);

                    if (calcpage > 0)
                    {
                        pages.Add(calcpage);
                        return pages;
                    }
                }

                var cr = new List<PageCheckResult>();

                CollectPageResults(settings, container, cr, classi);

                if (cr.Count > 0)
                {
                    // Only pages where every field group reached its minimum count remain.
                    cr = cr.Where(c => c.FieldCountsReached).ToList();

                    if (cr.Count > 0)
                    {
                        // OrderByDescending is stable, so when counts tie, the page that comes
                        // first in the classification results is picked.
                        var ro = cr.OrderByDescending(c => c.FoundFieldNames.Count);

                        pages.Add(ro.First().Page);
                    }
                }
            }

            return pages;
        }

        /// <summary>
        /// Adds a PageCheckResult to cr for each page whose top possible doctype is in
        /// AllowedDoctypes and on which at least one checked field was recognized. Pages with no
        /// possible doctypes are skipped.
        /// </summary>
        private void CollectPageResults(DTSettings settings, RecognitionResultSet container, List<PageCheckResult> cr, valreza.CaptureThis.Common.Classification.IClassificationResult classi)
        {
            if (classi is null)
            {
                return;
            }

            foreach (valreza.CaptureThis.Common.Classification.IClassificationPageResult r in classi.PageResults)
            {
                if (r.PossibleDoctypes is not null && r.PossibleDoctypes.Count > 0)
                {
                    // Only the first possible doctype is compared, so an allowed doctype in second
                    // place does not qualify the page.
                    if (settings.AllowedDoctypes.Any(c => c == r.PossibleDoctypes.First().DocType))
                    {
                        var pc = new PageCheckResult();
                        pc.Page = r.Page;
                        pc.OldDoctype = r.PossibleDoctypes.First().DocType;

                        foreach (var field in settings.FieldSettings)
                        {
                            if (field is not null)
                            {
                                if (field.FieldsToCheck.Count > 0)
                                {
                                    var stringResult = new List<string>();

                                    foreach (var fieldCheck in field.FieldsToCheck)
                                    {
                                        bool ok = ResultExistsOnPage(fieldCheck, r.Page, container);

                                        if (ok)
                                        {
                                            stringResult.Add(fieldCheck);
                                        }
                                    }

                                    // Each field group has its own minimum, and the results are
                                    // combined with &. For example, a group that finds 3 of a
                                    // required 2 followed by a group that finds 1 of a required 2
                                    // leaves the flag false.
                                    pc.FieldCountsReached = (stringResult.Count >= field.MinFieldCount) & pc.FieldCountsReached;
                                    pc.FoundFieldNames.AddRange(stringResult);
                                }
                            }
                        }

                        // Pages with no recognized field at all are not collected, even when they
                        // have the right doctype.
                        if (pc.FoundFieldNames.Count > 0)
                        {
                            cr.Add(pc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for a null or empty field name and for a missing result set; otherwise it
        /// returns what ContainsField reports for that page.
        /// </summary>
        private bool ResultExistsOnPage(string f, int page, RecognitionResultSet resultSet)
        {
            if (string.IsNullOrEmpty(f) == false)
            {
                if (resultSet is not null)
                {
                    if (resultSet.ContainsField(f, page))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the built-in rules into the profile as string settings. DTS lists the targets.
        /// For each target, an AD_ key holds the allowed source doctypes, each FS_ key with a
        /// numeric suffix holds a field list, and the FSC_ key with the same suffix holds its
        /// minimum count as text.
        /// </summary>
        private void InitializeDefaultSettingsForGutachten(Profile profile)
        {
            var allowedDoctypes = "Fahrzeugdaten;Fahrzeugdaten_amtl;Fahrzeugdaten_amtliches;Fahrzeugdaten_Block;Fahrzeugdaten_Dekra;Fahrzeugdaten_Dekra_Kurzfassung;" +
                                  "Fahrzeugdaten_Fahrzeughalter;Fahrzeugdaten_Sonstige;Fahrzeugdaten_SSH;Fahrzeugdaten_TechDat4;Fahrzeugdaten_TUEV;Gutachten_Vorblatt";

            var allowedDoctypesEstimate = "Gutachten_Audatex;Gutachten_DAT;KV_Audatex;KV_DAT";

            var allowedDoctypesESummary = "Gutachten_Audatex;Gutachten_DAT;KV_Audatex;KV_DAT";

            var allowedDoctypesInvoice = "Rechnung_Allgemein;Rechnung_Audatex;KV_KSR";

            var mustContainDoctype = "Gutachten_Hauptblatt;Gutachten_Hauptblatt Dekra";

            // These names become the DTS entry that ValidateClassificationDoctypes splits on ';'.
            var targetDoctypes = "FahrzeugdatenKalkulation;Nationale;Endsummenkalkulation;Gutachten_Hauptblatt;Werkstattrechnung";

            // AddToProfile never overwrites, so a key already present in the profile keeps its
            // value.
            AddToProfile(profile, "DTS", targetDoctypes);

            // Endsummenkalkulation
            AddToProfile(profile, "FS_Endsummenkalkulation1", amountFields);
            AddToProfile(profile, "FSC_Endsummenkalkulation1", "3");
            AddToProfile(profile, "AD_Endsummenkalkulation", allowedDoctypesESummary);

            // Fahrzeugdatenkalkulation
            AddToProfile(profile, "AD_FahrzeugdatenKalkulation", allowedDoctypesEstimate);
            AddToProfile(profile, "FS_FahrzeugdatenKalkulation1", vehicleFields);
            AddToProfile(profile, "FSC_FahrzeugdatenKalkulation1", "3");

            // Nationale
            AddToProfile(profile, "AD_Nationale", allowedDoctypes);
            AddToProfile(profile, "FS_Nationale1", vehicleFields);
            AddToProfile(profile, "FSC_Nationale1", "3");

            // Gutachten_Hauptblatt

            AddToProfile(profile, "AD_Gutachten_Hauptblatt", mustContainDoctype);
            AddToProfile(profile, "FS_Gutachten_Hauptblatt1", vehicleFields);
            AddToProfile(profile, "FSC_Gutachten_Hauptblatt1", "2");
            AddToProfile(profile, "FS_Gutachten_Hauptblatt2", amountFields);
            AddToProfile(profile, "FSC_Gutachten_Hauptblatt2", "2");

            // Invoice/ Werkstattrechnung
            AddToProfile(profile, "AD_Werkstattrechnung", allowedDoctypesInvoice);
            AddToProfile(profile, "FS_Werkstattrechnung1", vehicleFields);
            AddToProfile(profile, "FSC_Werkstattrechnung1", "1");
            AddToProfile(profile, "FS_Werkstattrechnung2", amountFields);
            AddToProfile(profile, "FSC_Werkstattrechnung2", "2");
        }

        /// <summary>
        /// Only the first value added for a key is kept; later calls for the same key are ignored.
        /// </summary>
        private void AddToProfile(Profile profile, string key, string value)
        {
            if (!profile.CustomSettings.ContainsKey(key))
            {
                profile.CustomSettings.Add(key, value);
            }
        }

        /// <summary>
        /// True when the Invoice Line Items table has at least one row on the reader's page, and
        /// false when the table is missing.
        /// </summary>
        public static bool CheckIfLineItemsAreRecognized(SinglePageResultReader reader, RecognitionResultSet results, string normalizedFullText)
        {
            var ratioTable = results.GetTable("Invoice Line Items");

            if (ratioTable is not null && ratioTable.Rows.Any(c => c.Page == reader.Page))
                return true;

            return false;
        }

        /// <summary>
        /// Tests the expertise tables in turn, Lackierung, Ersatzteile, Arbeitslohn, Nebenkosten
        /// and Sontiges. It returns true at the first table with a row on this page, and false if
        /// no table has one or none exist.
        /// </summary>
        public static bool CheckIfExpertiseItemsAreRecognized(SinglePageResultReader reader, RecognitionResultSet results, string normalizedFullText)
        {
            var ratioTable = results.GetTable("Lackierung");

            if (ratioTable is not null && ratioTable.Rows.Any(c => c.Page == reader.Page))
                return true;
            else
            {
                ratioTable = results.GetTable("Ersatzteile");

                if (ratioTable is not null && ratioTable.Rows.Any(c => c.Page == reader.Page))
                    return true;
                else
                {
                    ratioTable = results.GetTable("Arbeitslohn");

                    if (ratioTable is not null && ratioTable.Rows.Any(c => c.Page == reader.Page))
                        return true;
                    else
                    {
                        ratioTable = results.GetTable("Nebenkosten");

                        if (ratioTable is not null && ratioTable.Rows.Any(c => c.Page == reader.Page))
                            return true;
                        else
                        {
                            ratioTable = results.GetTable("Sontiges");

                            if (ratioTable is not null && ratioTable.Rows.Any(c => c.Page == reader.Page))
                                return true;

                            return false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects already lowercased text. For example, text containing rechnungskopie matches
        /// both rechnungskopie and kopie, which gives 2, but a single match already returns true.
        /// </summary>
        public static bool CheckIfIsPossibleDuplicate(SinglePageResultReader reader, RecognitionResultSet results, string normalizedFullText)
        {
            var keywords = new string[] { "rechnungskopie", "duplikat", "kopie" };
            var res = 0;

            foreach (var keyword in keywords)
            {
                if (normalizedFullText.Contains(keyword.ToLower()))
                {
                    res++;
                }
            }

            if (res >= 1)
                return true;

            return false;
        }

        /// <summary>
        /// True only when the page has recognized results and a classification result whose first
        /// classifier result contains rechnung, ignoring case. For example, Rechnung_Allgemein
        /// gives true and KV_KSR gives false.
        /// </summary>
        public static bool CheckIfIsInvoiceType(SinglePageResultReader reader, RecognitionResultSet resultSet, string normalizedFullText, valreza.CaptureThis.Common.Classification.IClassificationResult classification)
        {
            if (resultSet.PageResults.ContainsKey(reader.Page) && classification.PageResults.Any(c => c.Page == reader.Page))
            {
                var result = classification.PageResults.FirstOrDefault(c => c.Page == reader.Page);

                if (result is not null)
                {
                    if (result.ClassifierResults is not null && result.ClassifierResults.Any())
                    {
                        if (result.ClassifierResults.First().ToLower().Contains("rechnung"))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the SimpleDmsChecker tests in a fixed order, and the first match decides, so a page
        /// that passes both the email test and the Anhang test becomes Email. Two different tests
        /// map to Anhang. An empty string means no test matched.
        /// </summary>
        public static string GetHardCodedDoctypeFromPage(SinglePageResultReader reader, RecognitionResultSet resultSet, string normalizedFullText)
        {
            if (valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsAuftragsdaten(reader))
            {
                return "Auftragsdaten";
            }

            if (valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsEmail(reader))
            {
                return "Email";
            }

            if (valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsAllianzMeinFahrzeug(reader))
            {
                return "Anhang";
            }

            if (valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsLvmVorblatt(reader))
            {
                return "Anschreiben";
            }

            if (valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsGdvDocument(reader))
            {
                return "GDV";
            }

            if (valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsAnhang(reader))
            {
                return "Anhang";
            }

            if (valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsAtuAuftrag(reader))
            {
                return "ATU Auftragsbestätigung";
            }

            return string.Empty;
        }

        /// <summary>
        /// Expects the lowercased, space-free text from the normalization step, so the single
        /// keyword matches even when the OCR text had spaces in it.
        /// </summary>
        public static bool IsPossibleKostenvoranschlag(SinglePageResultReader reader, RecognitionResultSet resultSet, string normalizedFullText)
        {
            var keywords = new string[] { "kostenvoranschlag" };
            var res = 0;

            foreach (var keyword in keywords)
            {
                if (normalizedFullText.Contains(keyword.ToLower()))
                {
                    res++;
                }
            }

            if (res >= 1)
                return true;

            return false;
        }

        public static bool CheckIsFromLawyer(SinglePageResultReader reader, RecognitionResultSet resultSet, string normalizedFullText)
        {
            var keywords = new string[] { "rechtsanwälte", "rechtsanwalt", "fachanwalt" };
            var top25 = HorizontalLayer.CreateRegion(35, 65, reader);
            var res = 0;

            foreach (var keyword in keywords)
            {
                foreach (var l in reader.OcrLines)
                {
                    if (l.Region.IntersectsWith(top25))
                    {
                        if (l.Text.ToLower().Contains(keyword.ToLower()))
                        {
                        }
                    }
                }
            }

            if (res >= 2)
                return true;

            return false;
        }

        public static bool IsPossiblePicture(SinglePageResultReader reader)
        {
            return false;
        }

        /// <summary>
        /// DMS fingerprint names for which a page whose DocType field reads INVOICE is re-marked as
        /// Rechnung_Allgemein in ValidateClassificationDoctypes. The names are compared exactly.
        /// </summary>
        private List<string> dmsForInvoice = new List<string>()
        {
            "ADP Autosys",
            "ADP Optima 21",
            "ASC Care Rechnung",
            "ATU Rechnung",
            "Audatex Kalkulation",
            "Audatex Rechnung",
            "Audatex Rechnungskopie",
            "Bungert P2",
            "CARDIS EuroPlus",
            "Carglass Rechnung",
            "Centro Digital Faktura",
            "CPS",
            "EDS Midmarket Carlo",
            "Formel 1",
            "Formel 1 alternativ",
            "Formel 1 alternativ 2",
            "GHS",
            "Hessengarage",
            "Incadea",
            "Loco Soft",
            "Bradeto Niederlassungen",
            "Bradeto Rechnung",
            "Pit Stop",
            "Porsche Informatik Cross",
            "Premio",
            "RepDoc",
            "Topmotive Kfz Win",
            "Toyota Informations Systeme",
            "Vaudis",
            "Werbas",
            "WerWiSo"
        };
    }
}
