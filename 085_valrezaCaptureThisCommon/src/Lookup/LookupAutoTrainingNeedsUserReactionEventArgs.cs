/*
 * Event data asking a handler to react during lookup auto-training: it offers table names and a
 * fixed detail text, and the handler answers through Cancel and SelectedTable.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Lookup
{
  public class LookupAutoTrainingNeedsUserReactionEventArgs:EventArgs
  {
    private readonly string _detailText;

    public LookupAutoTrainingNeedsUserReactionEventArgs(List<string> lookupTableNames, string detailText)
    {
      // The list is stored as passed, not copied, so changes by the caller or the handler are seen
      // by both.
      LookupTableNames = lookupTableNames;
      _detailText = detailText;
    }

    public bool Cancel { get; set; }

    public List<string> LookupTableNames { get; set; }

    public string SelectedTable { get; set; }

    public string DetailText
    {
      get { return _detailText; }
    }
  }
}
