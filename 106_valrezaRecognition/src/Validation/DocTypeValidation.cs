/*
 * Decides whether a page's document-type result reads CALCULATION, INVOICE, DELIVERY NOTE or
 * CREDIT NOTE, and how plausible that label is. Validate first maps the raw doc-type text through
 * the class regexes. It then weighs the evidence: how many of the gross, net and VAT amounts carry
 * a minus sign (AddMinusCount), keyword hits in the page's OCR text and in the upper band of its
 * lines (FindCreditNote), and the doc-type results already stored for other pages. Each decision
 * goes through SetDoctypeTo, which under OneDoctypePerFile rewrites the stored doc-type result of
 * every page. A finally block then strips the signs from the amount results and adds a minus to
 * them only when the page ends as a credit note.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data.MasterData;
using valreza.Learning.Core;
using valreza.Learning.Domain;
using valreza.Recognition.Improvements;

namespace valreza.Recognition.Validation
{
    /// <summary>
    /// The four regexes are public instance fields, so they can be replaced on a given instance.
    /// All of them are matched with IgnoreCase during normalization.
    /// </summary>
    [Serializable]
    public class DocTypeValidation : ValidationBase
    {
        /// <summary>
        /// Tested first during normalization, so text that matches both this and invoiceRegex
        /// becomes CALCULATION. Example: 'Kostenvoranschlag' matches through 'tenvorans'.
        /// </summary>
        public string calcRegex = @"tenvorans|(o|c)sten.{3,6}schl(a|e)g|Reparaturka(l|i)k|Reparatur.{4,9}tion|Repa.{4,9}kulation|voranschl|kostenvor|stenvoransch|reperatur(kosten)?kalk";
        /// <summary>
        /// The fragments match inside longer words and without the first letter: 'Rechnung' and
        /// 'Sammelrechnung' both hit 'echnung'. Because this is tested before creditRegex,
        /// 'Gutschrift zur Rechnung' normalizes to INVOICE.
        /// </summary>
        public string invoiceRegex = "echnung|rechnu|rechn(\\.|\\,)|nvoic|fa(c|k)tur";
        /// <summary>
        /// Only reached when calcRegex, invoiceRegex and deliveryRegex have all failed.
        /// </summary>
        public string creditRegex = @"utschrif|redit( )?note";
        public string deliveryRegex = @"iefersche";

        /// <summary>
        /// Item name used for this page's doc-type result, for the lookups on other pages, and for
        /// every result created here.
        /// </summary>
        private string FreeFormItemNameForDoctype => "DocType";

        /// <summary>
        /// Every path except the CALCULATION shortcut ends in base.Validate(). The finally block
        /// runs on all paths, so the empty-label cleanup, ForceInvoice and sign handling still
        /// apply after the early returns.
        /// </summary>
        public override ValidationResult Validate()
        {
            RecognitionResult resultGross = null;
            RecognitionResult resultNetCash = null;
            RecognitionResult resultVat = null;
            RecognitionResult resultNetCashFraction = null;
            RecognitionResult resultGrossFraction = null;
            RecognitionResult resultAdditionalFraction = null;
            RecognitionResult resultAdditional2Fraction = null;
            RecognitionResult doctypeCurrentPage = null;

            // Doc-type result for this page. It may be null, and a null result selects the second
            // branch further down, where new results are added.
            doctypeCurrentPage = GetRecognitionResult(FreeFormItemNameForDoctype);
            // The three main amounts feed the minus count. Together with the four fetched below,
            // they are the seven results whose signs the finally block rewrites.
            resultGross = _results.GetResult("Gross", Page);
            resultNetCash = _results.GetResult("NetCash", Page);
            resultVat = _results.GetResult("VAT", Page);

            // These four results are used only for sign handling in the finally block, not for any
            // decision.
            resultNetCashFraction = _results.GetResult("NetCash2", Page);
            resultGrossFraction = _results.GetResult("VAT2", Page);
            resultAdditionalFraction = _results.GetResult("AddCost1", Page);
            resultAdditional2Fraction = _results.GetResult("AddCost2", Page);
            try
            {
                // Normalization runs only when an improvement object is set and
                // ImproveAndNormalize is on. Otherwise the doc-type text is judged exactly as
                // recognized.
                if (Improvement != null && ImproveAndNormalize)
                {
                    var i = (IImprove)Improvement;

                    i.PreSetRecognitionObjects(this);
                    i.Improve();
                    i.PostSetRecognitionObjects(this);

                    // The first matching regex wins, in the order calculation, invoice, delivery
                    // note, credit note. Text that matches none keeps its raw value.
                    if (doctypeCurrentPage != null)
                    {
                        if (Regex.IsMatch(doctypeCurrentPage.Text, calcRegex, RegexOptions.IgnoreCase))
                        {
                            doctypeCurrentPage.Text = "CALCULATION";
                        }
                        else if (Regex.IsMatch(doctypeCurrentPage.Text, invoiceRegex, RegexOptions.IgnoreCase))
                        {
                            doctypeCurrentPage.Text = "INVOICE";
                        }
                        else if (Regex.IsMatch(doctypeCurrentPage.Text, deliveryRegex, RegexOptions.IgnoreCase))
                        {
                            doctypeCurrentPage.Text = "DELIVERY NOTE";
                        }
                        else if (Regex.IsMatch(doctypeCurrentPage.Text, creditRegex, RegexOptions.IgnoreCase))
                        {
                            doctypeCurrentPage.Text = "CREDIT NOTE";
                        }
                    }
                }
                // Outside the InvoiceCheck profile, a CALCULATION page is accepted as valid at
                // once and skips every rule below. A null Configuration or Profile also counts as
                // outside the profile.
                if (Configuration?.Profile?.Name != "InvoiceCheck")
                {
                    if (doctypeCurrentPage != null)
                    {
                        if (doctypeCurrentPage.Text == "CALCULATION")
                        {
                            doctypeCurrentPage.Valid = true;
                            // The method returns this new succeeded result instead of
                            // base.Validate(). The finally block still runs, and since the label
                            // is CALCULATION, the amounts end up unsigned.
                            var result = new ValidationResult();
                            result.Succeed = true;
                            return result;
                        }
                    }
                }

                // Counts how many of gross, net and VAT carry a sign in their linked OCR text,
                // from 0 to 3. m keeps the gross share alone (0 or 1) for the rules that need the
                // gross amount itself to be signed.
                int minusCount = 0;
                var m = AddMinusCount(resultGross);
                minusCount += m;
                minusCount += AddMinusCount(resultNetCash);
                minusCount += AddMinusCount(resultVat);

                // A missing gross result counts as not valid.
                var grossIsValid = false;
                if (resultGross != null && resultGross.Valid)
                {
                    grossIsValid = true;
                }

                // Only the exact labels INVOICE and CREDIT NOTE on other pages count, so raw,
                // unmapped text on those pages is ignored.
                bool foundCreditNoteOnOtherPage = false;
                bool foundInvoiceOnOtherPage = false;
                // ocrResults holds a reader for each page, and only pages other than the current
                // one are inspected here.
                foreach (SinglePageResultReader page in ocrResults)
                {
                    if (page.Page != Page)
                    {
                        var doctypeResult = _results.GetResult(FreeFormItemNameForDoctype, page.Page);

                        if (doctypeResult != null && doctypeResult.Text == "INVOICE")
                        {
                            foundInvoiceOnOtherPage = true;
                        }
                        if (doctypeResult != null && doctypeResult.Text == "CREDIT NOTE")
                        {
                            foundCreditNoteOnOtherPage = true;
                        }
                    }
                }

                // Reader for this page. If it or its FullText is null, every keyword flag below
                // stays false and every item stays null.
                var currentPage = ocrResults.GetPage(Page);

                bool foundCreditNote = false;
                bool foundInvoice = false;

                bool foundCreditNoteWord = false;
                bool foundCreditWord = false;
                bool foundDefectWord = false;
                bool foundNoteWord = false;

                OcrItem creditNoteItem = null;
                OcrItem invoiceItem = null;
                OcrItem defectItem = null;
                OcrItem creditItem = null;
                OcrItem noteItem = null;

                if (currentPage != null && currentPage.FullText != null)
                {
                    // Credit-note phrases followed by a connector word, including umlaut spellings
                    // as OCR may produce them. This sets foundCreditNoteWord.
                    const string pattern = "(utschrift ((f(u|ue|ü))|zu))|(ausgleich f(u|ü|uw)r)";
                    var m2 = Regex.Match(currentPage.FullText, pattern, RegexOptions.IgnoreCase);

                    foundCreditNoteWord = m2.Success;
                    if (m2.Success)
                    {
                        // Looks up OCR items for the lowercased match, passing a lowercasing
                        // function for the item side. The first returned item becomes the anchor.
                        var creditItems = currentPage.GetItemsForText(m2.Value.ToLower(), (string s) => { return s.ToLower(); });
                        if (creditItems != null && creditItems.Count > 0)
                        {
                            creditNoteItem = creditItems.ElementAt(0);
                        }
                    }
                }
                // This call reassigns creditNoteItem, replacing any item picked above. It ends up
                // null unless a credit phrase is found in the upper band of the page.
                if (currentPage != null && currentPage.FullText != null)
                {
                    foundCreditNote = FindCreditNote(currentPage, out creditNoteItem);
                }

                if (currentPage != null && currentPage.FullText != null)
                {
                    // A plain substring, so longer words that contain 'credit' count too. Each
                    // rule that uses this flag also requires signed amounts.
                    const string pattern = "credit";
                    var m2 = Regex.Match(currentPage.FullText, pattern, RegexOptions.IgnoreCase);

                    foundCreditWord = m2.Success;
                    if (m2.Success)
                    {
                        var creditItems = currentPage.GetItemsForText(m2.Value.ToLower(), (string s) => { return s.ToLower(); });
                        if (creditItems != null && creditItems.Count > 0)
                        {
                            creditItem = creditItems.ElementAt(0);
                        }
                    }
                }
                if (currentPage != null && currentPage.FullText != null)
                {
                    // Return, defect, complaint and cancellation terms. Together with a signed
                    // gross or a credit phrase they push the page toward CREDIT NOTE, and in the
                    // branch without a result they block the first invoice rule.
                    const string patternDefect = "r.cksendung|defekt|fehlerhaft|r(ü|u)ckwaren|R.cklieferung|retour|defekt|reklamation|falschlieferung|storno|stornierung";
                    var m3 = Regex.Match(currentPage.FullText, patternDefect, RegexOptions.IgnoreCase);

                    foundDefectWord = m3.Success;
                    if (m3.Success)
                    {
                        var crediDefectItems = currentPage.GetItemsForText(m3.Value.ToLower(), (string s) => { return s.ToLower(); });
                        if (crediDefectItems != null && crediDefectItems.Count > 0)
                        {
                            defectItem = crediDefectItems.ElementAt(0);
                        }
                    }
                }
                if (currentPage != null && currentPage.FullText != null)
                {
                    // Used only when two or more amounts are signed and gross is one of them, and
                    // noteItem serves as the last fallback anchor there.
                    const string pattern = "note";
                    var m2 = Regex.Match(currentPage.FullText, pattern, RegexOptions.IgnoreCase);

                    foundNoteWord = m2.Success;
                    if (m2.Success)
                    {
                        var noteItems = currentPage.GetItemsForText(m2.Value.ToLower(), (string s) => { return s.ToLower(); });
                        if (noteItems != null && noteItems.Count > 0)
                        {
                            noteItem = noteItems.ElementAt(0);
                        }
                    }
                }
                if (currentPage != null && currentPage.FullText != null)
                {
                    // Invoice evidence. 'rech' matches any word that contains it, for example
                    // 'Rechnung' or 'berechnet'.
                    const string pattern = @"rech|invoice|inv\.|bitte( )?zahlen|payable( )?upon|facture";
                    var m2 = Regex.Match(currentPage.FullText, pattern, RegexOptions.IgnoreCase);

                    foundInvoice = m2.Success;
                    if (m2.Success)
                    {
                        var invoiceItems = currentPage.GetItemsForText(m2.Value.ToLower(), (string s) => { return s.ToLower(); });
                        if (invoiceItems != null && invoiceItems.Count > 0)
                        {
                            invoiceItem = invoiceItems.ElementAt(0);
                        }
                    }
                }

                // Doc-type result of page 1, not of the current page. It can force isCalc, copy a
                // CREDIT NOTE label onto this page, and, when it reads INVOICE, block the final
                // credit-note fallback.
                var currentResult = _results.GetResult(FreeFormItemNameForDoctype, 1);
                var isHeader = false;
                // isHeader skips the keyword rule block in both branches. In the branch without a
                // result, the three rules after that block still run.
                if (KeywordAnalyzer != null
                    && KeywordAnalyzer.ContainsKey("Hesteller"))
                {
                    isHeader = true;
                }
                else if (FindMainScriptProcessor().ScriptName == "Page Classification")
                {
                    isHeader = true;
                }

                if (doctypeCurrentPage != null)
                {
                    // The validity starts as Invalid. Only the SetDoctypeTo calls below change it,
                    // and the final fallback checks whether it is still Invalid.
                    doctypeCurrentPage.Validity = new ValidityContainer(ValidityState.Invalid, ValiditySource.Other, MatchingValidity.None);
                    // isCalc also becomes true when page 1 is a calculation, which skips the
                    // keyword rule block for this page.
                    var isCalc = doctypeCurrentPage.Text == "CALCULATION";
                    if (currentResult != null
                        && currentResult.Text == "CALCULATION")
                    {
                        isCalc = true;
                    }

                    // Takes over page 1's credit-note label together with its OCR anchor, page and
                    // region.
                    if (currentResult != null
                        && currentResult.Text == "CREDIT NOTE")
                    {
                        doctypeCurrentPage.LinkedOcrItem = currentResult.LinkedOcrItem;
                        doctypeCurrentPage.Page = currentResult.Page;
                        doctypeCurrentPage.Region = currentResult.Region;
                        doctypeCurrentPage.Text = "CREDIT NOTE";
                    }
                    // A clean invoice: labeled INVOICE, no signed amount, and no credit phrase
                    // from either credit scan. It returns at once, so no later rule can relabel
                    // it, though the finally block still runs.
                    if (doctypeCurrentPage.Text == "INVOICE" && !foundCreditNoteWord && minusCount == 0 && !foundCreditNote)
                    {
                        SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, doctypeCurrentPage);
                        return base.Validate();
                    }
                    else if (minusCount == 0 && doctypeCurrentPage.Text == "INVOICE" && !foundCreditNote)
                    {
                        // Reached only when the first scan saw a credit phrase that the upper-band
                        // search did not. The invoice is then made Plausible if gross is valid or
                        // if all three main amounts exist. Otherwise it stays Invalid.
                        if (resultGross != null
                            && resultGross.Valid)
                        {
                            SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, doctypeCurrentPage);
                        }
                        if (resultNetCash != null
                                 && resultGross != null
                                 && resultVat != null)
                        {
                            SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, doctypeCurrentPage);
                        }
                    }

                    // Signed amounts confirm an existing CREDIT NOTE label.
                    if (minusCount > 0 && doctypeCurrentPage.Text == "CREDIT NOTE")
                    {
                        SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem, doctypeCurrentPage);
                    }
                    // A CREDIT NOTE label on another page plus any signed amount turns this page
                    // into a credit note, even from INVOICE.
                    if (minusCount > 0 & foundCreditNoteOnOtherPage)
                    {
                        SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, doctypeCurrentPage);
                    }
                    // Example: gross '-119,00' and net '-100,00' give minusCount 2 and m 1. If
                    // 'note' appears on the page, the page becomes a Plausible CREDIT NOTE
                    // anchored on the first non-null of creditNoteItem, creditItem and noteItem.
                    // Without 'credit' or 'note' it becomes CREDIT NOTE but stays Invalid.
                    if (minusCount > 1 && doctypeCurrentPage.Text != "CREDIT NOTE")
                    {
                        if (foundCreditWord || (m == 1 & foundNoteWord))
                        {
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem ?? creditItem ?? noteItem, doctypeCurrentPage);
                        }
                        else
                        {
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Invalid, ValiditySource.Other, MatchingValidity.None), null, doctypeCurrentPage);
                        }
                    }

                    // Wandle Gutschrift in MetricCheck um, wenn in der Gutschrift Schlüsselwörter wie 'Gutschrift' enthalten sind
                    if (doctypeCurrentPage.Text == "CREDIT NOTE" & foundCreditNote)
                    {
                        // Re-anchors the result on the credit phrase found in the upper band.
                        SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem, doctypeCurrentPage);
                    }

                    // Keyword rules, skipped for calculations (on this page or page 1) and for
                    // header pages. A later matching rule overrides the label set by an earlier
                    // one.
                    if (!isCalc & !isHeader)
                    {
                        // A valid gross plus an INVOICE label elsewhere makes this page an
                        // invoice, even if an earlier rule chose credit note. The rules below can
                        // still switch it back.
                        if (grossIsValid && foundInvoiceOnOtherPage)
                        {
                            SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), invoiceItem, doctypeCurrentPage);
                        }

                        // Needs invoice words, a valid gross, and no credit evidence on this page
                        // or any other page.
                        if (grossIsValid && foundInvoice && !foundCreditNote && doctypeCurrentPage.Text != "CREDIT NOTE" && !foundCreditNoteOnOtherPage)
                        {
                            SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), invoiceItem, doctypeCurrentPage);
                        }


                        // Runs after the invoice rules, so it acts only when the label is not
                        // INVOICE at this point.
                        if (grossIsValid && foundCreditNote && doctypeCurrentPage.Text != "INVOICE")
                        {
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem, doctypeCurrentPage);
                        }

                        if (!foundInvoice && foundCreditNote && doctypeCurrentPage.Text == "CREDIT NOTE" && grossIsValid)
                        {
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem, doctypeCurrentPage);
                        }
                        // All three main amounts signed and 'credit' somewhere on the page.
                        if (minusCount > 2 & foundCreditWord)
                        {
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem ?? creditItem, doctypeCurrentPage);
                        }
                        // With all three main amounts signed, no keyword is needed here.
                        if (minusCount == 3 && m == 1)
                        {
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, doctypeCurrentPage);
                        }

                        if (foundCreditNote && foundDefectWord)
                        {
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem, doctypeCurrentPage);
                        }

                        if (foundCreditNote && foundCreditNoteWord)
                        {
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem, doctypeCurrentPage);
                        }

                        // Fallback when a credit phrase was found in the upper band but no rule
                        // made the page Plausible. Unless page 1 reads INVOICE, the label becomes
                        // CREDIT NOTE while the Invalid validity is kept.
                        if (doctypeCurrentPage.Validity.State == ValidityState.Invalid & foundCreditNote)
                        {
                            if (currentResult == null
                                || currentResult.Text != "INVOICE")
                            {
                                SetDoctypeTo("CREDIT NOTE", doctypeCurrentPage.Validity, null, doctypeCurrentPage);
                            }
                        }
                    }
                }
                else
                {
                    // No doc-type result exists for this page, so the rules here pass null to
                    // SetDoctypeTo. That method then touches stored results only under
                    // OneDoctypePerFile, so some rules first add a new FreeForm result for it to
                    // update.
                    var isCalc = currentResult != null
                                 && currentResult.Text == "CALCULATION";

                    if (!isHeader)
                    {
                        // The strongest invoice case: nothing signed, no credit or defect evidence
                        // here or on other pages, and a valid gross.
                        if (minusCount == 0 && !foundCreditNote && !foundCreditNoteOnOtherPage && grossIsValid && !foundDefectWord && !isCalc)
                        {
                            SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, null);
                        }

                        // With nothing signed, an invoice label on another page is taken over if
                        // gross is valid or if all three main amounts exist.
                        if (minusCount == 0 && foundInvoiceOnOtherPage && !isCalc)
                        {
                            if (resultGross != null
                                && resultGross.Valid)
                            {
                                SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, null);
                            }
                            if (resultNetCash != null
                                     && resultGross != null
                                     && resultVat != null)
                            {
                                SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, null);
                            }
                        }


                        // Wandle eine Credit Note in "MetricCheck" um, wenn ein Vermerk eine Creditnote in einem der anderen Seiten gefunden wird.
                        if (minusCount > 0 & foundCreditNoteOnOtherPage && !isCalc)
                        {
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, null);
                        }

                        // This adds a new credit-note result and returns early. It is fetched as
                        // below, so the finally block still makes the amounts negative.
                        if (minusCount >= 2 & foundCreditWord && LCID != 1031 && !isCalc)
                        {
                            var result = new RecognitionResult(RecognitionSource.FreeForm);
                            result.Text = "CREDIT NOTE";
                            result.Page = Page;
                            result.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None);
                            result.ItemName = FreeFormItemNameForDoctype;
                            _results.AddResult(result, false);
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditItem, null);
                            doctypeCurrentPage = _results.GetResult(FreeFormItemNameForDoctype, Page);
                            return base.Validate();
                        }
                        // A credit label on another page plus a credit phrase in this page's upper
                        // band, anchored on that phrase.
                        if (foundCreditNoteOnOtherPage & foundCreditNote && !isCalc)
                        {
                            SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem, null);
                        }
                        if (grossIsValid && foundInvoiceOnOtherPage && !isCalc)
                        {
                            SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, null);
                        }

                        // One signed amount is still allowed here. The new INVOICE result is added
                        // before SetDoctypeTo so that a stored result exists to relabel and anchor
                        // on invoiceItem.
                        if (grossIsValid && foundInvoice && !foundCreditNote && !foundCreditNoteOnOtherPage && minusCount < 2 && !foundDefectWord && !isCalc)
                        {
                            var resultInvoice = new RecognitionResult(RecognitionSource.FreeForm);
                            resultInvoice.Text = "INVOICE";
                            resultInvoice.Page = Page;
                            resultInvoice.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None);
                            resultInvoice.ItemName = FreeFormItemNameForDoctype;

                            _results.AddResult(resultInvoice, false);
                            SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), invoiceItem, null);
                        }
                    }

                    // This rule and the next two run even for header pages and calculations, and
                    // each adds a CREDIT NOTE result for this page.
                    if (minusCount == 3 && m == 1)
                    {
                        var result = new RecognitionResult(RecognitionSource.FreeForm);
                        result.Text = "CREDIT NOTE";
                        result.Page = Page;
                        result.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None);
                        result.ItemName = FreeFormItemNameForDoctype;
                        _results.AddResult(result, false);

                        SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, null);
                    }

                    // A signed gross plus a defect term is enough, whatever the other amounts
                    // show.
                    if (m == 1 & foundDefectWord)
                    {
                        var result = new RecognitionResult(RecognitionSource.FreeForm);
                        result.Text = "CREDIT NOTE";
                        result.Page = Page;
                        result.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None);
                        result.ItemName = FreeFormItemNameForDoctype;
                        _results.AddResult(result, false);

                        // Anchored on the credit phrase if one was found, otherwise on the defect
                        // term.
                        SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem ?? defectItem, null);
                    }
                    if (foundCreditNote && foundDefectWord)
                    {
                        var result = new RecognitionResult(RecognitionSource.FreeForm);
                        result.Text = "CREDIT NOTE";
                        result.Page = Page;
                        result.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None);
                        result.ItemName = FreeFormItemNameForDoctype;
                        _results.AddResult(result, false);

                        SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem ?? defectItem, null);
                    }
                    if (foundCreditNote && foundCreditNoteWord)
                    {
                        var result = new RecognitionResult(RecognitionSource.FreeForm);
                        result.Text = "CREDIT NOTE";
                        result.Page = Page;
                        result.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None);
                        result.ItemName = FreeFormItemNameForDoctype;
                        _results.AddResult(result, false);

                        SetDoctypeTo("CREDIT NOTE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), creditNoteItem, null);
                    }
                }
                // Picks up a result added above, so the finally block can clean it up and decide
                // the signs. It stays null when nothing was added.
                if (doctypeCurrentPage == null)
                {
                    doctypeCurrentPage = _results.GetResult(FreeFormItemNameForDoctype, Page);
                }
            }
            finally
            {
                // An empty label is removed from the result store. The local reference remains, so
                // the checks below still see it with its empty text.
                if (doctypeCurrentPage != null
                    && doctypeCurrentPage.Text == "")
                {
                    _results.RemoveResult(doctypeCurrentPage.ItemName, doctypeCurrentPage.Page);
                }

                // ForceInvoice overrides every decision above, including the CALCULATION shortcut.
                if (Configuration != null && Configuration.ForceInvoice)
                {
                    if (doctypeCurrentPage != null)
                    {
                        SetDoctypeTo("INVOICE", new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None), null, null);
                        // The label is also written directly, because SetDoctypeTo changes text
                        // only under OneDoctypePerFile.
                        doctypeCurrentPage.Text = "INVOICE";
                        doctypeCurrentPage.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None);
                    }
                    else
                    {
                        // No doc-type result exists, so a Plausible INVOICE result is added for
                        // this page.
                        var result = new RecognitionResult(RecognitionSource.FreeForm);
                        result.Text = "INVOICE";
                        result.Page = Page;
                        result.ItemName = FreeFormItemNameForDoctype;
                        result.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.Other, MatchingValidity.None);
                        _results.AddResult(result, false);
                    }
                }

                // All seven amounts are stripped first, so a sign is applied only once. Non-credit
                // pages end unsigned, and credit pages end with one leading minus: '119,00-'
                // becomes '-119,00'.
                RemoveMinus(resultGross);
                RemoveMinus(resultNetCash);
                RemoveMinus(resultNetCashFraction);
                RemoveMinus(resultVat);
                RemoveMinus(resultGrossFraction);
                RemoveMinus(resultAdditionalFraction);
                RemoveMinus(resultAdditional2Fraction);

                if (doctypeCurrentPage != null
                    && doctypeCurrentPage.Text == "CREDIT NOTE")
                {
                    SetMinus(resultGross);
                    SetMinus(resultNetCash);
                    SetMinus(resultNetCashFraction);
                    SetMinus(resultVat);
                    SetMinus(resultGrossFraction);
                    SetMinus(resultAdditionalFraction);
                    SetMinus(resultAdditional2Fraction);
                }
            }

            return base.Validate();
        }

        /// <summary>
        /// Searches only the upper part of the page. The cut-off is ImageHeight / 100 * 38, so a
        /// 1000-pixel-high image gives 380. The loop returns false at the first line whose top is
        /// at or below the cut-off, so the order of OcrLines decides which lines are checked. It
        /// returns true on the first matching line even when no OCR item is found, in which case i
        /// stays null.
        /// </summary>
        private bool FindCreditNote(SinglePageResultReader reader, out OcrItem i)
        {
            i = null;
            var ydivide = reader.ImageHeight / 100 * 38;

            foreach (var ocrLine in reader.OcrLines)
            {
                if (ocrLine.Region.Top < ydivide)
                {
                    // Credit-note and cancellation phrases, including single-letter OCR variants
                    // such as 'gulschrift'.
                    const string pattern = @"gu(t|l)schr.ft|credit( )?note|gutgeschr|tax credit|rechnung storno|storno( )?rechnung";
                    var m2 = Regex.Match(ocrLine.Text, pattern, RegexOptions.IgnoreCase);

                    if (m2.Success)
                    {
                        // The first item found for the lowercased match becomes the anchor.
                        var creditItems = ocrLine.GetItemsForText(m2.Value.ToLower(), (string s) => { return s.ToLower(); } );
                        if (creditItems != null && creditItems.Count > 0)
                        {
                            i = creditItems.ElementAt(0);
                        }

                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the validity on the given result whenever it is not null. Text, anchor and validity
        /// of the stored results change only under OneDoctypePerFile, where every page's doc-type
        /// result receives the same text and validity. Configuration must be set here, because this
        /// method reads OneDoctypePerFile without a null check.
        /// </summary>
        private void SetDoctypeTo(string text, ValidityContainer validity, OcrItem ocrItem, RecognitionResult doctypeCurrentPage)
        {
            if (doctypeCurrentPage != null)
            {
                doctypeCurrentPage.Validity = validity;
            }

            if (Configuration.OneDoctypePerFile)
            {
                foreach (SinglePageResultReader page in ocrResults)
                {
                    RecognitionResult docType = _results.GetResult(FreeFormItemNameForDoctype, page.Page);
                    if (docType != null)
                    {
                        // A result that is being relabeled loses its old region, unless an OCR
                        // item supplies a new region and page just below.
                        if (docType.Text != text)
                        {
                            docType.Region = Rectangle.Empty;
                        }

                        // Schlüsselwort zuweisen
                        if (ocrItem != null)
                        {
                            docType.LinkedOcrItem = ocrItem;
                            docType.Region = ocrItem.Region;
                            docType.Page = ocrItem.Page;
                        }

                        docType.Text = text;
                        docType.Validity = validity;
                    }
                }
            }
        }

        /// <summary>
        /// Returns 1 when the linked OCR text starts with a minus, as in '-119,00', or ends with
        /// one, as in '119,00-'. Otherwise it returns 0, as for '119,00' or a missing result or OCR
        /// item.
        /// </summary>
        private int AddMinusCount(RecognitionResult result)
        {
            if (result != null && result.LinkedOcrItem != null)
            {
                string text = result.LinkedOcrItem.Text;

                if (Regex.IsMatch(text, @"^\-"))
                {
                    return 1;
                }

                // A trailing '--' after a comma or point, as in '50,--', is not counted, while a
                // single trailing minus, as in '50,00-', is. A leading minus is checked first, so
                // '-50,--' still counts.
                if (Regex.IsMatch(text, @"\-$"))
                {
                    if (text.EndsWith(",--") || text.EndsWith(".--"))
                    {
                    }
                    else
                    {
                        return 1;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Prefixes one minus. Validate strips all signs before calling this, so a value never gets
        /// two.
        /// </summary>
        private void SetMinus(RecognitionResult result)
        {
            if (result != null)
            {
                result.Text = "-" + result.Text;
            }
        }

        /// <summary>
        /// Removes every leading and trailing minus: '-119,00' and '119,00-' both become '119,00'.
        /// Characters inside the text are kept.
        /// </summary>
        private void RemoveMinus(RecognitionResult result)
        {
            if (result != null)
            {
                result.Text = result.Text.TrimEnd('-').TrimStart('-');
            }
        }
    }
}
