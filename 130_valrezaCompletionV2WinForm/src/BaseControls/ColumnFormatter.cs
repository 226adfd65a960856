/*
 * Formats a field's value for a line-item column and writes it into a completion cell, using the
 * doctype chosen in the current completion session.
 */
using System.Collections.Generic;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;

namespace valreza.CompletionV2.WinForm.BaseControls
{
  public class ColumnFormatter
  {
    #region Fields

    private static readonly ILog _log = LogManager.GetLogger(typeof(ColumnFormatter));

    #endregion Fields

    public static void FormatTextAndSetForColumn(ICompletionCell cell, Field field, object internalObject)
    {
      string text = ColumnFormatterService.GetFormattedTextForColumn(
        field,
        internalObject,
        CompletionSession.Instance.ChosenDoctype
        );
      // Stores the formatted text together with the raw object, passing an empty list and null for
      // the remaining arguments, so the cell keeps both the displayed text and the underlying
      // value.
      cell.Set(text, internalObject, new List<string>(), null);
    }
  }
}
