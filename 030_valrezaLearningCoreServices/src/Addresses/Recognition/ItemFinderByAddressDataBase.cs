/*
 * Matches values taken from a database, such as streets or company names, against a document's
 * recognition results. Where no result already holds a value, it searches the OCR words and groups
 * of the leading pages for it and records the hit as a new final result. The list overload of
 * FindDataBySelectedAddressOnPages drops values already present in any listed field and calls the
 * single-field overload for each remaining field and value. That overload either marks a matching
 * existing result as SafeByDatabase or scans the pages, picks the candidate nearest to items in
 * the caller's foundOcrItems list, and appends its pick to that same list so later calls rank near
 * it. Both sides of every comparison pass through either a caller-supplied Normalize delegate or
 * BasicNormalisation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    public abstract class ItemFinderByAddressDataBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ItemFinderByAddressDataBase));

        /// <summary>
        /// Lowercases the value, strips special characters and whitespace, and replaces umlauts.
        /// Database values and document text both go through this, so formatting differences alone
        /// do not prevent a match.
        /// </summary>
        private static string BasicNormalisation(string searchValueFromDatabase)
        {
            var result = searchValueFromDatabase.RemoveSpecialCharsAndWhitespaces().Trim().ToLower().ReplaceUmlaut();
            return result;
        }

        public string NormalizeStreet(string street)
        {
            // The text is lowercased before the replacements so that "Str." is caught as well.
            // "Hauptstr." and "Hauptstraße" both become "hauptstrasse" before the basic step runs.
            return BasicNormalisation(street.ToLower().Replace("str.", "strasse").Replace("straße", "strasse"));
        }

        public string NormalizeCompanyName(string name)
        {
            // "ltd" is replaced wherever it occurs in the lowercased name, including inside longer
            // words.
            return BasicNormalisation(name.ToLower().Replace("ltd", "limited"));
        }

        /// <summary>
        /// For each name, looks up the final result directly first. If there is none, it retries
        /// with the field whose internal name matches. Only results with non-blank text and a
        /// linked OCR item contribute, in the order of fieldNames, and unmatched names are skipped.
        /// The returned OcrItem list has the shape that FindDataBySelectedAddressOnPages expects
        /// for foundOcrItems.
        /// </summary>
        protected IList<OcrItem> GetExistingOcrItems(RecognitionContainer recognitionContainer, params string[] fieldNames)
        {
            var ret = new List<OcrItem>();

            var fieldService = Kernel.Instance.Get<IFieldService>();

            foreach (var fieldName in fieldNames)
            {
                var matchingResult = recognitionContainer.RecognitionDocument.GetFinalResult(fieldName);
                if (matchingResult == null)
                {
                    var field = fieldService.GetFieldByInternalName(fieldName);
                    if (field != null)
                    {
                        matchingResult = recognitionContainer.RecognitionDocument.GetFinalResult(field);
                    }
                }
                if (matchingResult != null && !string.IsNullOrWhiteSpace(matchingResult.Text) && matchingResult.LinkedOcrItem != null)
                {
                    ret.Add(matchingResult.LinkedOcrItem);
                }
            }

            return ret;
        }

        /// <summary>
        /// When supplied, it replaces BasicNormalisation for both the database value and the
        /// document text, so it must treat both sides alike.
        /// </summary>
        public delegate string Normalize(string text);

        /// <summary>
        /// Returns true if at least one single-field search succeeded, from either a confirmed
        /// existing result or a new page hit. Every field is tried with every non-blank value.
        /// </summary>
        public bool FindDataBySelectedAddressOnPages(RecognitionContainer recognitionContainer,
            List<string> documentFieldNames, List<string> searchValuesFromDatabase, IList<OcrItem> foundOcrItems,
            Normalize normalize = null)
        {
            var found = false;

            foreach (var documentFieldName in documentFieldNames)
            {
                // why ToList()? The list is modified in FindDataBySelectedAddressOnPages.
                var kvs = recognitionContainer.RecognitionDocument.Results.Where(kv => documentFieldNames.Contains(kv.Key)).ToList();
                // kvs holds results of all listed fields, not only the current one. A value found
                // in any listed field therefore suppresses the page search for each field.
                foreach (var searchValueFromDatabase in searchValuesFromDatabase)
                {
                    // skip empty searchValues
                    if (string.IsNullOrWhiteSpace(searchValueFromDatabase))
                        continue;

                    var searchValueFromDatabaseNormalized = normalize != null
                        ? normalize(searchValueFromDatabase)
                        : BasicNormalisation(searchValueFromDatabase);

                    var existingFinalResult = kvs
                        .Where(kv =>
                        {
                            var s = normalize != null ? normalize(kv.Value.Text) : BasicNormalisation(kv.Value.Text);

                            // Containment is enough. A result reading "Musterstraße 12",
                            // normalized with NormalizeStreet, contains the normalized database
                            // value "Musterstr." and so counts as present.
                            return s.Equals(searchValueFromDatabaseNormalized) || s.Contains(searchValueFromDatabaseNormalized);
                        });

                    if (!existingFinalResult.Any())
                    {
                        var f = FindDataBySelectedAddressOnPages(recognitionContainer, documentFieldName, searchValueFromDatabase, foundOcrItems, normalize);
                        found |= f;
                    }
                }
            }

            return found;
        }


        /// <summary>
        /// Null container or blank field name throws. A blank search value returns false without
        /// searching. All other exceptions are logged and lead to false.
        /// </summary>
        protected bool FindDataBySelectedAddressOnPages(RecognitionContainer recognitionContainer, string fieldName,
            string searchValueFromDatabase, IList<OcrItem> foundOcrItems, Normalize normalize = null)
        {
            if (recognitionContainer == null)
                throw new ArgumentNullException("recognitionContainer");
            if (string.IsNullOrWhiteSpace(fieldName))
                throw new ArgumentNullException("fieldName");

            // leerer Suchstring? Dann Methode nicht aufrufen!
            if (string.IsNullOrWhiteSpace(searchValueFromDatabase))
                return false;

            try
            {
                var searchValueFromDatabaseNormalized = normalize != null
                    ? normalize(searchValueFromDatabase)
                    : BasicNormalisation(searchValueFromDatabase);

                var matchingResult = recognitionContainer.RecognitionDocument.GetFinalResult(fieldName);
                // The pages are searched when the field has no final result or only blank text.
                var findValueOnPages = matchingResult == null || string.IsNullOrWhiteSpace(matchingResult.Text);

                if (!findValueOnPages)
                {
                    // The existing text must equal the normalized database value exactly. A
                    // mismatch is logged and falls through to the page search. A match is marked
                    // SafeByDatabase and returns true without touching the pages.
                    if (!TextEquals(matchingResult.Text, searchValueFromDatabaseNormalized, normalize))
                    {
                        _log.InfoFormat("Wert auf dem Dokument '{0}' stimmt nicht mit dem erwarteten '{1}' aus der Datenbank überein! Versuche genauen Wert zu finden",
                                        matchingResult.Text, searchValueFromDatabase);
                        findValueOnPages = true;
                    }
                    else
                        matchingResult.Validity = ValidityContainer.SafeByDatabase;
                }

                if (findValueOnPages)
                {
                    foreach (var singlePageResultReader in recognitionContainer.MultiPageResultReader)
                    {
                        // The loop ends at the first reader whose page number is above 2.
                        if (singlePageResultReader.Page > 2)
                            break;

                        // Each page has its own try, so an exception on one page is logged and the
                        // next page is still searched.
                        try
                        {
                            var useGroup = false;
                            // Regions of items already found on this page are used below to prefer
                            // candidates lying near them.
                            var existingRegions = foundOcrItems.Where(x => x.Page == singlePageResultReader.Page)
                                .Select(o => o.Region).ToList();

                            ICollection<OcrItem> foundItems = null;

                            // Tiers are tried in order: exact match in words, short groups, long
                            // groups, then containment in the same three. The first non-empty tier
                            // wins.
                            if (singlePageResultReader.Words != null) foundItems = (singlePageResultReader.Words.Where(x => TextEquals(x.Text, searchValueFromDatabaseNormalized, normalize)).ToList());
                            if ((foundItems == null || !foundItems.Any()) && singlePageResultReader.ShortGroups != null) foundItems = (singlePageResultReader.ShortGroups.Where(x => TextEquals(x.Text, searchValueFromDatabaseNormalized, normalize)).ToList());
                            if ((foundItems == null || !foundItems.Any()) && singlePageResultReader.LongGroups != null) foundItems = (singlePageResultReader.LongGroups.Where(x => TextEquals(x.Text, searchValueFromDatabaseNormalized, normalize)).ToList());

                            if ((foundItems == null || !foundItems.Any()) && singlePageResultReader.Words != null) foundItems = (singlePageResultReader.Words.Where(x => TextContains(x.Text, searchValueFromDatabaseNormalized, normalize)).ToList());
                            if ((foundItems == null || !foundItems.Any()) && singlePageResultReader.ShortGroups != null)
                            {
                                foundItems = (singlePageResultReader.ShortGroups.Where(x => TextContains(x.Text, searchValueFromDatabaseNormalized, normalize)).ToList());
                                // Only a containment hit in a group sets useGroup. The group's
                                // text is longer than the value, so the result is later set to the
                                // database value instead of the group text.
                                useGroup = true;
                            }
                            if ((foundItems == null || !foundItems.Any()) && singlePageResultReader.LongGroups != null)
                            {
                                foundItems = (singlePageResultReader.LongGroups.Where(x => TextContains(x.Text, searchValueFromDatabaseNormalized, normalize)).ToList());
                                useGroup = true;
                            }
                            if (foundItems != null && foundItems.Any())
                            {
                                // Candidates are ranked by GetMinVector against the existing
                                // regions, then by line, and the first one is taken.
                                var item = foundItems
                                    .OrderBy(x => x.Region.GetMinVector(existingRegions)) // nearest to existing regions
                                    .ThenBy(x => x.Line) // top
                                    .FirstOrDefault();

                                if (item != null)
                                {
                                    // The shared list is extended so that later calls, for other
                                    // fields, rank their candidates near this item.
                                    if (!foundOcrItems.Contains(item))
                                        foundOcrItems.Add(item);

                                    var result = new RecognitionResult(RecognitionSource.ExternalDbSearch)
                                    {
                                        LinkedOcrItem = item,
                                        FieldName = fieldName,
                                        Region = item.Region,
                                        Page = item.Page,
                                        Validity = ValidityContainer.SafeByDatabase
                                    };

                                    var fieldService = Kernel.Instance.Get<IFieldService>();

                                    // Here the field is looked up with GetField.
                                    // GetExistingOcrItems uses GetFieldByInternalName as its
                                    // fallback. If no field is found, FieldId and
                                    // InternalFieldName stay unset.
                                    var field = fieldService.GetField(fieldName);

                                    if (field != null)
                                    {
                                        result.FieldId = field.Id;
                                        result.InternalFieldName = field.InternalName;
                                    }

                                    if (useGroup)
                                        result.Set(searchValueFromDatabase);
                                    else
                                        result.Set(item.Text);

                                    recognitionContainer.RecognitionDocument.AddFinalResult(fieldName, result);

                                    _log.InfoFormat("Found {1} for {0} by Backward search!", fieldName, item.Text);

                                    // The search stops at the first page that yields a hit, so
                                    // later pages are not examined.
                                    return true;
                                }
                            }
                            else
                                _log.InfoFormat(fieldName + " " + searchValueFromDatabase + " not found by Backward search!");
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                // Failures outside the per-page loop, such as a throwing Normalize delegate, end
                // here and the method returns false.
                _log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Only the document text is normalized here. The second argument is expected to be
        /// normalized already, and the comparison ignores case ordinally.
        /// </summary>
        private bool TextEquals(string text, string searchValueFromDatabase, Normalize normalize)
        {
            if (normalize != null)
            {
                text = normalize(text);
            }
            else
            {
                text = BasicNormalisation(text);
            }

            return string.Equals(text, searchValueFromDatabase, StringComparison.OrdinalIgnoreCase);
        }

        private bool TextContains(string text, string searchValueFromDatabase, Normalize normalize)
        {
            if (normalize != null)
            {
                text = normalize(text);
            }
            else
            {
                text = BasicNormalisation(text);
            }

            // Unlike TextEquals, this check is case-sensitive. It relies on the normalization
            // having lowercased both sides, which holds for BasicNormalisation but depends on any
            // custom delegate.
            return text.Contains(searchValueFromDatabase);
        }

        protected static DocumentInputType GetDocumentInputType(RecognitionContainer recognitionContainer)
        {
            var documentInputType = recognitionContainer.RecognitionDocument.DocumentInputType;

            // An Unknown input type is treated as OfflineBatch, and every other value is passed
            // through unchanged.
            if (documentInputType == DocumentInputType.Unknown)
                documentInputType = DocumentInputType.OfflineBatch;

            return documentInputType;
        }
    }
}
