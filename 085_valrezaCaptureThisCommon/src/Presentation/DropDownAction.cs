/*
 * Simple holders pairing display text with a callback, one generic over DropdownActionFunc<T> and
 * one using a parameterless Action; ToString returns Text for display in lists.
 */
using System;

namespace valreza.CaptureThis.Common.Presentation

{
  public class DropDownAction<T> : IDropDownAction
  {
    public override string ToString()
    {
      return Text;
    }

    public string Text { get; set; }

    public DropdownActionFunc<T> Function { get; set; }
  }

  public class DropDownAction : IDropDownAction
  {
    public string Text { get; set; }
    public Action Function { get; set; }

    public override string ToString()
    {
      return Text;
    }
  }
}
