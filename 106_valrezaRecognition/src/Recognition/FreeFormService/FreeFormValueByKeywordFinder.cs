/*
 * Searches the OCR pages of a recognition container for a value next to one of a set of keywords,
 * and stores the first valid value as a free-form result for one profile field. The public
 * Recognize resolves the field by internal name and allows existing results to be overridden only
 * for non-amount fields. It then calls the private Recognize, which builds one KeywordFieldFinder
 * and walks the pages. On each page it pulls out the keyword and value with GetResults, normalizes
 * the value, checks it with CheckFormat and stops at the first accepted value. Keywords come from
 * an optional Label_<InternalName>.txt file under FF-Script/Additional-Keywords next to the
 * assembly, merged with the caller's list.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.FieldValidator;
using Ninject;

namespace valreza.Recognition.Recognition.FreeFormService
{
    public class FreeFormValueByKeywordFinder
    {
        public bool UseCleanOcrWhenNoResult { get; set; } = false;
        /// <summary>
        /// Returns false when the internal name is not among the profile's relevant fields;
        /// otherwise returns whether a value was accepted and stored.
        /// </summary>
        public bool Recognize(
            RecognitionContainer container,
            string internalNameOfField,
            IEnumerable<string> keywords,
            FieldValidationBase fieldValidator)
        {
            var profileService = Kernel.Instance.Get<IProfileService>();
            var fields = profileService.GetRelevantFieldsForProfile(container.Profile);

            var field = fields.FirstOrDefault(x => x.InternalName == internalNameOfField);

            if (field == null) return false;

            // For example, an amount field keeps results it already has, while a field such as
            // OrderNo may receive a new free-form result next to the existing ones.
            var overrideExistingValues = field.IsAmountType() == false;

            var result = Recognize(container, field, keywords, fieldValidator, overrideExistingValues);

            return result;
        }
        /// <summary>
        /// Created on first use by GetNormalizationHelperForFreeForm and reused by every later call
        /// on the same finder instance.
        /// </summary>
        NormalizationHelperForFreeForm _normalizationHelperForFreeForm;

        private NormalizationHelperForFreeForm GetNormalizationHelperForFreeForm()
        {
            if (_normalizationHelperForFreeForm == null)
            {
                var normalizationService = Kernel.Instance.Get<INormalizationService>();
                _normalizationHelperForFreeForm = new NormalizationHelperForFreeForm(normalizationService);
            }
            return _normalizationHelperForFreeForm;
        }

        /// <summary>
        /// Returns true as soon as one page yields an accepted value. Returns false for virtual or
        /// inactive fields, when existing results cause a skip, or when no page produces a value
        /// that passes all checks.
        /// </summary>
        private bool Recognize(
            RecognitionContainer container,
            Field field,
            IEnumerable<string> keywords,
            FieldValidationBase fieldValidator,
            bool overrideExistingValues = true)
        {
            if (field.IsVirtual) return false;

            if (!field.IsActive) return false;

            var hasExistingResults = false;
            var possibleFFResults = (RecognitionResult[])null;

            if (container.RecognitionDocument.FreeFormResults != null)
            {
                possibleFFResults = container.RecognitionDocument.GetPossibleFFResults(field).ToArray();
                hasExistingResults = possibleFFResults.Any();

                if (hasExistingResults)
                {
                    var samePage = true;
                    // True only when every existing result has both a linked value item and a
                    // linked keyword item with the same Line; the initial true is always
                    // overwritten.
                    samePage = possibleFFResults.All(r => r.LinkedOcrItem != null && r.LinkedKeywordItem != null && r.LinkedOcrItem.Line == r.LinkedKeywordItem.Line);

                    // Skips the whole search only when overriding is off and every existing result
                    // was found next to its keyword. Otherwise the search goes on and may add a
                    // competing result.
                    if (!overrideExistingValues && samePage)
                    {
                        var printPossibleFFResults = Print(possibleFFResults);

                        _log.Info($"Skip by existing Results for {field} by {printPossibleFFResults}");
                        return false;
                    }
                }
            }


            // One finder serves all pages; SetSearchRegionOnPage retargets it to each page before
            // processing.
            var keywordFieldFinder = CreateKeywordFieldFinder(container, keywords, fieldValidator, field);
            var settings = new RecognitionSettings(container.Profile);
            // Limits the search to the counts of top and bottom pages taken from the profile's
            // recognition settings.
            var pageSkipChecker = new PageSkipChecker(settings.CountOfTopPagesTosUse, settings.CountOfBottomPagesTosUse);

            var normalizationHelperForFreeForm = GetNormalizationHelperForFreeForm();

            //Loop through all pages
            var pages = container.MultiPageResultReader.OcrPages;
            foreach (var page in pages)
            {
                if (page.Words == null || page.Words.Any() == false) continue;

                if (pageSkipChecker.MustSkip(page.Page, pages.Count)) continue;

                var recognitionPage = container.RecognitionDocument.GetOrCreatePage(page.Page);
                if (recognitionPage == null) continue;

                // Creates the field's result list if needed, so the Add further down writes into
                // the page's own dictionary entry.
                if (!recognitionPage.Results.ContainsKey(field.Id))
                    recognitionPage.Results.Add(field.Id, new List<RecognitionResult>());

                var resultsForSameField = recognitionPage.Results[field.Id];

                // Checked per page: when overriding is off, a page that already has results for
                // this field is logged and left unchanged.
                if (resultsForSameField.Any() && !overrideExistingValues)
                {
                    //log existing
                    var print = Print(resultsForSameField);
                    _log.InfoFormat("{0}", print);
                    continue;
                }

                //Recognition on single ResultReader
                SetSearchRegionOnPage(keywordFieldFinder, page);

                var rt = new ScriptTimeResult();

                // Amount fields get a wider search (80 instead of the 20 set at creation) and are
                // parsed as numbers. It is set again on every page because the finder is shared.
                if (field.IsAmountType())
                {
                    keywordFieldFinder.WidthMultiplicator = 80;
                    if (keywordFieldFinder.FieldDefinition != null)
                        keywordFieldFinder.FieldDefinition.Fieldtype = FieldType.Number;
                }

                keywordFieldFinder.Process(rt);

                //Get Result

                if (keywordFieldFinder.FinalResults == null || !keywordFieldFinder.FinalResults.Any()) continue;
                // Both a keyword hit and a non-blank value are required; otherwise the next page
                // is tried.
                if (!GetResults(keywordFieldFinder, out var keywordResult, out var recognitionResult))
                    continue;

                if (recognitionResult != null && recognitionResult.HasValue)
                {
                    normalizationHelperForFreeForm.ApplyNormalization(recognitionResult, field);

                    //Check format
                    var clientId = container.ClientId;
                    // A value that fails the format check is discarded, and the search moves on to
                    // the next page instead of ending.
                    if (!CheckFormat(field, recognitionResult, clientId))
                        continue;

                    recognitionResult.Keyword = keywordResult.Text;
                    recognitionResult.KeywordRegion = keywordResult.Region;
                    recognitionResult.LinkedKeywordItem = keywordResult.LinkedOcrItem;
                    recognitionResult.RecognitionSource = RecognitionSource.FreeForm;
                    // Free-form hits always get a fixed confidence of 100, whatever the OCR
                    // quality.
                    recognitionResult.Confidence = 100;
                    recognitionResult.UpdateByFieldData(field);

                    // Appended to the page's list; results already in the list for this field are
                    // not removed.
                    resultsForSameField.Add(recognitionResult);

                    var msg = $"Found '{recognitionResult.Text}' by '{recognitionResult.Keyword}' for '{field.Name}/{field.InternalName}' by FF-Rec-Service (FreeFormValueByKeywordFinder) on Page {page} and {recognitionResult.Region}";
                    var logService = Kernel.Instance.Get<ILogService>();
                    logService.WriteLog(container, msg, "Debug", null);
                    _log.Info(msg);

                    // Only logs the override; the earlier free-form results are left in place.
                    if (hasExistingResults)
                    {
                        var printPossibleFFResults = Print(possibleFFResults);

                        _log.Warn($"Override existing Result {printPossibleFFResults} for {field} by {recognitionResult}");
                    }

                    // The first accepted value ends the search, so later pages are never examined.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rejects texts of zero or one character, and texts the field's format parser does not
        /// match. On success the parsed value is stored in InternalValue.
        /// </summary>
        private static bool CheckFormat(Field field, RecognitionResult recognitionResult, int clientId)
        {
            if (recognitionResult.Text.Length <= 1)
                return false;

            var parser = Kernel.Instance.Get<IFieldFormatParser>();
            ParseResult parseResult = parser.Parse(field, recognitionResult.Text, clientId);
            if (!parseResult.Matched)
                return false;

            // A dummy value row triggers a second parse of the text read up to the first space.
            // When that yields a real row, it replaces both the parse result and the result text.
            // Otherwise the dummy result is kept and the method still returns true.
            if (parseResult.ParsedValue is IValueRow valueRow)
            {
                if (valueRow.IsDummy)
                {
                    //Second try, read only first value
                    var valueTryAgain = recognitionResult.Text.ReadUntilChar(' ');
                    if (valueTryAgain != recognitionResult.Text)
                    {
                        var parseResult2 = parser.Parse(field, valueTryAgain, clientId);
                        if (parseResult2.Matched && parseResult2.ParsedValue is IValueRow valueRow2 && valueRow2.IsDummy == false)
                        {
                            parseResult = parseResult2;
                            recognitionResult.Text = valueTryAgain;
                        }
                    }
                }
            }

            recognitionResult.InternalValue = parseResult.ParsedValue;

            return true;
        }

        /// <summary>
        /// Takes the first element of each non-empty group in FinalResults. An element whose
        /// FieldName equals the keyword definition's "Label_" name counts as the keyword; any other
        /// element counts as the value. A later group overwrites an earlier one of the same kind
        /// until both are set. Fails when either is missing or the value text is blank.
        /// </summary>
        private static bool GetResults(
            KeywordFieldFinder keywordFieldFinder,
            out RecognitionResult keywordResult,
            out RecognitionResult recognitionResult)
        {
            keywordResult = null;
            recognitionResult = null;

            foreach (var result in keywordFieldFinder.FinalResults)
            {
                if (result.Any())
                {
                    var first = result.ElementAt(0);

                    if (first.FieldName == keywordFieldFinder.KeywordDefinition.FieldName)
                    {
                        keywordResult = first;
                    }
                    else
                    {
                        recognitionResult = first;
                    }

                    if ((keywordResult != null) && (recognitionResult != null))
                        break;
                }
            }

            if (keywordResult == null || recognitionResult == null) return false;
            if (string.IsNullOrWhiteSpace(recognitionResult.Text)) return false;


            return true;
        }

        /// <summary>
        /// Sets only the page number and image size; the search geometry set in
        /// CreateKeywordFieldFinder is left unchanged.
        /// </summary>
        private static void SetSearchRegionOnPage(KeywordFieldFinder keywordFieldFinder, SinglePageResultReader page)
        {
            keywordFieldFinder.Page = page.Page;
            keywordFieldFinder.Dimension = new ImageDimension();
            keywordFieldFinder.Dimension.ImageHeight = page.ImageHeight;
            keywordFieldFinder.Dimension.ImageWidth = page.ImageWidth;
        }

        /// <summary>
        /// The value definition carries the caller's validator and the field's Name. The keyword
        /// definition is named "Label_" plus that Name, which is how GetResults tells the two
        /// apart.
        /// </summary>
        private KeywordFieldFinder CreateKeywordFieldFinder(
            RecognitionContainer container,
            IEnumerable<string> keywords,
            FieldValidationBase fieldValidator,
            Field field)
        {
            var keywordFieldFinder = new KeywordFieldFinder();
            keywordFieldFinder.ItemName = "Search with FreeFormValueByKeywordFinder for " + field.InternalName;
            keywordFieldFinder.FieldDefinition = new KeywordFieldDefinition();
            keywordFieldFinder.FieldDefinition.FieldValidator = fieldValidator;
            keywordFieldFinder.FieldDefinition.FieldName = field.Name;

            keywordFieldFinder.KeywordDefinition = new KeywordFieldDefinition();
            keywordFieldFinder.KeywordDefinition.FieldName = "Label_" + field.Name;

            keywordFieldFinder.KeywordAnalyzer = new Dictionary<string, KeywordAnalyzer>();

            var listOfKeywords = CreateKeywordList(keywords, field);

            var keywordContainer = new KeywordContainer(listOfKeywords, "", null);
            // A single analyzer registered under the name "keywords"; the keyword definition
            // refers to it through KeywordFilename.
            var keywordAnalyzer = new KeywordAnalyzer(keywordContainer, "keywords");
            keywordFieldFinder.KeywordDefinition.KeywordFilename = keywordAnalyzer.Name;
            keywordFieldFinder.KeywordAnalyzer.Add(keywordAnalyzer.Name, keywordAnalyzer);

            // Fixed search geometry for all fields; only WidthMultiplicator is changed later, for
            // amount fields.
            keywordFieldFinder.ToLeftMultiplicator = 1;
            keywordFieldFinder.WidthMultiplicator = 20;
            keywordFieldFinder.HeightMultiplicator = 4;
            keywordFieldFinder.RightWidthMultiplicator = 40;
            keywordFieldFinder.RightHeightMultiplicator = 1;
            keywordFieldFinder.CheckOnLine = true;
            keywordFieldFinder.CheckBelow = true;
            keywordFieldFinder.UseCleanOcrWhenNoResult = UseCleanOcrWhenNoResult;
            keywordFieldFinder.MaxWordsBetween = 0;
            // Gets the whole multi-page reader; the Page set per page selects which page is
            // searched.
            keywordFieldFinder.OcrResults = container.MultiPageResultReader;
            return keywordFieldFinder;
        }

        /// <summary>
        /// Builds one line per result with its text, page and line, for log messages only.
        /// </summary>
        private static string Print(IEnumerable<RecognitionResult> recognitionResults)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var recognitionResult in recognitionResults)
            {
                sb.AppendFormat("Found {0} on P:{1}/LN:{2}",
                    recognitionResult.Text,
                    recognitionResult.Page,
                    recognitionResult.Line);

                sb.AppendLine();
            }

            var printPossibleFFResults = sb.ToString();
            return printPossibleFFResults;
        }

        /// <summary>
        /// Erstellt eine Auflistung aller Keywords, die zu einem Feld gehören
        /// </summary>
        private List<Keyword> CreateKeywordList(
            IEnumerable<string> possibleKeywords,
            Field field)
        {
            // Keywords from the label file come first. Caller keywords are added only when no
            // entry has exactly the same text, so for example "Bestellnummer" present in both
            // appears once.
            var keywordList = new List<Keyword>();

            //1. Get Keywords from Label-File
            var keywordsFromFile = GetKeywordsByFile(field);
            keywordList.AddRange(keywordsFromFile);

            //2. Add Keywords from Array.
            foreach (var possibleKeyword in possibleKeywords)
            {
                if (keywordList.Any(x => x.Text == possibleKeyword)) continue;

                var keyword = CreateSimpleKeyword(possibleKeyword);
                keywordList.Add(keyword);
            }

            return keywordList;
        }

        /// <summary>
        /// Returns an empty list when the script directory or the label file does not exist.
        /// </summary>
        private static List<Keyword> GetKeywordsByFile(Field field)
        {
            var keywordList = new List<Keyword>();

            var keywordFileName = GetKeywordFileName(field);
            if (!string.IsNullOrWhiteSpace(keywordFileName))
            {
                var exists = System.IO.File.Exists(keywordFileName);
                if (exists)
                {
                    var lines = System.IO.File.ReadAllLines(keywordFileName);

                    if (lines.Length == 0) return keywordList;

                    // Since GetKeywordFileName always builds a .txt name, in practice only a
                    // semicolon in the first line marks it as a header to skip.
                    var hasHeaderLine = lines[0].Contains(';') ||
                                        keywordFileName.ToLower().EndsWith(".csv");

                    for (var i = 0; i < lines.Length; i++)
                    {
                        if (hasHeaderLine && i == 0)
                            continue;

                        var l = lines[i];
                        // Each line contributes its text up to the first ';'. Entries of zero or
                        // one character and exact duplicates are dropped.
                        var normalizedKeyword = l.ReadUntilChar(';');
                        if (normalizedKeyword.Length <= 1)
                            continue;

                        if (keywordList.Any(x => x.Text == normalizedKeyword))
                            continue;

                        var keyword = CreateSimpleKeyword(normalizedKeyword);
                        keywordList.Add(keyword);
                    }
                }
            }
            return keywordList;
        }

        /// <summary>
        /// Returns an empty string when the script directory is missing, which GetKeywordsByFile
        /// treats as no file.
        /// </summary>
        private static string GetKeywordFileName(Field field)
        {
            var scriptDir = GetScriptRoot();
            if (!System.IO.Directory.Exists(scriptDir))
                return string.Empty;
            return System.IO.Path.Combine(scriptDir, $"Label_{field.InternalName}.txt");
        }

        private static string GetScriptRoot()
        {
            var exe = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            var path = System.IO.Path.GetDirectoryName(exe) ?? System.IO.Directory.GetCurrentDirectory();
            path = path.Replace(@"file:\", "");

            var scriptDir = System.IO.Path.Combine(path, "FF-Script", "Additional-Keywords");
            return scriptDir;
        }

        /// <summary>
        /// Creates the script directory when it is missing and returns an empty list. Otherwise it
        /// maps each Label_*.txt file to the internal name in its file name, such as
        /// Label_OrderNo.txt to OrderNo, skipping names that start with '{'.
        /// </summary>
        public static List<string> GetInternalNamesForKeywordFiles()
        {
            var scriptDir = GetScriptRoot();
            if (!System.IO.Directory.Exists(scriptDir))
            {
                System.IO.Directory.CreateDirectory(scriptDir);
                return new List<string>();
            }

            var files = System.IO.Directory.GetFiles(scriptDir, "Label_*.txt");
            if (!files.Any()) return new List<string>();
            var internalNamesFromFiles = files.Select(x => System.IO.Path.GetFileNameWithoutExtension(x).
                Replace("Label_", "")).
                Where(x => !x.StartsWith("{"))
                .ToList();

            return internalNamesFromFiles;
        }

        /// <summary>
        /// Builds an exact simple keyword with LCID and like-matching off, its corrected text equal
        /// to the input, and its Soundex code computed up front.
        /// </summary>
        static Keyword CreateSimpleKeyword(string possibleKeyword)
        {
            var keyword = new Keyword()
            {
                Text = possibleKeyword,
                Keywordtype = AF.Common.Fuzzy.KeywordType.SimpleKeyword,
                UseLcid = false,
                UseLike = false,
                CorrectedText = possibleKeyword,
                Soundex = possibleKeyword.ToSoundex()
            };
            return keyword;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(FreeFormValueByKeywordFinder));
    }
}
