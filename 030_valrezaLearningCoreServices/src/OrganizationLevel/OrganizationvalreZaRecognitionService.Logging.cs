/*
 * Formats and records the diagnostics of organization-level recognition: readable region
 * descriptions, listings of match results in blocks of five sent through WriteLog, and "not
 * unique" and "missing" issue entries stored through _logService against the current recognition
 * document. The issue methods share a set of identifiers. LogIssueNotUnique adds to it and
 * LogIssueMissing skips any identifier already present, so conflicts must be logged before missing
 * values for that suppression to apply. Static helpers rebuild OCR item text from inner items, and
 * GetWordGroups wraps a page's word groups as OCR recognition results.
 */
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.ElectronicDataInterchange;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Infrastructure = valreza.AF.Common.Logging;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public partial class OrganizationvalreZaRecognitionService : IOrganizationvalreZaRecognitionService
    {
        #region Logging
        private void LogRegion(RecognitionResult region, int resultNo, int regionsCount, string logtype)
        {
            // Builds the description first and passes it to WriteLog together with the caller's
            // log type.
            string logtext = GetRegionLogText(region, resultNo, regionsCount);
            WriteLog(logtext, logtype);
        }

        /// <summary>
        /// Produces a header followed by the region's text, for example "Region 2/5 (Quelle: X,
        /// Regel: #7, Seite: 1):". Rule, page, OCR line and rectangle appear only when set
        /// (positive, non-blank or non-empty), so a region with none of them yields just "Region
        /// 2/5 (Quelle: X):".
        /// </summary>
        private static string GetRegionLogText(RecognitionResult region, int resultNo, int regionsCount)
        {
            var logtext = new StringBuilder();

            var translationService = Kernel.Instance.Get<ITranslationService>();
            translationService.Translate(TranslationKeys.Region);

            logtext.Append($"Region {resultNo}/{regionsCount} ");

            translationService.Translate(TranslationKeys.Quelle);
            logtext.Append("(Quelle: " + region.RecognitionSource.GetShortSymbol("?"));

            if (region.LearningFieldId > 0)
            {
                translationService.Translate(TranslationKeys.Regel);
                logtext.Append($", Regel: #{region.LearningFieldId}");
            }

            if (!string.IsNullOrWhiteSpace(region.Keyword))
            {
                translationService.Translate(TranslationKeys.Schluesselwort);
                logtext.Append(", Keyword: " + region.Keyword);
            }

            if (region.Page > 0)
            {
                translationService.Translate(TranslationKeys.Seite);
                logtext.Append($", Seite: {region.Page}");
            }
            if (region.OcrLine > 0)
            {
                translationService.Translate(TranslationKeys.Zeile);
                logtext.Append($", Zeile: {region.OcrLine}");
            }
            if (region.Region != Rectangle.Empty)
            {
                translationService.Translate(TranslationKeys.Region);
                logtext.Append($", Region: {region.Region}");
            }
            logtext.AppendLine("):");

            // A linked OCR item's text takes precedence over the region's own text; the region
            // text is used only when there is no linked item.
            var content = region.LinkedOcrItem?.Text ?? region.Text;
            logtext.AppendLine(content);

            var logtextString = logtext.ToString();

            return logtextString;
        }

        /// <summary>
        /// Writes one error issue listing the competing matches of a level. Parameter 0 is always
        /// the newline marker and parameter 1 is the level's field id, or the bare level number
        /// when no configuration exists for that level. Each listed match adds a pair of parameters
        /// at the next two indexes, and the template references them as " - {n}: {n+1}{0}".
        /// </summary>
        private void LogIssueNotUnique(OrganizationvalreZaMatchResultList matchResultList, FieldRecognitionConfigurationList fieldRecognitionConfigurations, HashSet<string> issuesWithConflict, int currentLevel, OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            var barcode = _container.RecognitionDocument.GetBarcode();
            var stationName = LogServiceStationNames.GetStationNameByManagerMode(_container.RecognitionDocument.Mode);
            var fieldRecognitionConfiguration = fieldRecognitionConfigurations.FirstOrDefault(f => f.OrganizationvalreZa == currentLevel);
            var messageParams = new List<string>();
			messageParams.Add(DocumentIssueControlConstants.NEWLINE);
            messageParams.Add(fieldRecognitionConfiguration != null ? $"{DocumentIssueControlConstants.FIELD_ID}{fieldRecognitionConfiguration.Field.Id}" : currentLevel.ToString());
			
            var messageTemplate = new StringBuilder();

            messageTemplate.Append(DocumentIssueControlConstants.Prefix_SplitMessage);
            messageTemplate.Append(DocumentIssueConstants.OrganizationvalreZaRecognition_NotUnique);
            messageTemplate.Append(DocumentIssueControlConstants.SeparatorChar);

            // At most ten matches are listed. With 3 matches, parameters {2} to {7} are added,
            // giving 8 parameters in all. With 14 matches, only the first ten are listed and the
            // details marker is appended below.
            int maxConflictsToList = Math.Min(matchResultList.Count, 10);
            // Starts at 2 because indexes 0 and 1 are already taken by the newline marker and the
            // level field parameter.
            var param = 2;

            for (int i = 0; i < maxConflictsToList; i++)
            {
                var match = matchResultList[i];
                var fieldParam = $"{DocumentIssueControlConstants.FIELD_ID}{match.FieldRecognitionConfiguration.Field.Id}";

                var valueRow = _companyOrganizationvalreZaMatcherService.GetValueRowFromMatchResult(match);

                // Shows the display value with the unit key in brackets when a value row resolves,
                // otherwise just the unit key; the match's sources are appended in both cases.
                var valueTemplate = valueRow != null
                    ? valueRow.DisplayValue + " (" + match.OrganizationalUnitKey + ")"
                    : match.OrganizationalUnitKey;

                valueTemplate = valueTemplate + " " + match.GetAllSources();

                var length = TextTools.TextTools.GetCharCount(fieldParam, valueTemplate);
                // When the field parameter and the value together exceed 512 characters, each is
                // truncated to 256 separately, so a pair never takes more than 512 characters in
                // total.
                if (length > 512)
                {
                    Log.WarnFormatOrConsole($"{fieldParam} + {valueTemplate} is to long for LogEntries");

                    messageParams.Add(fieldParam.Truncate4Datebase(256, Log));
                    // Semicolons in the value are turned into spaces before it is stored as a
                    // parameter; the shorter branch below does the same.
                    messageParams.Add(valueTemplate.Replace(';', ' ').Truncate4Datebase(256, Log));
                }
                else
                {
                    messageParams.Add(fieldParam);
                    messageParams.Add(valueTemplate.Replace(';', ' '));
                }

                // Both post-increments advance param by two per match, keeping the placeholders in
                // step with the pair added to messageParams just above.
                messageTemplate.Append(" - {").Append(param++).Append("}: {").Append(param++).Append("}{0}");
            }

            //Add max conflicts als merker für we im Dokument die Message gekürzt wurde!
            if (matchResultList.Count > maxConflictsToList)
            {
                messageTemplate.Append(DocumentIssueControlConstants.SeparatorChar);
                messageTemplate.Append(DocumentIssueConstants.OrganizationvalreZaRecognition_NotUnique_Details);
            }

            var message = messageTemplate.ToString();

            var resolveAction = GetResolveAction(fieldRecognitionConfigurations, recognitionTarget);
            string identifier;
            // For validation and resolve, the level is appended so that each level gets its own
            // issue identifier. Distribution, and any other target, shares one identifier for the
            // whole document.
            switch (recognitionTarget)
            {
                case OrganizationvalreZaRecognitionTarget.ForValidation:
                case OrganizationvalreZaRecognitionTarget.ForResolve:
                    identifier = _logIssueClass + currentLevel; // wegen eindeutigkeit
                    break;
                case OrganizationvalreZaRecognitionTarget.ForDistribution:
                default:
                    identifier = _logIssueClass;
                    break;
            }

            // Recording the identifier here lets LogIssueMissing skip a level that already has a
            // conflict issue.
            issuesWithConflict.Add(identifier);

            _logService.Insert
            (_container.RecognitionDocument.ArchiveId,
             message,
             barcode,
             "Error",
             EnvironmentTools.UserName,
             stationName,
             messageParams.ToArray(),
			 null,
			 identifier,
             resolveAction);
        }

        /// <summary>
        /// For each configured field that has no final value on the document, logs a "missing"
        /// issue, unless a conflict issue with the same identifier was already recorded. The set is
        /// only read here, never extended.
        /// </summary>
        private void LogIssueMissing(FieldRecognitionConfigurationList fieldRecognitionConfigurations, HashSet<string> issuesWithConflict, OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            var barcode = _container.RecognitionDocument.GetBarcode();
            var stationName = LogServiceStationNames.GetStationNameByManagerMode(_container.RecognitionDocument.Mode);

            foreach (var fieldRecognitionConfiguration in fieldRecognitionConfigurations)
            {
                // A null final value is the only condition treated as missing; any non-null value
                // row counts as recognized.
                var finalValueByInternalName = _container.RecognitionDocument.GetFinalValueByInternalName<IValueRow>(
                    fieldRecognitionConfiguration.Field.InternalName);
                if (finalValueByInternalName == null)
                {
                    string identifier;
                    switch (recognitionTarget)
                    {
                        case OrganizationvalreZaRecognitionTarget.ForValidation:
                        case OrganizationvalreZaRecognitionTarget.ForResolve:
                            identifier = _logIssueClass + fieldRecognitionConfiguration.OrganizationvalreZa; // wegen eindeutigkeit
                            break;
                        case OrganizationvalreZaRecognitionTarget.ForDistribution:
                        default:
                            identifier = _logIssueClass;
                            break;
                    }
                    if (!issuesWithConflict.Contains(identifier))
                    {
                        var messageParams = new[] { $"{DocumentIssueControlConstants.FIELD_ID}{fieldRecognitionConfiguration.Field.Id}" };
                        var message = DocumentIssueConstants.OrganizationvalreZaRecognition_Missing;
                        var resolveAction = GetResolveAction(fieldRecognitionConfigurations, recognitionTarget);

                        _logService.Insert(_container.RecognitionDocument.ArchiveId, message, barcode,
                            "Error", EnvironmentTools.UserName, stationName, messageParams,
							null,							
							identifier,
							resolveAction);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the match result list into a List and reuses the List overload unchanged.
        /// </summary>
        private void LogResults(string context, OrganizationvalreZaMatchResultList results, string logtype = "Info")
        {
            LogResults(context, results.ToList(), logtype);
        }

        /// <summary>
        /// The first entry starts with the split prefix, the context and the result count.
        /// Parameter {0} is the newline marker and {1} is the count. Each further block starts a
        /// fresh message with empty parameters, so only the first entry carries the header.
        /// </summary>
        private void LogResults(string context, List<OrganizationvalreZaMatchResult> results, string logtype = "Info")
        {
            var message = new StringBuilder();

            var messageParams = new List<string>();
            messageParams.Add(DocumentIssueControlConstants.NEWLINE);
            message.Append(DocumentIssueControlConstants.Prefix_SplitMessage);
            message.Append(context);
            message.Append("{0}");
            message.Append(DocumentIssueControlConstants.SeparatorChar);
            // With a null or empty list, a single "none found" entry is written and no blocks are
            // produced.
            if (results == null || results.Count == 0)
            {
                message.Append("Es wurden keine " + _messagePrefix + " ermittelt.");
                WriteLog(message.ToString(), messageParams.ToArray(), logtype);
            }
            else
            {
                message.AppendLine("Es wurden {1} " + _messagePrefix + " ermittelt. {0}");
                messageParams.Add(results.Count.ToString());
                int blockSize = 5;
                // The division is done in decimal so that Ceiling rounds up a partial block. For
                // example, 12 results give ceiling(2.4) = 3 blocks covering results 1-5, 6-10 and
                // 11-12.
                var blockCount = (int)Math.Ceiling((decimal)results.Count / blockSize);
                for (int i = 0; i < blockCount; i++)
                {
                    if (i > 0)
                    {
                        message = new StringBuilder();
                        messageParams = new List<string>();
                    }
                    // The list is sorted by level and then by unit key before each block is taken,
                    // so the Skip/Take slices follow one fixed order and numbering stays
                    // continuous across entries.
                    IEnumerable<OrganizationvalreZaMatchResult> resultBlock =
                        results.OrderBy(r => r.OrganizationvalreZa).
                        ThenBy(r => r.OrganizationalUnitKey).Skip(i * blockSize).Take(blockSize);

                    var start = i * blockSize + 1;
                    var stop = (i + 1) * blockSize;
                    // Clamps the last block's upper bound to the real count, so 12 results show
                    // "11 - 12" rather than "11 - 15".
                    if (stop > results.Count)
                    {
                        stop = results.Count;
                    }
                    message.AppendLine($"Ergebnisse: {start} - {stop} von {results.Count}");
                    // Passing start continues the "Ergebnis" numbering from the block's first
                    // position instead of restarting at 1.
                    message.Append(GetLogMessage(resultBlock, start));
                    WriteLog(message.ToString(), messageParams.ToArray(), logtype);
                }
            }
        }

        /// <summary>
        /// Renders each result followed by its distinct column hits, one per line and indented by
        /// four spaces. Results are separated by a blank line.
        /// </summary>
        private string GetLogMessage(IEnumerable<OrganizationvalreZaMatchResult> results, int counter = 1)
        {
            var message = new StringBuilder();

            int maxCount = results.Count();

            foreach (var result in results)
            {
                if (message.Length > 0)
                {
                    message.AppendLine();
                }

                message.AppendLine($"Ergebnis {counter++}/{maxCount}:");
                message.Append(result);
                message.AppendLine();
                message.Append("Spaltentreffer:");

                var columnResults = new List<string>();

                var resultColumns = result.MatchColumnResultList;
                // Column hits are ordered by descending rating, with null ratings last. Duplicate
                // text is dropped after its first occurrence, so the highest-rated copy of each
                // line is the one kept.
                foreach (var item in resultColumns.OrderByDescending(x => x.ClassificationItem?.TypeRating?.Rating).ToArray())
                {
                    var columnResult = item.ToString();
                    if (!columnResults.Contains(columnResult)) columnResults.Add(columnResult);
                }

                var columnResultsList = new StringBuilder();

                foreach (var columnResult in columnResults)
                {
                    columnResultsList.AppendLine();
                    columnResultsList.Append("    ");
                    columnResultsList.Append(columnResult);
                }

                message.Append(columnResultsList);
            }
            var messageString = message.ToString();

            return messageString;
        }

        /// <summary>
        /// Returns the action covering both recipient region and synonyms when any column of any
        /// configuration is of type MailSynonyms. An empty configuration list yields the plain
        /// recipient-region action.
        /// </summary>
        private string GetResolveAction(FieldRecognitionConfigurationList fieldRecognitionConfigurations, OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            var anyRuleWithMailSynonymsRecognition = fieldRecognitionConfigurations.SelectMany(f => f.ColumnConfigurations.Select((ValueListColumnRecognitionConfiguration c) => c.ValueListColumnDescription)).Any(c => c.ValueListColumnType == ValueListColumnType.MailSynonyms);

            if (anyRuleWithMailSynonymsRecognition)
            {
                return ResolveAction.EMP_Empfaengerregion_Und_Synonyme;
            }
            else
            {
                return ResolveAction.EMP_Empfaengerregion;
            }
        }

        /// <summary>
        /// Prints the classification and writes it to "&lt;export path&gt;/&lt;original file
        /// name&gt;_P2.txt". Any exception is logged and swallowed, so this output cannot interrupt
        /// recognition.
        /// </summary>
        private void DebugHelper(ClassificationItemList classificationItems)
        {
            try
            {
                // The output file name is derived from the original file name, so nothing is
                // written without one.
                if (string.IsNullOrWhiteSpace(_container.RecognitionDocument.OriginalFileName))
                {
                    Log.Warn("OriginalFileName IsNullOrWhiteSpace");
                    return;
                }
                classificationItems.DebugPrintoutClassification();

                var path = _container.Profile.GetExportPath();
                var fileName = new System.IO.FileInfo(_container.RecognitionDocument.OriginalFileName).Name;
                classificationItems.PrintToFileoutClassification(System.IO.Path.Combine(path, fileName + "_P2.txt"));
            }
            catch (Exception e)
            {
                Log.Error(e.Message, e);
            }
        }
        #endregion

        /// <summary>
        /// Overwrites the item's text with the text rebuilt from its inner items.
        /// </summary>
        public static void RefreshOcrItemText(OcrItem ocrItem)
        {
            ocrItem.Text = GetTextFromInnerItems(ocrItem);
        }

        public static string GetTextFromInnerItems(OcrItem ocrItem)
        {
            var text = new StringBuilder();
            int offset = 0;

            // When the item lists itself as its first inner item, that entry is skipped so its own
            // text is not repeated.
            if (ocrItem == ocrItem.InnerItems.FirstOrDefault())
            {
                offset = 1;
            }

            var items = ocrItem.InnerItems.Skip(offset).ToArray();

            // Min throws InvalidOperationException when no inner items remain after the skip, so
            // at least one inner item other than the item itself is required.
            int startingLine = items.Min(x => x.Line);

            foreach (var item in items)
            {
                if (text.Length > 0 && startingLine != item.Line)
                {
                    text.AppendLine().Append(item.Text);
                    startingLine = item.Line;
                }
                else
                {
                    if (text.Length > 0) text.Append(" ");
                    text.Append(item.Text);
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Page numbers are 1-based here. An empty list is returned when there is no reader or it
        /// reports no pages.
        /// </summary>
        private List<RecognitionResult> GetWordGroups(int page)
        {
            var list = new List<RecognitionResult>();

            if (_container.MultiPageResultReader == null ||
                _container.MultiPageResultReader.PageCount <= 0)
            {
                return list;
            }

            // page 1 reads the first entry of OcrPages; a page number outside the reader's pages
            // is not checked before indexing.
            SinglePageResultReader pageReader = _container.MultiPageResultReader.OcrPages[page - 1];

            foreach (var wordGroup in GetWordGroups(pageReader))
            {
                // Each word group becomes an OCR-source result linked to its OCR item, so
                // GetRegionLogText prints the linked item's text for these results.
                RecognitionResult result = new RecognitionResult(RecognitionSource.Ocr);
                result.LinkedOcrItem = wordGroup;
                result.Page = pageReader.Page;
                list.Add(result);
            }

            return list;
        }
    }
}
