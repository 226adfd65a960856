/*
 * Event data holding one flag for whether data changed; false by default.
 */
using System;

namespace valreza.CaptureThis.Common.Presentation


{
  public class DataChangedEventArgs : EventArgs
  {
    public bool DataChanged { get; set; }

    public DataChangedEventArgs(bool changed)
    {
      DataChanged = changed;
    }

    public DataChangedEventArgs() : this(false) { }
  }
}
