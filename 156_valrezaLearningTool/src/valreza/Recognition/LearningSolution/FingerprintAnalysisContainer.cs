/*
 * Tallies fingerprint analysis results in one list exposed as Results. The filter-item overload
 * finds an entry by item equality, adds one to its count and renames it to the item's FullText.
 * The string overload finds an entry by name and overwrites its count. Either overload appends a
 * new entry when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.LearningTool.UI.FingerprintControls;

namespace valreza.Recognition.LearningSolution
{
    public class FingerprintAnalysisContainer
    {
        public List<FingerprintAnalysisResult> Results { get { return results; } set { results = value; } }

        List<FingerprintAnalysisResult> results = new List<FingerprintAnalysisResult>();

        internal void AddShortcut(FilterItemBase item)
        {
            // Matches by Equals on the filter item; a result added by name only, with no filter
            // item, never matches.
            var foundResult = results.FirstOrDefault(c => c.FilterItem != null && c.FilterItem.Equals(item));
            if (foundResult == null)
            {
                foundResult = new FingerprintAnalysisResult();
                results.Add(foundResult);
            }

            foundResult.FilterItem = item;
            foundResult.Name = item.FullText;
            // Two calls with equal items leave one entry with Count 2.
            foundResult.Count++;
        }

        internal void AddShortcut(string shortcut, int count)
        {
            var foundResult = results.FirstOrDefault(c => c.Name == shortcut);
            if (foundResult == null)
            {
                foundResult = new FingerprintAnalysisResult();
                results.Add(foundResult);
            }

            foundResult.Name = shortcut;
            // Overwrites rather than adds: calls with ("x", 3) then ("x", 5) leave Count 5.
            foundResult.Count = count;
        }
    }
}
