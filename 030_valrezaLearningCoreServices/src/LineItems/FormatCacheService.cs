/*
 * Caches, per format id and per raw OCR text, whether that text matches a format, so each text is
 * normalized and matched only once per format. CheckFormat looks up the format's entry and calls
 * AddToCache when either the format or the text is missing. AddToCache runs the format's
 * normalizations and match, then stores the match's InternalResult, or null on no match. The
 * shared dictionary lives as long as the service instance until Clear empties it.
 */
namespace valreza.Learning.Core.Services.LineItems
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using valreza.AF.Common.PageOcr;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Domain.Entities.CI;

    public class FormatCacheService : ServiceBase, IFormatCacheService
    {
        /// <summary>
        /// Keyed by format Id; each entry maps raw OCR text to a cached match result, where null
        /// means no match.
        /// </summary>
        private readonly ConcurrentDictionary<int, FormatCache> _parsedFormatIdCache = new ConcurrentDictionary<int, FormatCache>();

        private class FormatCache
        {
            public ConcurrentDictionary<string, object> FormatMatches => _formatMatches;
            private readonly ConcurrentDictionary<string, object> _formatMatches = new ConcurrentDictionary<string, object>();
        }

        public bool CheckFormat(OcrItem ocrItem, Format relatedFormat)
        {
            // A miss on either the format id or the text triggers one evaluation, which then fills
            // the cache for later calls.
            if (!_parsedFormatIdCache.TryGetValue(relatedFormat.Id, out var formatCache))
                formatCache = AddToCache(ocrItem, relatedFormat);
            else if (!formatCache.FormatMatches.ContainsKey(ocrItem.Text))
                formatCache = AddToCache(ocrItem, relatedFormat);

            var relativeFormat = formatCache?.FormatMatches[ocrItem.Text];

            // Returns false both for a cached non-match and for a match whose InternalResult is
            // null.
            return relativeFormat != null;
        }

        private FormatCache AddToCache(OcrItem ocrItem, Format relatedFormat)
        {
            if (ocrItem == null)
                throw new ArgumentNullException(nameof(ocrItem));
            if (relatedFormat == null)
                throw new ArgumentNullException(nameof(relatedFormat));

            // The cache key is the raw text, but matching is done on the text after the format's
            // attached normalizations have run.
            string inputWithNormalization = relatedFormat.FormatProvider.RunNormalizations(ocrItem.Text, relatedFormat.AttachedOcrNormalizations.Select(c => c.NormalizationProvider));
            var value = relatedFormat.FormatProvider.IsMatch(inputWithNormalization);

            FormatCache formatCache = null;
            // If another thread adds the same id between the check and TryAdd, TryAdd fails, and
            // the indexer below then returns whichever entry is stored, so all callers share one
            // entry.
            if (!_parsedFormatIdCache.ContainsKey(relatedFormat.Id))
            {
                formatCache = new FormatCache();
                _parsedFormatIdCache.TryAdd(relatedFormat.Id, formatCache);
            }
            formatCache = _parsedFormatIdCache[relatedFormat.Id];

            if (value != null)
            {
                formatCache.FormatMatches[ocrItem.Text] = value.InternalResult;
            }
            else
            {
                // When not matching, cache null to prevent rerunning expensive IsMatch later
                formatCache.FormatMatches[ocrItem.Text] = null;
            }

            return formatCache;
        }
        public void Clear()
        {
            if (_parsedFormatIdCache.Count > 0)
                _parsedFormatIdCache.Clear();
        }
    }
}
