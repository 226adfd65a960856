/*
 * Finds receiver names among the OCR words of one page, by whole page or by trained region, and
 * records the matching numbers in a shared AddressResultContainer. From the cache it builds one
 * first word per name for the given client. Each page word whose first word equals one of those,
 * or is close enough to it by Levenshtein percentage, gives a list of name indices.
 * CheckMatchingWordHelper checks the word against those names and returns its matches.
 * AddNumberResult then merges each match into the container, keeping one result per number.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// Finds receiver (client) names among the words of a page or of a trained region: each word
    /// that starts a name of the address cache (or is similar to its start by Levenshtein) is
    /// checked with its neighbours against that name, and every match is added as a number result.
    /// </summary>
    public class ReceiverWordComparer
    {
        public enum SearchMode
        {
            Fulltext,
            TrainedRegion
        }

        public void AnalyseWordsForReceiver(RecognitionContainer recognitionContainer, SinglePageResultReader reader, IEnumerable<OcrItem> words,
            SearchMode searchMode, IDatabaseSearchCache cache, List<Client> clients, string nameColumn, string nameSynonymsColumn,
            bool useLevenshtein, int minLevenshteinPercentage, CheckMatchingWordHelper matcher, bool isReceiverPropertyField,
            List<Address> receiverAddresses, AddressType addressType, AddressResultContainer result, Field receiverField, Field receiverRegionField,
            bool useMaxTime, int maxTimePerPageInMinutes, Stopwatch stopwatch, int maxTimePerDocumentInMinutes, int clientId, bool stopAfterFirstMatch)
        {
            if (reader == null || words == null)
                return;

            var clientIds = new List<int> { clientId };
            // Position i in this list is the position of the name in the cache's column values, so
            // the indices built below refer back to those names; a null name becomes an empty
            // first word.
            var firstWordsOfNames = cache.GetColumnValues(nameColumn, clientIds)
                .Select(name => (name?.ToString() ?? "").NormalizeForAddressCheck().Split(' ').FirstOrDefault() ?? "").ToList();
            var levenshtein = new VectorLevenshtein();
            // The page's time is measured from here on the same stopwatch that also holds the time
            // spent on the whole document.
            var pageStart = stopwatch.Elapsed;

            foreach (var word in words.Where(w => w != null && !string.IsNullOrWhiteSpace(w.Text)))
            {
                // The loop ends when the minutes spent on this page (since pageStart) or the
                // stopwatch's elapsed minutes pass their limits; it only ends between words, never
                // during one.
                if (useMaxTime && ((stopwatch.Elapsed - pageStart).Minutes > maxTimePerPageInMinutes || stopwatch.Elapsed.Minutes > maxTimePerDocumentInMinutes))
                    break;

                var wordText = word.Text.NormalizeForAddressCheck().Split(' ').FirstOrDefault() ?? "";
                // Single characters are skipped, e.g. a word that normalizes to "a"; a word whose
                // first part is empty is also skipped.
                if (wordText.Length < 2)
                    continue;

                // Names with an empty first word never match; e.g. first words ["abc", "", "xyz"]
                // and word "abc" give indices [0], or more if Levenshtein is on and other first
                // words reach minLevenshteinPercentage.
                var indices = Enumerable.Range(0, firstWordsOfNames.Count).Where(i => firstWordsOfNames[i].Length > 0
                    && (firstWordsOfNames[i] == wordText || (useLevenshtein && levenshtein.GetEqualPercentage(firstWordsOfNames[i], wordText) >= minLevenshteinPercentage))).ToList();
                if (indices.Count == 0)
                    continue;

                foreach (var match in matcher.CheckMatchingWord(word, indices, reader, clientIds))
                {
                    AddNumberResult(result, match, reader.Page, receiverField, searchMode);
                }

                // Any number result in the container counts here, including one added by an
                // earlier call that used the same container.
                if (stopAfterFirstMatch && result.NumberResults.Any())
                    break;
            }
        }

        /// <summary>
        /// A number found again keeps the result with the most points.
        /// </summary>
        private static void AddNumberResult(AddressResultContainer result, ContactEntryMatchResult match, int page, Field receiverField, SearchMode searchMode)
        {
            // Results are keyed by number: if one exists with at least as many points, it is kept.
            // With 80 points, a new match with 90 replaces it and one with 80 is dropped.
            var existing = result.NumberResults.FirstOrDefault(r => r.Text == match.Number);
            if (existing != null && existing.Points >= match.Points)
                return;
            result.NumberResults.Remove(existing);

            // The source depends on the search mode: a trained region gives SenderTraining and
            // full text gives FreeForm. Without an OCR item the region is Rectangle.Empty, and
            // without a receiver field the field id is 0.
            result.NumberResults.Add(new RecognitionResult(searchMode == SearchMode.TrainedRegion ? RecognitionSource.SenderTraining : RecognitionSource.FreeForm)
            {
                Text = match.Number,
                InternalValue = match.Number,
                Points = match.Points,
                Page = page,
                ClientId = match.ClientId,
                LinkedOcrItem = match.OcrItem,
                Region = match.OcrItem?.Region ?? System.Drawing.Rectangle.Empty,
                FieldId = receiverField?.Id ?? 0,
                FieldName = receiverField?.Name,
                InternalNameOfField = receiverField?.InternalName
            });
        }
    }
}
