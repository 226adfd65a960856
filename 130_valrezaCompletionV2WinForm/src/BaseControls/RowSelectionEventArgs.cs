/*
 * Event data carrying a page number and a rectangle, both settable at any time and stored without
 * checks.
 */
using System;
using System.Drawing;

namespace valreza.CompletionV2.WinForm.BaseControls
{
   public class RowSelectionEventArgs : EventArgs
    {
      public int Page { get; set; }
      public Rectangle Region { get; set; }
    }
}
