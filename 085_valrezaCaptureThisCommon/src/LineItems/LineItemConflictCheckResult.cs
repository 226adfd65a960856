/*
 * Carries the outcome of a line item check: the chosen action, the set and line item ids to merge
 * with, and a list of conflicts that callers fill through the read-only getter.
 */
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.LineItems
{
  public class LineItemConflictCheckResult
  {
    private readonly List<TrainedLineItemConflict> _trainedLineItemConflicts = new List<TrainedLineItemConflict>();

    public LineItemCheckAction LineItemCheckAction { get; set; }
    public int SetIdToMergeWith { get; set; }
    public int LineItemIdToMergeWith { get; set; }
    public List<TrainedLineItemConflict> TrainedLineItemConflicts
    {
      get { return _trainedLineItemConflicts; }
    }
  }
}
