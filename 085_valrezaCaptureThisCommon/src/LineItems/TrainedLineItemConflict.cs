/*
 * Pairs a trained line item id with a text describing the conflict.
 */
using valreza.CaptureThis.Common.Lookup;

namespace valreza.CaptureThis.Common.LineItems
{
  public class TrainedLineItemConflict
  {
    public int TrainedLineItemId { get; set; }
    public string Description { get; set; }
  }
}
