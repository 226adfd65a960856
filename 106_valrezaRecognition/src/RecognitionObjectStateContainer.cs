/*
 * Keeps the current recognition state for each page of a document, keyed by page number. SetState
 * builds a new state from clones of the given result set and pre-recognized result arrays plus a
 * locale id, and replaces any earlier state for that page. GetState returns the stored state, or
 * null when the page has none.
 */
using System.Collections.Generic;

using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition {
    /// <summary>
    /// Aktuelle Recognition Ergebnisse eines Dokuments anhand der Seiton (Value)
    /// </summary>
    public class RecognitionObjectStateContainer {
        Dictionary<int, RecognitionObjectState> pageState = new Dictionary<int, RecognitionObjectState>();

        /// <summary>
        /// liefert die Ergebnisse einer Seite oder null
        /// </summary>
        public RecognitionObjectState GetState(int page) {
            // A page with no stored state gives null instead of a KeyNotFoundException.
            if (pageState == null || !pageState.ContainsKey(page))
                return null;
            else
                return pageState[page];
        }

        public void SetState(int page, RecognitionResultSet resultSet, List<RecognitionResult[]> PreReconizedResults, int lcid) {
            RecognitionObjectState newState = new RecognitionObjectState();
            if (resultSet != null) {
                // The state holds a Clone() of the caller's result set, not the caller's instance.
                newState.ResultSet = (RecognitionResultSet)resultSet.Clone();
            }
            if (PreReconizedResults != null) {
                newState.PreReconizedResults = new List<RecognitionResult[]>();
                foreach (RecognitionResult[] array in PreReconizedResults) {
                    // Null arrays are skipped, so the stored list can be shorter than the input.
                    // Each element is cloned, so elements must be non-null.
                    if (array != null) {
                        RecognitionResult[] array2 = new RecognitionResult[array.Length];
                        for (int i = 0; i < array.Length; i++) {
                            array2[i] = (RecognitionResult)array[i].Clone();
                        }
                        newState.PreReconizedResults.Add(array2);
                    }
                }
            }

            newState.Lcid = lcid;

            if (pageState == null)
                pageState = new Dictionary<int, RecognitionObjectState>();
            // A second call for the same page drops the whole earlier state, including fields the
            // new call leaves null.
            if (pageState.ContainsKey(page)) {
                pageState[page] = newState;
            } else {
                pageState.Add(page, newState);
            }
        }
    }
}
