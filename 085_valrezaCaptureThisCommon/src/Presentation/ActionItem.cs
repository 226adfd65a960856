/*
 * Wraps a DropDownAction<T> in a menu item whose caption is taken from the action, and adds
 * extension methods that report whether a tool strip or item collection already holds an entry
 * with a given text, either as the item's own caption or as its wrapped action's text.
 */
using System;
using System.Windows.Forms;


namespace valreza.CaptureThis.Common.Presentation
{
  public class ActionItem<T> : ToolStripMenuItem, IActionItem
  {
    private DropDownAction<T> _action;

    public DropDownAction<T> Action
    {
      get
      {
        return _action;
      }
      set
      {
        _action = value;
        // The caption is copied once, so later changes to the action's Text do not update the menu
        // item.
        Text = value.Text;
      }
    }

    public IDropDownAction DropDownAction { get { return Action; } }
  }

  public static class ToolStripExtensions
  {
    public static bool ContainsToolStripMenuItem(this ToolStrip collection, string text)
    {
      return ContainsToolStripMenuItem(collection.Items, text);
    }

    public static bool ContainsToolStripMenuItem(this ToolStripItemCollection collection, string text)
    {
      foreach (ToolStripItem item in collection)
      {
        // The first item whose caption or wrapped action text matches returns true; an empty
        // collection returns false.
        if (item.Text == text)
          return true;

        else if ((item as IActionItem) is IActionItem action && action.DropDownAction.Text == text)
        {
          return true;
        }
      }
      return false;
    }
  }
}
