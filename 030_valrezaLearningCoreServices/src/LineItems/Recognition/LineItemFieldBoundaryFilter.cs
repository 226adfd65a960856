/*
 * Removes line-item rows whose position collides with header or footer fields that were already
 * recognised on the document. Initialize reads a profile switch and resolves three field-name
 * lists through IFieldService, then adds field names named in profile settings. RemoveBadRows
 * filters both the complete and the incomplete rows of a LearningRowContainer in three passes. The
 * first pass is a line-overlap test against final, page and supplier results. The other two are
 * positional tests against learning results for the fields in the above and below lists. Run
 * Initialize first, or RemoveBadRows works with the unresolved default lists.
 */
namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.Tools;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.Entities.Recognition.Results;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;

    /// <summary>
    /// Instances keep state between calls: Initialize changes the three name lists in place, and
    /// RemoveBadRows reads them.
    /// </summary>
    public class LineItemFieldBoundaryFilter
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// FieldNames for LineItemFieldBoundaryFilter
        /// </summary>
        /// <remarks>Felder, die im Bereich der Tabelle gefunden werden, aber nicht zu dieser Tabelle gehören 
        /// sollen gefiltert werden. Siehe hierzu auch Fall 25356.</remarks>
        private readonly List<string> _fieldNamesToCheck = new List<string>()
            { "BillCompany", "BillZipCode", "BillCity", "BillStreet", "BillCompany3", "BillZipCode3", "BillCity3", "BillStreet3", "BankCode1", "AccountNo1", "BankCode2", "AccountNo2", "BankCode3", "AccountNo3", "BillPhoneNo", "BillFaxNo", "TaxNo", "SalesTaxNo", "Laufleistung", "Erste Zulassung", "Annahmedatum", "Hersteller", "Summe Ersatzteile", "Summe Lohnkosten", "NetCash", "Brutto", "19-Prozent-Steuer", "7-Prozent-Steuer", "AT-Steuer", "Summe Kulanz", "Summe Rabatt", "Summe Auslagen", "TaxRate", "VIN","SummeNetto19", "SummeNetto7", "Fahrzeugtyp" };

        /// <summary>
        /// Field Names für den Below Check, Achtung where Resource = learning und.Exported = true
        /// </summary>
        private readonly List<string> _runBelowCheck = new List<string>()
            { "NetCash", "NetTotal", "SummeNetto19", "Net", "Net2", "Net3", "Brutto", "Gross", "19-Prozent-Steuer", "VAT", "VAT2", "VAT3" };
        
        /// <summary>
        /// Field Names für den Above Check, Achtung where Resource = learning und.Exported = true
        /// </summary>
        private readonly List<string> _runAboveCheck = new List<string>()
            { "InvoiceNo", "InvoiceNumber", "InvoiceDate", "InvoiceDate", "Auftragsnummer", "KFZ Kennzeichen", "Erste Zulassung", "Annahmedatum", "Hersteller" };

        /// <summary>
        /// Set only by Initialize and false until then. When true, Initialize leaves the lists as
        /// declared and RemoveBadRows returns without touching the container.
        /// </summary>
        private bool _lineItemFieldBoundaryFilterDisabled = false;

        public void Initialize(IFieldService fieldService, Profile profile)
        {
            if (fieldService == null) throw new ArgumentNullException("fieldService");
            if (profile == null) throw new ArgumentNullException("profile");

            // A profile without this setting yields false, so filtering is on by default.
            _lineItemFieldBoundaryFilterDisabled = profile.GetCustomSettingValue(ProfileCustomSettingConstants.LineItemFieldBoundaryFilterDisabled, false);

            if (!_lineItemFieldBoundaryFilterDisabled)
            {
                // Each call changes only the list it is given, so these three calls do not affect
                // one another.
                AddFieldsForCheck(fieldService, profile, _runAboveCheck, ProfileCustomSettingConstants.LineItemFieldBoundaryFilter4AboveCheck);
                AddFieldsForCheck(fieldService, profile, _runBelowCheck, ProfileCustomSettingConstants.LineItemFieldBoundaryFilter4BelowCheck);
                AddFieldsForCheck(fieldService, profile, _fieldNamesToCheck, ProfileCustomSettingConstants.LineItemFieldBoundaryFilter2Check);
            }
        }

        /// <summary>
        /// Resolves each name in the list against IFieldService. A name that GetField finds stays
        /// as it is. A name it does not find is removed after the loop, but only after it has been
        /// tried as an internal name, whose field Name is appended if found. Finally the internal
        /// names from the given profile setting are resolved the same way and appended.
        /// </summary>
        private void AddFieldsForCheck(IFieldService fieldService, Profile profile, List<string> fieldNameCheckList, string settingName)
        {
            var internalNamesForFieldChecks = profile.GetCustomSettingValues(settingName);

            var notFound = new List<string>();

            // Iterates a copy because AddFieldForCheck may append to fieldNameCheckList inside the
            // loop, which would otherwise invalidate the enumerator.
            foreach (string fieldName in fieldNameCheckList.ToList())
            {
                Field field = fieldService.GetField(fieldName);

                if (field == null)
                {
                    _log.DebugFormat("FieldName: {0} not found for BoundaryFilter!", fieldName);

                    notFound.Add(fieldName);

                    // Falls back to treating the unknown name as an internal name. On success the
                    // resolved field's Name is appended to the list, while the unknown name is
                    // still queued for removal.
                    if (!AddFieldForCheck(fieldService, fieldNameCheckList, fieldName))
                        _log.DebugFormat("InternalFieldName: {0} not found for BoundaryFilter!", fieldName);
                }
            }

            // Unknown names are removed only here, after the loop, so the iteration above sees
            // every original entry.
            fieldNameCheckList.RemoveAll(notFound.Contains);

            // Felder mit den Internen Namen hinzufügen
            foreach (var internalName in internalNamesForFieldChecks)
            {
                // Names from the profile setting are internal names only; there is no display-name
                // lookup for them.
                if (!AddFieldForCheck(fieldService, fieldNameCheckList, internalName))
                    _log.DebugFormat("InternalFieldName: {0} not found for BoundaryFilter!", internalName);
            }
        }

        /// <summary>
        /// Returns true whenever the internal name resolves, even if the field's Name was already
        /// in the list. In that case nothing is added, so the list never gains duplicates through
        /// this path.
        /// </summary>
        private bool AddFieldForCheck(IFieldService fieldService, List<string> fieldNameCheckList, string internalName)
        {
            Field field = fieldService.GetFieldByInternalName(internalName);

            if (field != null)
            {
                if (!fieldNameCheckList.Contains(field.Name))
                    fieldNameCheckList.Add(field.Name);

                return true;
            }

            return false;
        }

        /// <summary>
        /// The page argument feeds only the above and below checks. The overlap check takes the
        /// page from each cell's OcrItem instead. A null container or document leaves everything
        /// unchanged, and a null row collection is skipped.
        /// </summary>
        public void RemoveBadRows(LearningRowContainer learningRowContainer, int page, RecognitionDocument recognitionDocument)
        {
            if (_lineItemFieldBoundaryFilterDisabled)
                return;

            // Returns early when either DebugTools check holds, so no row is filtered there.
            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.AK) || DebugTools.PrivatePC)
                return;

            if (learningRowContainer != null && recognitionDocument != null)
            {
                // Collected once and shared by both row collections. These lists still hold
                // results from all pages; the kick-out methods narrow them to the given page.
                List<RecognitionResult> recognitionResultsForBelowCheck = GetTrainedResults(_runBelowCheck, recognitionDocument);
                List<RecognitionResult> recognitionResultsForAboveCheck = GetTrainedResults(_runAboveCheck, recognitionDocument);

                if (learningRowContainer.CompleteRows != null)
                {
                    // Order of passes: overlap with known field lines first, then the above check,
                    // then the below check. Each pass only sees rows the previous one kept, and
                    // the filtered list replaces the container's collection.
                    List<LearningRowResult2> learningRowsWithoutIntersection = learningRowContainer.CompleteRows.Where(c => !IntersectsWithRecognitionResult(c, recognitionDocument)).ToList();
                    learningRowsWithoutIntersection = learningRowsWithoutIntersection.Where(c => !KickOutForAboveCheck(c, recognitionResultsForAboveCheck, page)).ToList();
                    learningRowsWithoutIntersection = learningRowsWithoutIntersection.Where(c => !KickOutForBelowCheck(c, recognitionResultsForBelowCheck, page)).ToList();
                    learningRowContainer.CompleteRows = learningRowsWithoutIntersection;
                }
                
                if (learningRowContainer.NotCompleteRows != null)
                {
                    // Incomplete rows go through the same three passes as the complete rows.
                    List<LearningRowResult2> learningRowsWithoutIntersection = learningRowContainer.NotCompleteRows.Where(c => !IntersectsWithRecognitionResult(c, recognitionDocument)).ToList();
                    learningRowsWithoutIntersection = learningRowsWithoutIntersection.Where(c => !KickOutForAboveCheck(c, recognitionResultsForAboveCheck, page)).ToList();
                    learningRowsWithoutIntersection = learningRowsWithoutIntersection.Where(c => !KickOutForBelowCheck(c, recognitionResultsForBelowCheck, page)).ToList();
                    learningRowContainer.NotCompleteRows = learningRowsWithoutIntersection;
                }
            }
        }

        /// <summary>
        /// Wenn ein exportiertes Feld unterhalb (als X byLearning + 0.1 definiert) des Boxes der Learning-Tabllen steht dann ist diese Zeile von dieser Tabelle fehlerhaft.
        /// </summary>
        private bool KickOutForBelowCheck(LearningRowResult2 rowResult, List<RecognitionResult> results, int currentPage)
        {
            if (rowResult == null)
                throw new ArgumentNullException(nameof(rowResult));

            if (results == null || results.Count == 0)
                return false;

            if (results.Any())
            {
                // Only results on currentPage count. Rows from an earlier page are kept, while
                // rows on a later page are still compared against this page's coordinates.
                results = results.Where(c => c.Page == currentPage).ToList();

                if (results.Any())
                {
                    if (rowResult.Page < currentPage)
                        return false;

                    // The row is dropped if its bottom edge lies below the highest centre point of
                    // any below-check field. Example: centres at Y 900 and 1200 give min 900, so a
                    // row with Bottom 950 is removed and one with Bottom 850 is kept.
                    int min = results.Min(c => c.Region.GetCenterPoint().Y);
                    int top = rowResult.Region.Bottom;

                    if (top > min)
                    {
                        _log.InfoFormat("Zeile {0} wurde entfernt! Da Felder unterhalb stehen", rowResult.ToString());
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Mirror of the below check, using the row's top edge and the lowest field centre. A null
        /// row throws; a null or empty result list keeps the row.
        /// </summary>
        private bool KickOutForAboveCheck(LearningRowResult2 rowResult, List<RecognitionResult> results, int currentPage)
        {
            if (rowResult == null)
                throw new ArgumentNullException(nameof(rowResult));

            if (results == null || results.Count == 0)
                return false;

            if (results.Any())
            {
                results = results.Where(c => c.Page == currentPage).ToList();

                if (results.Any())
                {
                    if (rowResult.Page < currentPage)
                        return false;

                    // Example: field centres at Y 150 and 300 give max 300, so a row with Top 280
                    // is removed and one with Top 320 is kept.
                    int max = results.Max(c => c.Region.GetCenterPoint().Y);
                    int top = rowResult.Region.Top;

                    if (top < max)
                    {
                        _log.InfoFormat("Zeile {0} wurde entfernt! Da Felder über dieser stehen", rowResult.ToString());
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Scans every page's result lists for each name in turn and keeps only results whose
        /// RecognitionSource counts as learning. If Pages is null the list stays empty, so neither
        /// positional check can remove a row. Null pages and null result lists are skipped.
        /// </summary>
        private List<RecognitionResult> GetTrainedResults(List<string> fieldNamesForResults, RecognitionDocument document)
        {
            List<RecognitionResult> results = new List<RecognitionResult>();

            foreach (string fieldName in fieldNamesForResults)
            {
                // learning results
                if (document.Pages == null) continue;
                foreach (RecognitionPage page in document.Pages.Values)
                {
                    if (page == null)
                        continue;

                    foreach (var resultList in page.Results.Values)
                    {
                        if (resultList == null) continue;
                        foreach (var result in resultList)
                        {
                            // Every matching result is added, so a field found several times or on
                            // several pages contributes several entries.
                            if (result.FieldName == fieldName)
                            {
                                if (result.RecognitionSource.IsLearning())
                                {
                                    results.Add(result);
                                }
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Überprüft, ober ein Line Item Spalten Feld mit bereits existierende erfolgreiche Learning-Resultate überschneidet
        /// </summary>
        private bool IntersectsWithRecognitionResult(LearningRowResult2 result, RecognitionDocument document)
        {
            // A single overlapping cell is enough to drop the whole row. A null document or row
            // counts as no overlap.
            if (document != null && result != null)
            {
                foreach (var learningCellValue in result.LearningCellResults)
                {
                    if (IntersectsWithRecognitionResult(learningCellValue.Value, document))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Überprüft, ober ein Line Item Spalten Feld mit bereits existierende erfolgreiche Learning-Resultate überschneidet
        /// </summary>
        private bool IntersectsWithRecognitionResult(LearningCellResult2 learningCellResult2, RecognitionDocument document)
        {
            // Tests the cell's OcrItem line span against every name in _fieldNamesToCheck and
            // stops at the first hit. A null cell never overlaps.
            if (learningCellResult2 != null)
            {
                // Check for every fieldName
                foreach (string name in _fieldNamesToCheck)
                {
                    // Names that are also in the below list get the looser test, which treats any
                    // row at or under the field's line as overlapping.
                    bool runBelowCheck = _runBelowCheck.Contains(name);

                    if (IntersectsWithRecognitionResult(name, learningCellResult2.OcrItem.Line, learningCellResult2.OcrItem.BottomLine, learningCellResult2.OcrItem.Page, document, runBelowCheck))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the three result sources in turn (final results, page results, supplier results)
        /// and returns at the first hit.
        /// </summary>
        private bool IntersectsWithRecognitionResult(string fieldName, int topLineOfLineItemRow, int bottomLineOfLineItemRow, int page, RecognitionDocument document, bool runBelowCheck = false, bool runAboveCheck = false)
        {
            // Check RecognitionDocument.RecognitionResults
            if (IntersectsWithRecognitionFieldResults(fieldName, topLineOfLineItemRow, bottomLineOfLineItemRow, page, document, runBelowCheck)) return true;

            // Check RecognitionDocument.Pages results
            if (IntersectsWithPageRecognitionResults(fieldName, topLineOfLineItemRow, bottomLineOfLineItemRow, page, document, runBelowCheck)) return true;

            // Check RecognitionDocument.SupplierResults
            if (IntersectsWithSupplierResults(fieldName, topLineOfLineItemRow, bottomLineOfLineItemRow, page, document, runBelowCheck)) return true;

            return false;
        }

        /// <summary>
        /// Looks only at the document's final result for the field. With runBelowCheck and a
        /// trained or predefined source, a row whose top line is at or after the field's line
        /// counts. Otherwise the field's line must fall inside the row's top-to-bottom span. Both
        /// cases require the same page.
        /// </summary>
        private static bool IntersectsWithRecognitionFieldResults(string fieldName, int topLineOfLineItemRow, int bottomLineOfLineItemRow, int page, RecognitionDocument document, bool runBelowCheck)
        {
            RecognitionResult result = document.GetFinalResult(fieldName);

            if (result != null)
            {
                if (runBelowCheck && (result.RecognitionSource == RecognitionSource.SenderTraining || result.RecognitionSource == RecognitionSource.LearningPreDefined))
                {
                    if (topLineOfLineItemRow >= result.Line && result.Page == page)
                        return true;
                }
                else
                {
                    if (result.Line == topLineOfLineItemRow && result.Page == page)
                        return true;

                    if (result.Line >= topLineOfLineItemRow && result.Line <= bottomLineOfLineItemRow && result.Page == page)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses at most one supplier result per page and field name; a missing page or field means
        /// no overlap.
        /// </summary>
        private bool IntersectsWithSupplierResults(string fieldName, int topLineOfLineItemRow, int bottomLineOfLineItemRow, int page, RecognitionDocument document, bool runBelowCheck)
        {
            if (document.SupplierResults != null && document.SupplierResults.PageResults != null)
            {
                // The dictionary is keyed by page, so the below branch needs no separate page
                // comparison.
                if (document.SupplierResults.PageResults.ContainsKey(page))
                {
                    if (document.SupplierResults.PageResults[page].ContainsKey(fieldName))
                    {
                        RecognitionResult result = document.SupplierResults.PageResults[page][fieldName];

                        // Same two rules as for final results: at-or-below for trained or
                        // predefined sources when runBelowCheck is set, otherwise the line must
                        // lie within the row span.
                        if (runBelowCheck && (result.RecognitionSource == RecognitionSource.SenderTraining || result.RecognitionSource == RecognitionSource.LearningPreDefined))
                        {
                            if (topLineOfLineItemRow >= result.Line)
                                return true;
                        }
                        else
                        {
                            if (result.Line == topLineOfLineItemRow)
                                return true;

                            if (result.Line >= topLineOfLineItemRow && result.Line <= bottomLineOfLineItemRow &&
                                     result.Page == page)
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Eigentlich redundant, aber da findet man die freibearbeiteten Felder Bearbeiter
        /// </summary>
        private static bool IntersectsWithPageRecognitionResults(string fieldName, int topLineOfLineItemRow, int bottomLineOfLineItemRow, int page, RecognitionDocument document, bool runBelowCheck)
        {
            // Unlike the final-result lookup, every result for the field on this page is examined,
            // and any one match counts.
            if (document.Pages != null && document.Pages.ContainsKey(page))
            {
                RecognitionPage recognitionPage = document.Pages[page];

                if (recognitionPage != null)
                {
                    foreach (List<RecognitionResult> resultList in recognitionPage.Results.Values)
                    {
                        if (resultList != null)
                        {
                            foreach (RecognitionResult result in resultList)
                            {
                                if (result.FieldName == fieldName)
                                {
                                    // The looser below rule here also requires the result to be
                                    // exported. A non-exported trained result falls back to the
                                    // line-within-span test.
                                    if (runBelowCheck && (result.RecognitionSource == RecognitionSource.SenderTraining || result.RecognitionSource == RecognitionSource.LearningPreDefined) &&
                                        result.Exported)
                                    {
                                        if (topLineOfLineItemRow >= result.Line && result.Page == page)
                                            return true;
                                    }
                                    else
                                    {
                                        if (result.Line == topLineOfLineItemRow && result.Page == page)
                                            return true;

                                        if (result.Line >= topLineOfLineItemRow && result.Line <= bottomLineOfLineItemRow &&
                                             result.Page == page)
                                            return true;
                                    }
                                }
                            }
                        }
                    }
                }

                return false;
            }

            return false;
        }
    }
}
