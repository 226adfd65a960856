/*
 * Picks the document with the most safe fields, breaking ties by the most plausible fields and
 * then by the fewest fields. Null entries are skipped, and a null, empty or all-null list yields
 * null.
 */
using System.Collections.Generic;
using System.Linq;

using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Recognition.Recognition.ResultMerger
{
    public static class BestDocumentAnalyzer
    {
        public static RecognitionDocument GetBestDocument(List<RecognitionDocument> documents)
        {
            if (documents == null || documents.Count == 0) return null;

            // Any remaining tie goes to the earliest document in the list, since LINQ ordering is
            // stable.
            var doc = documents.Where(c => c != null)
                .OrderByDescending(c => c.SafeFieldCount())
                .ThenByDescending(c => c.PlausibleFieldCount())
                .ThenBy(c => c.FieldCount())
                .FirstOrDefault();

            return doc;
        }
    }
}
