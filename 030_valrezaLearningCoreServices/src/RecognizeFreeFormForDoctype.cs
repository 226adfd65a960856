/*
 * Picks a document type for a recognized document from free-form OCR output and records it as the
 * final "Dokumenttyp" result. RecognizeFreeFormDoctype returns early when free-form recognition is
 * off or a doctype is already known, then narrows the profile's doctypes and tries, in order, the
 * free-form "DocType" field, a keyword scan of the first OCR pages, a match on doctype names and
 * finally the profile's default doctype. The keyword scan replaces an earlier pick whenever it
 * finds a match, while the name match and the default apply only when nothing was picked yet. The
 * keyword table from GetDoctypeStrings is filtered to the profile's standard doctypes, and
 * CompareByKeyWord implements the asterisk-based match modes used by both scans.
 * AddFinalDoctypeResult writes the chosen doctype, its OCR position and its field onto a
 * recognition result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Data.IRepositories;
using valreza.Validation.Core;
using valreza.Translation;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.ServiceBase;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Holds no instance state besides what ServiceBase provides; all work happens on the
    /// RecognitionContainer passed in, whose RecognitionDocument receives the final result.
    /// </summary>
    public class RecognizeFreeFormForDoctype : valreza.Learning.Core.ServiceBase.ServiceBase, IRecognizeFreeFormForDoctype
    {
        /// <summary>
        /// Static so the static helpers GetDoctypeByDoctypeStrings and GetRecDoctype can log
        /// through it as well.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(RecognizeFreeFormForDoctype));

        /// <summary>
        /// Needs a profile with free-form recognition enabled, a recognition document and a
        /// multi-page OCR reader; if any of them is missing the call ends with nothing written.
        /// </summary>
        public void RecognizeFreeFormDoctype(RecognitionContainer container)
        {
            if (container == null)
                return;
            if (container.Profile == null)
                return;
            if (container.RecognitionDocument == null)
                return;
            if (container.Profile.EnableFreeFormRecognition == false)
                return;
            if (container.MultiPageResultReader == null)
                return;

            // Resolved from the global kernel on each call, unlike the field service in
            // AddFinalDoctypeResult, which comes from ServiceFactory.
            var _doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            var doctypesForProfile = _doctypeService.GetDoctypesForProfile(container.Profile);
            int maxPageForDoctype = container.Profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.Recognition_MaxDoctypeRecognitionPageNo, 0);

            // A result already stored under "Dokumenttyp" is left untouched; this is the same
            // field name AddFinalDoctypeResult assigns.
            if (container.RecognitionDocument.Results.ContainsKey("Dokumenttyp"))
            {
                var res = container.RecognitionDocument.Results["Dokumenttyp"];
                _log.DebugFormat("Dokumenttyp wurde bereits durch {2} erkannt und ist {0}|{1}", res.Text, res.InternalValue, res.RecognitionSource);
                return;
            }

            if (doctypesForProfile != null && doctypesForProfile.Count > 0)
            {
                // Any positive id counts as already recognized; the profile lookup only feeds the
                // log, so an id not on the profile still ends the method, with a null name logged.
                var doctypeID = container.RecognitionDocument.GetDoctypeId();
                if (doctypeID > 0)
                {
                    var doctypeBefore = doctypesForProfile.SingleOrDefault(x => x.Id == doctypeID);
                    _log.DebugFormat("Dokumenttyp wurde bereits erkannt und ist {0}|{1}", doctypeBefore?.Name, doctypeID);
                    return;
                }

                // Exactly one candidate id is treated as decided; zero or several candidates fall
                // through to recognition.
                var possibleDoctypeResults = container.RecognitionDocument.GetPossibleDoctypeIds();
                if (possibleDoctypeResults.Count == 1)
                {
                    var doctypeBefore = doctypesForProfile.SingleOrDefault(x => x.Id == possibleDoctypeResults.First());
                    _log.DebugFormat("Dokumenttyp wurde bereits erkannt und ist {0}|{1}", doctypeBefore?.Name, possibleDoctypeResults.First());
                    return;
                }
              
                // Each configured value names a doctype, by Name or InternalName, that is taken
                // out of doctypesForProfile so none of the later steps can pick it.
                var doctypesToUseForRecognition = container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.DisableFreeformRecognitionForDoctypeList, new[] { "" });

                if (doctypesToUseForRecognition != null && doctypesToUseForRecognition.Any())
                {
                    try
                    {
                        foreach (var doctypeName in doctypesToUseForRecognition)
                        {
                            // Only the first doctype matching a value is removed, and a value
                            // matching nothing is skipped; the list returned by
                            // GetDoctypesForProfile is changed in place.
                            var docTypeToRemove = doctypesForProfile.FirstOrDefault(x => x.Name == doctypeName || x.InternalName == doctypeName);
                            if (docTypeToRemove != null)
                            {
                                _log.InfoFormat("Disable Doctype Recognition for {0}", doctypeName);
                                doctypesForProfile.Remove(docTypeToRemove);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure part way keeps the removals already done, and recognition
                        // continues with the shortened list.
                        _log.Error(e);
                    }
                }
            }

            // Checked again because the removals above may have emptied the list; when no doctype
            // remains nothing is written, not even the default doctype.
            if (doctypesForProfile != null && doctypesForProfile.Count > 0)
            {
                var multiPageResultReader = container.MultiPageResultReader;

                var ocrPages = multiPageResultReader.OcrPages.Where(x => maxPageForDoctype <= 0 || x.Page <= maxPageForDoctype).ToList();
                // The free-form engine's "DocType" result; when present it is also the object
                // AddFinalDoctypeResult fills, so the final result reuses it instead of a new one.
                RecognitionResult docTypeField = null;

                if (container.RecognitionDocument.FreeFormResults != null)
                    docTypeField = container.RecognitionDocument.FreeFormResults.GetResult("DocType");

                Doctype result = null;
                valreza.AF.Common.PageOcr.OcrItem ocrItem = null;

                // A fresh dictionary is built on every call, so the in-place normalization in
                // GetDoctypeStrings never touches another call's data.
                Dictionary<StandardDoctype, List<string>> stringDoctypes = GetDoctypeStrings();

                // Afterwards only standard doctypes that some profile doctype carries remain, so
                // every keyword hit below can map to a profile doctype.
                stringDoctypes = FilterDoctypeStringsByDoctypesOnProfile(stringDoctypes, doctypesForProfile);         

                if (docTypeField != null)
                {
                    // Only the exact texts "INVOICE" and "CREDIT NOTE" preset a result, taking the
                    // first profile doctype whose standard type qualifies or null; any other text
                    // presets nothing, but its OCR item is still used below.
                    if (docTypeField.Text == "INVOICE")
                    {
                        result = doctypesForProfile.FirstOrDefault(c => c.StandardDoctype.IsInvoice());
                    }
                    else if (docTypeField.Text == "CREDIT NOTE")
                    {
                        result = doctypesForProfile.FirstOrDefault(c => c.StandardDoctype.IsCreditNote());
                    }

                    // Without a linked item, the field's rectangle is resolved to an OCR item on
                    // its page; no link and an empty rectangle leave ocrItem null and skip the
                    // fuzzy check.
                    if (docTypeField.LinkedOcrItem == null && docTypeField.Region != System.Drawing.Rectangle.Empty)
                    {
                        var singlePageResultReader = multiPageResultReader.GetPage(docTypeField.Page);
                        ocrItem = singlePageResultReader.GetItemAtRectangle(docTypeField.Region);
                    }
                    else if (docTypeField.LinkedOcrItem != null)
                    {
                        ocrItem = docTypeField.LinkedOcrItem;
                    }
                }

                if (ocrItem != null)
                {
                    var textToCheck = ocrItem.Text;
                    if (string.IsNullOrEmpty(textToCheck) == false)
                    {
                        // Normalized the same way as the keywords at the end of GetDoctypeStrings,
                        // so both sides of the Levenshtein comparison have the same form.
                        textToCheck = textToCheck.RemoveSpecialCharsAndWhitespaces();

                        foreach (var checkList in stringDoctypes)
                        {
                            // First keyword of this entry that AreWordsEqualByLevenshtein accepts
                            // against the field text, called with 99 and true as given; the first
                            // entry in enumeration order whose standard doctype maps to a profile
                            // doctype wins and replaces any INVOICE or CREDIT NOTE preset.
                            var matchingWordForDoctypeFound = checkList.Value.FirstOrDefault(keywordForDoctype => keywordForDoctype.AreWordsEqualByLevenshtein(textToCheck, 99, true));

                            if (string.IsNullOrEmpty(matchingWordForDoctypeFound) == false)
                            {
                                // Entries that share one keyword list, such as the three
                                // final-invoice types, all match the same text, so the first of
                                // them found on the profile decides.
                                var doctypeByKeyword = doctypesForProfile.FirstOrDefault(c => c.StandardDoctype == checkList.Key);
                                if (doctypeByKeyword != null)
                                {
                                    result = doctypeByKeyword;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Runs even when result is already set, and replaces result and ocrItem whenever
                // at least one keyword matches; an exception here is logged and the earlier result
                // stays.
                try
                {
                    // Only the first two entries of ocrPages are scanned, i.e. the first two pages
                    // within the page limit, and only their short groups.
                    var ocrItems = ocrPages.Take(2).Where(c => c.ShortGroups != null).SelectMany(c => c.ShortGroups).ToList();
                    var matchingTypes = GetDoctypeByDoctypeStrings(container, ocrItems, doctypesForProfile, stringDoctypes);
                    GetRecDoctype(matchingTypes, ref result, ref ocrItem, container);
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            
                // The name match covers all pages in ocrPages, not just two, and runs only when no
                // earlier step produced a doctype.
                if (result == null)
                {
                    var documentFingerPrintMatch = GetDoctypeByDocTypeNameMatch(container.Profile, doctypesForProfile, ocrPages);
                    if (documentFingerPrintMatch != null)
                    {
                        result = documentFingerPrintMatch.Doctype;
                        ocrItem = documentFingerPrintMatch.OcrItem;
                    }
                }

                if (result == null)
                {
                    // Use Other-Doctype as default
                    result = _doctypeService.GetDefaultDoctype(container.Profile);
                }

                if (result != null)
                {
                    // When docTypeField exists it is overwritten in place, so its recognition
                    // source and any other properties not set there carry into the final result.
                    AddFinalDoctypeResult(container.RecognitionDocument, result, ocrItem, docTypeField);
                    _log.DebugFormat("Es wurde folgender Dokumenttyp erkannt: {0}", result.Name);
                }
                else
                {
                    // Only reached when GetDefaultDoctype also returns null.
                    _log.DebugFormat("Dokumentyp wurde nicht durch FF erkannt!");
                }
            }
        }

        /// <summary>
        /// Fills recognitionResult, or a new one with source ByDoctypeCandidate, with the doctype's
        /// name and id, the document's client id, its position and the doctype field, then hands it
        /// to AddFinalResult; a passed result is changed, not copied. A null document or doctype
        /// throws ArgumentNullException.
        /// </summary>
        public void AddFinalDoctypeResult(RecognitionDocument container, Doctype recDoctype, OcrItem ocrItem = null, RecognitionResult recognitionResult = null)
        { 
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            if (recDoctype == null)
            {
                throw new ArgumentNullException("recDoctype");
            }

            if (recognitionResult == null)
                recognitionResult = new RecognitionResult(RecognitionSource.ByDoctypeCandidate);

            // ocrItem may be null, which also clears any link the passed result already had.
            recognitionResult.LinkedOcrItem = ocrItem;
            recognitionResult.Text = recDoctype.Name;
            recognitionResult.InternalValue = recDoctype.Id;
            recognitionResult.ClientId = container.ClientId;
            // Without an OCR item the result gets page -1 and an empty rectangle as its position.
            if (ocrItem != null)
            {
                recognitionResult.Page = ocrItem.Page;
                recognitionResult.Region = ocrItem.Region;
            }
            else
            {
                recognitionResult.Page = -1;
                recognitionResult.Region = System.Drawing.Rectangle.Empty;
            }
            // FieldId is looked up per doctype id, so it depends on the chosen doctype while
            // FieldName is always "Dokumenttyp".
            var _fieldService = base.ServiceFactory.Get<IFieldService>();
            Field doctypeField = _fieldService.GetDoctypeField(recDoctype.Id);
            recognitionResult.FieldId = doctypeField.Id;
            recognitionResult.FieldName = "Dokumenttyp";
            recognitionResult.DoctypeId = recDoctype.Id;

            container.AddFinalResult(recognitionResult);
        }

        /// <summary>
        /// Builds the keyword lists per StandardDoctype; one List instance is registered under
        /// several keys for the final, partial, credit-note and standard invoice groups, so a
        /// change to one key's list shows under its siblings. The closing loop normalizes every
        /// keyword with RemoveSpecialCharsAndWhitespaces so it can be compared to normalized OCR
        /// text.
        /// </summary>
        private Dictionary<StandardDoctype, List<string>> GetDoctypeStrings()
        {
            var stringDoctypes = new Dictionary<StandardDoctype, List<string>>();

            var finalInvoice = new List<string>();
            finalInvoice.Add("Schlußrechnung");
            finalInvoice.Add("final account");
            finalInvoice.Add("compte rendu final");
            finalInvoice.Add("eindafrekening");
            finalInvoice.Add("conto finale");
            finalInvoice.Add("cuenta final");
            finalInvoice.Add("slutlig konto");
            finalInvoice.Add("afsluttende konto");
            finalInvoice.Add("Záverecný úcet");
            finalInvoice.Add("sluttoppgjøret");
            finalInvoice.Add("lopullinen tili");
            finalInvoice.Add("Schlußrechnung");
            finalInvoice.Add("Schlussrechnung");
            finalInvoice.Add("Abschlussrechnung");
            finalInvoice.Add("Final Invoice");
            finalInvoice.Add("Endrechnung");
            finalInvoice.Add("Schlurrechnung");
            finalInvoice.Add("faktura koncowa");

            // Same list object under three keys; a profile carrying more than one of these types
            // gets one match per type from the same OCR item, which GetRecDoctype then has to
            // resolve.
            stringDoctypes.Add(StandardDoctype.Invoice_Final, finalInvoice);
            stringDoctypes.Add(StandardDoctype.Invoice_FinalAmount, finalInvoice);
            stringDoctypes.Add(StandardDoctype.Invoice_FinalPartial, finalInvoice);

            List<string> partialInvolice = new List<string>();
            partialInvolice.Add("Teilrechnung");
            partialInvolice.Add("partial invoice");
            partialInvolice.Add("facture partielle");
            partialInvolice.Add("deelfactuur");
            partialInvolice.Add("fattura parziale");
            partialInvolice.Add("factura parcial");
            partialInvolice.Add("partiell faktura");
            partialInvolice.Add("delvis faktura");
            partialInvolice.Add("cástecné faktura");
            partialInvolice.Add("delvis faktura");
            partialInvolice.Add("osittainen lasku");
            partialInvolice.Add("Abschlagsrechnung");
            partialInvolice.Add("Abschlagrechnung");
            partialInvolice.Add("Zwischenrechnung");
            partialInvolice.Add("Teilzahlung");
            partialInvolice.Add("Anzahlungsanforderung");
            partialInvolice.Add("Abschlagszahlung");
            partialInvolice.Add("Anzahlung");
            partialInvolice.Add("Abschlag");
            partialInvolice.Add("Abschlagsanforderung");
            partialInvolice.Add("Abschlaganforderung");
            partialInvolice.Add("advance invoice");
            partialInvolice.Add("faktura zaliczkowa");

            stringDoctypes.Add(StandardDoctype.Invoice_Partial_AmountDue, partialInvolice);
            stringDoctypes.Add(StandardDoctype.Invoice_Partial_PercentDue, partialInvolice);
            stringDoctypes.Add(StandardDoctype.Invoice_Advance, partialInvolice);

            var creditNote = new List<string>();
            creditNote.Add("Gutschrift");
            creditNote.Add("KREDITNOTA");
            creditNote.Add("Credit");
            creditNote.Add("créditant");
            creditNote.Add("creditering");
            creditNote.Add("accredito");
            creditNote.Add("Acreditación");
            creditNote.Add("Kredite");
            creditNote.Add("kreditering");
            creditNote.Add("Zápocet");
            creditNote.Add("kreditering");
            creditNote.Add("hyvittämällä");
            creditNote.Add("accredito");
            creditNote.Add("AVOIR");
            creditNote.Add("Bonus-Gutschrift");
            creditNote.Add("credit advice");
            creditNote.Add("credit memo");
            creditNote.Add("credit note");
            creditNote.Add("créditant");
            creditNote.Add("creditering");
            creditNote.Add("Entgeltminderung");
            creditNote.Add("ERSTATTUNG");
            creditNote.Add("G u t s c h r i f t");
            creditNote.Add("Gutschrift");
            creditNote.Add("GUTSCHRIFTSNOTE");
            creditNote.Add("Gutschriftssumme");
            creditNote.Add("Korrektur -Rechnung");
            creditNote.Add("Korrekturdokument");
            creditNote.Add("RECHNUNGSBERICHTIGUNG");
            creditNote.Add("Rechnungskorrektur");
            creditNote.Add("RECHNUNGSSTORNO");
            creditNote.Add("Retourengutschrift");
            creditNote.Add("Retourenrückvergütung");
            creditNote.Add("Storno Rechnung");
            creditNote.Add("STORNO-Rechnung");
            creditNote.Add("Selfbilling Invoice");
            creditNote.Add("Gutschriftsrechnung");

            stringDoctypes.Add(StandardDoctype.CreditNote_Gutschrift, creditNote);
            stringDoctypes.Add(StandardDoctype.CreditNote_Rechnungskorrektur, creditNote);
            stringDoctypes.Add(StandardDoctype.CreditNote_AufhebungRechnung, creditNote);

            var invoice = new List<string>();
            // Leading and trailing blanks select the whole-word search in CompareByKeyWord, but
            // only if they are still there after the normalization at the end of this method.
            invoice.Add(" Rechnung ");
            invoice.Add("R E C H N U N G");
            invoice.Add("RECHNUN");
            invoice.Add(" Invoice ");
            invoice.Add("Rechnung");
            invoice.Add("Abrechnung");
            invoice.Add("bill");
            invoice.Add("facture");
            invoice.Add("factuur");
            invoice.Add("proposta di legge");
            invoice.Add("factura");
            invoice.Add("faktura");
            invoice.Add("regning");
            invoice.Add("smenka");
            invoice.Add("regning");
            invoice.Add("lasku");
            invoice.Add("debit note");
            invoice.Add("FACTUUR");
            invoice.Add("FATTURA");
            invoice.Add("facture");
            invoice.Add("facturation");
            invoice.Add("Bill");
            invoice.Add("Abfallgebührenbescheid");
            invoice.Add("Abgabenbescheid");
            invoice.Add("Abrechnungsinformationen");
            invoice.Add("Anzahlungsrechnung");
            invoice.Add("Auslagenrechnung");
            invoice.Add("Beitragsrechnung");
            invoice.Add("BILLING INVOICE");
            invoice.Add("Gebührenbescheid");
            invoice.Add("Honorarrechnung");
            invoice.Add("Jahresendrechnung");
            invoice.Add("Kostenbescheid");
            invoice.Add("Kostenfestsetzungsbescheid");
            invoice.Add("MIETRECHNUNG");
            invoice.Add("Monatsabrechnung");
            invoice.Add("Monatsrechnung");
            invoice.Add("R E C H N U N G");
            invoice.Add("RECHNUNG/AUFTRAGSBESTATIGUNG");
            invoice.Add("Sponsorenrechnung");
            invoice.Add("SUMMENRECHNUNG");
            invoice.Add("T A N K K A R T E N U M S A E T Z E");
            invoice.Add("TANKKARTENUMSAETZE");
            invoice.Add("Turnusrechnung");
            invoice.Add("Verbrauchsabrechnung");
            invoice.Add("VORAUSRECHNUNG");
            invoice.Add("Vorauszahlungsrechnung");
            invoice.Add("WERKSTATTRECHNUNG");
            invoice.Add("Zahlungsaufforderung");
            invoice.Add("HANDELSRECHNUNG");
            invoice.Add("Regierechnung");

            stringDoctypes.Add(StandardDoctype.Invoice_Standard, invoice);
            stringDoctypes.Add(StandardDoctype.Invoice_CollectiveInvoice, invoice);
            stringDoctypes.Add(StandardDoctype.Invoice_Cash, invoice);

            var deliveryNote = new List<string>();
            deliveryNote.Add("Lieferschein");
            deliveryNote.Add("ABHOLSCHEIN");

            stringDoctypes.Add(StandardDoctype.DeliveryNote, deliveryNote);

            var receipt = new List<string>();
            receipt.Add("Zahlungsavis");
            receipt.Add("Zahlungsanzeige");
            receipt.Add("Zahlungsbenachrichtigung");
            receipt.Add("Zahlungsmitteilung");
            receipt.Add("Zahlungseingangsavis");
            receipt.Add("Zahlungseingangsbenachrichtigung");
            receipt.Add("Überweisungsmitteilung");
            receipt.Add("Zahlungseingangsbeleg");

            stringDoctypes.Add(StandardDoctype.Payment, receipt);

            var directDebit = new List<string>();
            directDebit.Add("Lastschriftavis");
            directDebit.Add("Lastschriftanzeige");
            directDebit.Add("Lastschriftankündigung");
            directDebit.Add("Lastschriftbenachrichtigung");
            directDebit.Add("Abbuchungsinformation");
            directDebit.Add("SEPA-Lastschriftmitteilung");
            directDebit.Add("Einzugsermächtigungsavis");
            directDebit.Add("Abbuchungsavis");
            directDebit.Add("Debitorenmitteilung");
            directDebit.Add("Belastungsmitteilung");

            stringDoctypes.Add(StandardDoctype.DirectDebit, directDebit);

            var orderConfirmation = new List<string>();
            orderConfirmation.Add("Order Confirmation");
            orderConfirmation.Add("Order Confirmed");
            orderConfirmation.Add("Confirmation Of Order");
            orderConfirmation.Add("Bestellbestätigung");
            orderConfirmation.Add("Auftragsbestätigung");

            stringDoctypes.Add(StandardDoctype.OrderConfirmation, orderConfirmation);

            var reminder = new List<string>();
            reminder.Add("Mahnung");
            reminder.Add("Zahlungserinnerung");
            reminder.Add("Zahnungsverzug");
            reminder.Add("reminder");
            reminder.Add("final demand");
            reminder.Add("request for payment");
            reminder.Add("reminder notice");
            reminder.Add("late notice");

            stringDoctypes.Add(StandardDoctype.Prompt_Reminder, reminder);

            // A shared list is visited once for each key holding it, so its strings pass through
            // the normalization that many times; a value is written back only when it changed.
            foreach (var stringDoctypeKVP in stringDoctypes)
            {
                for (int i = 0; i < stringDoctypeKVP.Value.Count; i++)
                {
                    var orgDoctypeString = stringDoctypeKVP.Value[i];
                    var newDoctypeString = orgDoctypeString.RemoveSpecialCharsAndWhitespaces();
                    if (newDoctypeString != orgDoctypeString)
                    {
                        stringDoctypeKVP.Value[i] = newDoctypeString;
                    }
                }
            }
            return stringDoctypes;
        }

        /// <summary>
        /// Returns a doctype only when the OCR text identifies exactly one profile doctype by its
        /// name; zero or several distinct doctypes give null, as does any exception, which is
        /// logged. The custom setting "Enable_DoctypeSearchPerDoctypeName" defaults to enabled.
        /// </summary>
        private DoctypeOcrItemCombination GetDoctypeByDocTypeNameMatch(Profile profile, List<Doctype> doctypesForProfile, List<SinglePageResultReader> ocrPages)
        {
            try
            {
                if (profile.GetCustomSettingValue<bool>("Enable_DoctypeSearchPerDoctypeName", true))
                {
                    var doctypeMatches = new List<DoctypeOcrItemCombination>();
                    var ocrItems = ocrPages.Where(c => c.ShortGroups != null).SelectMany(c => c.ShortGroups).ToList();

                    foreach (var doctype in doctypesForProfile)
                    {
                        // A normalized name without asterisks or edge blanks reaches the
                        // exact-equality branch of CompareByKeyWord, so a short group must equal
                        // the upper-cased, normalized name, e.g. "LIEFERSCHEIN" for the name
                        // "Lieferschein".
                        var upperKeywordToCheck = doctype.Name.ToUpper().RemoveSpecialCharsAndWhitespaces();
                        var foundItem = ocrItems.Where(ocrItem => CompareByKeyWord(upperKeywordToCheck, ocrItem, ocrPages)).FirstOrDefault();
                        if (foundItem != null)
                        {
                            var match = new DoctypeOcrItemCombination(doctype, foundItem);
                            doctypeMatches.Add(match);
                        }
                    }

                    // Each doctype adds at most one match; e.g. names "Rechnung" and "Gutschrift"
                    // both found give 2 distinct ids and the method returns null.
                    var uniqueMatches = doctypeMatches.Select(x => x.Doctype.Id).Distinct().Count();
                    if (uniqueMatches == 1)
                    {
                        var onlyMatch = doctypeMatches.First();
                        return onlyMatch;
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            return null;
        }

        /// <summary>
        /// For each standard doctype and each of its keywords, picks the accepted OCR item with the
        /// longest text and pairs it with the first profile doctype of that standard type. A
        /// standard doctype can add one pair per matching keyword unless the break below ends its
        /// keyword loop; with DOCTYPESEARCH_USE_FIRST_MATCH set, scanning stops after the first
        /// standard doctype that produced a pair.
        /// </summary>
        private static List<DoctypeOcrItemCombination> GetDoctypeByDoctypeStrings(RecognitionContainer container, ICollection<OcrItem> ocrItemsToCheck, List<Doctype> doctypesForProfile, Dictionary<StandardDoctype, List<string>> doctypeKeywords)
        {
            var matchingTypes = new List<DoctypeOcrItemCombination>();
            bool foundMatch = false;

            var optionName = ProfileCustomSettingConstants.DOCTYPESEARCH_USE_FIRST_MATCH;
            var useFirstMatch = container.Profile.GetCustomSettingValue<bool>(optionName, false);

            foreach (var doctypeKeywordList in doctypeKeywords)
            {
                foreach (var keywordForDoctype in doctypeKeywordList.Value)
                {
                    var upperKeywordToCheck = keywordForDoctype.ToUpper();
                    // The keyword is only uppercased here, while CompareByKeyWord uppercases and
                    // normalizes the item text; among accepted items the one with the most raw
                    // characters is kept.
                    var firstOcrItemOrderdByLength = ocrItemsToCheck
                        .Where(ocrItem => CompareByKeyWord(upperKeywordToCheck, ocrItem, container.MultiPageResultReader.OcrPages))
                       .OrderByDescending(x => x.Text.Length) // select the long ocritem first                       
                        .FirstOrDefault();


                    if (firstOcrItemOrderdByLength != null)
                    {
                        var standardDoctype = doctypeKeywordList.Key;
                        var doctypesForStandardType = doctypesForProfile.Where(c => c.StandardDoctype == standardDoctype).ToList();
                        if (doctypesForStandardType.Count > 0)
                        {
                            // Several profile doctypes sharing a standard type only produce a
                            // warning; the first in profile order is used.
                            if (doctypesForStandardType.Count > 1)
                            {
                                _log.WarnFormat("more than one Doctype for StandardDoctype:{0}", standardDoctype);
                            }
                            var recDoctype = doctypesForStandardType.FirstOrDefault();
                            if (recDoctype != null)
                            {
                                var combination = new DoctypeOcrItemCombination(recDoctype, firstOcrItemOrderdByLength);
                                matchingTypes.Add(combination);

                                foundMatch = true;

                                // A match whose region top is below 5666 ends the keyword loop for
                                // this standard doctype, recording one pair for it; otherwise the
                                // remaining keywords are still tried and may add further pairs for
                                // the same doctype.
                                if (firstOcrItemOrderdByLength.Region.Top < 5666)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }              
                // foundMatch is never reset, so once any standard doctype has matched, the option
                // ends the outer loop at the end of that iteration.
                if (foundMatch == true && useFirstMatch == true)
                {
                    _log.Info($"Break DoctypeRecognition on FirstMatch: {string.Join(",", matchingTypes.Select(x => x))} by {optionName}={useFirstMatch}");
                    break;
                }
            }
            return matchingTypes;
        }

        /// <summary>
        /// Asterisks in str pick the mode: "X*" tests a prefix, "*X" a suffix, "*X*" containment,
        /// and a pattern without asterisks an exact comparison, with a whole-word check for
        /// blank-edged patterns. The local startsWith and endsWith are true when the asterisk is
        /// absent; ocrPages is only read for the whole-word check.
        /// </summary>
        private static bool CompareByKeyWord(string str, OcrItem possibleOCRItem, List<SinglePageResultReader> ocrPages)
        {
            bool startsWith = !str.StartsWith("*");
            bool endsWith = !str.EndsWith("*");

            string checkString = possibleOCRItem.Text.ToUpper().RemoveSpecialCharsAndWhitespaces();
            string compareString = str.ToUpper();

            if (startsWith && !endsWith)
            {
                return checkString.StartsWith(compareString);
            }
            else if (!startsWith && endsWith)
            {
                return checkString.EndsWith(compareString);
            }
            else if (!startsWith && !endsWith)
            {
                return checkString.Contains(compareString);
            }
            else // both explicit searches
            {
                // Sonderfall "WORD": Dort erwarten wir, dass das Wort als alleinstehendes Wort gefunden wird.
                // Damit soll z.B Access und Wordpress nicht erkannt werden, weil das WORT enthalten ist!
                // Daher wird nun auch auf Zeilenebene geprüft, ob dort das Wort erkannt wird.

                if ((compareString.EndsWith(" ")) && (compareString.StartsWith(" ")))
                {
                    // Entered only for a pattern with a blank at both ends, e.g. " RECHNUNG ": the
                    // trimmed word must occur in the item text, and the OCR line holding the item
                    // must equal it, end with " RECHNUNG" or start with "RECHNUNG "; failing those
                    // checks it falls through to the exact comparison below.
                    var wordWithoutBlanks = compareString.Trim();
                    if (checkString.Contains(wordWithoutBlanks))
                    {
                        // 1. Prüfen, ob Zeile vorhanden
                        var currenPage = ocrPages.FirstOrDefault(c => c.Page == possibleOCRItem.Page);
                        if (currenPage != null)
                        {
                            // The line is found by the item's page number and line index; a
                            // returned object that is not an OcrLine makes the cast throw
                            // InvalidCastException.
                            var lineOfMatch = (OcrLine)currenPage.GetLine(possibleOCRItem.Line);
                            if (lineOfMatch != null)
                            {
                                // Zeile prüfen
                                var lineText = lineOfMatch.Text.ToUpper().RemoveSpecialChars(removeWhiteSpaces: true).Trim();
                                if (lineText == wordWithoutBlanks)
                                {
                                    return true;
                                }
                                else if (lineText.EndsWith(" " + wordWithoutBlanks))
                                {
                                    return true;
                                }
                                else if (lineText.StartsWith(wordWithoutBlanks + " "))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                // The normalized, uppercased item text must equal the pattern exactly.
                return checkString == compareString;
            }
        }

        /// <summary>
        /// filter doctype search strings for doctypes on profile
        /// </summary>
        /// <param name="doctypeStrings">doctype strings</param>
        /// <param name="doctypesForProfile">doctypes for profile</param>
        /// <returns>filtered doctype search string dictionary</returns>
        private Dictionary<StandardDoctype, List<string>> FilterDoctypeStringsByDoctypesOnProfile(Dictionary<StandardDoctype, List<string>> doctypeStrings, List<Doctype> doctypesForProfile)
        {
            var standardDoctypes = doctypesForProfile.Select(d => d.StandardDoctype).Distinct().ToList();
            // The values are the same list instances as in the input, not copies; e.g. a profile
            // with only Invoice_Standard and DeliveryNote keeps two entries.
            var filteredDoctypeStrings = doctypeStrings.Where(x => standardDoctypes.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
            return filteredDoctypeStrings;
        }

        /// <summary>
        /// With one distinct doctype among the matches its first pair wins; with no matches
        /// recDoctype and ocrItem keep the values the caller passed in. Several distinct doctypes
        /// are logged to the class logger and through WriteLog, then resolved by the tallest OCR
        /// region, then the widest, then the smallest top.
        /// </summary>
        private static void GetRecDoctype(List<DoctypeOcrItemCombination> matchingTypes, ref Doctype recDoctype, ref valreza.AF.Common.PageOcr.OcrItem ocrItem, RecognitionContainer container = null)
        {
            var countUnique = matchingTypes.Select(x => x.Doctype.Id).Distinct().Count();
            if (countUnique == 1)
            {
                var match = matchingTypes.First();
                recDoctype = match.Doctype;
                ocrItem = match.OcrItem;
            }
            else if (countUnique > 1)
            {
                var keywords = string.Join(",", matchingTypes.Select(x => "'" + x.Doctype.DisplayName + "' durch Schlüsselwort '" + x.OcrItem.Text + "'"));
                _log.ErrorFormat(TranslationKeys.Erkennung_Dokumenttyp_nicht_eindeutig_p0, keywords);
                WriteLog(valreza.Translation.TranslationKeys.Erkennung_Dokumenttyp_nicht_eindeutig_p0, keywords, "Error", container);
                // doubled, take the first (on top with the biggest height)

                var match = matchingTypes
                   .OrderByDescending(x => x.OcrItem.Region.Height)
                   .ThenByDescending(x => x.OcrItem.Region.Width)
                   .ThenBy(x => x.OcrItem.Region.Top)
                   .First();

                // E.g. Invoice from an item 40 high and Gutschrift from one 60 high gives
                // Gutschrift; pairs with identical regions, such as one item matched for two
                // standard types, keep list order because OrderByDescending is stable.
                recDoctype = match.Doctype;
                ocrItem = match.OcrItem;
            }
        }
        /// <summary>
        /// Pairs a doctype with the OCR item that matched it; ToString feeds the first-match log
        /// message in GetDoctypeByDoctypeStrings.
        /// </summary>
        private class DoctypeOcrItemCombination
        {
            private valreza.AF.Common.PageOcr.OcrItem _ocrItem;
            private Doctype _doctype;

            public valreza.AF.Common.PageOcr.OcrItem OcrItem
            {
                get { return _ocrItem; }
                set { _ocrItem = value; }
            }

            public Doctype Doctype
            {
                get { return _doctype; }
                set { _doctype = value; }
            }

            public DoctypeOcrItemCombination(Doctype doctype, valreza.AF.Common.PageOcr.OcrItem ocrItem)
            {
                this._doctype = doctype;
                this._ocrItem = ocrItem;
            }

            public override string ToString()
            {
                return string.Format("Doctype: {0}, OCRItem: {1}", _doctype, _ocrItem);
            }
        }

        /// <summary>
        /// Resolves ILogService on each call and forwards the container, message key, entry type
        /// and parameter; a null container is passed through unchanged.
        /// </summary>
        public static void WriteLog(string message, string messageParameter, string logEntryType = "Info", RecognitionContainer recognitionContainer = null)
        {            
            var service =  IoC_Kernel.Kernel.Instance.Get<ILogService>();
            service.WriteLog(recognitionContainer, message, logEntryType, messageParameter);
        }
    }
}
