/*
 * Reorders groups of recognition results so that non-empty groups come first, followed by the
 * groups whose lowest region reaches furthest down the page, and gives each result points that
 * shrink with its group's rank.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ResultSorter;
using System;
using System.Linq;

namespace valreza.Recognition {
  /// <summary>
  /// Prefers results that are more bottom
  /// </summary>
  [Serializable]
  public class GetLowestLocation : SorterBase {
    public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray) {
      if (resultsArray == null ||
          resultsArray.Length == 0) {
        AddDetail(StaticVariables.NoResultsToSort);
        return null;
      } else {
        if (Testmode) {
          AddDetail("Start sorting with results", resultsArray);
        }
        // Null groups are dropped, and an empty group ranks with a bottom of 0 through
        // DefaultIfEmpty.
        var tempResults = resultsArray
                  .Where(c => c != null)
                  .OrderByDescending(c => c.Length > 0)
                  .ThenByDescending(c => c.Select(x => x.Region.Bottom).DefaultIfEmpty().Max());
        if (tempResults.Count() == 0) return null;
        int count = tempResults.Count();
        // With 3 groups, advance is 33, so the results get 100, 67 and 34 times
        // PointMultiplicator. With more than 100 groups, advance is 0 and every group gets the
        // full 100.
        int advance = 100 / count;
        int counter = 0;
        foreach (var resultList in tempResults)
        {
          foreach (var result in resultList)
          {
            result.Points += (100 - (advance * counter)) * PointMultiplicator;
          }
          counter++;
        }
        return tempResults.ToArray();
      }
    }

    public override string ToString() {
      return "Get Lowest";
    }
  }
}
