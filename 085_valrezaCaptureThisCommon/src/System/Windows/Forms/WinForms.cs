/*
 * Extension methods for WinForms controls. They reverse the order of controls of one type inside a
 * ControlCollection, find a control's parent form and whether that form is loaded, and format key
 * event arguments as log text. They also check every item of a CheckedListBox and show the
 * DevExpress list box item under the mouse in a message box. The methods share no state, and the
 * parent-form lookup and the full name both rely on ControlTools.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.Data;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cursor = System.Windows.Forms.Cursor;
using MessageBox = System.Windows.Forms.MessageBox;
using TextBox = System.Windows.Forms.TextBox;

namespace System.Windows.Forms
{
  public static class ControlCollectionExtensions
  {
    /// <summary>
    /// Kehrt die Reihenfolge aller Controls vom Typ <typeparamref name="T"/> in der Auflistung um.
    /// </summary>
    /// <typeparam name="T">Der Basis-Control-Typ, dessen Instanzen umgekehrt werden sollen.</typeparam>
    /// <param name="controls">Die Control-Collection, in der die Umkehrung durchgeführt wird.</param>
    public static void ReverseControlsOfType<T>(this Control.ControlCollection controls)
             where T : Control
    {
      // A null or empty collection is left as it is.
      if (controls == null || controls.Count == 0)
        return;

      // Stores the position of each control of type T, so the reversed controls go back into
      // exactly those positions.
      var controlsWithIndex = new List<(int index, Control control)>();
      for (int i = 0; i < controls.Count; i++)
      {
        if (controls[i] is T)
          controlsWithIndex.Add((i, controls[i]));
      }

      // With no matching control, or only one, there is nothing to reverse.
      if (controlsWithIndex.Count < 2)
        return;

      var reversed = controlsWithIndex.Select(x => x.control).Reverse().ToList();
      // ordered is a snapshot of the current order, and the collection itself changes only in the
      // SetChildIndex loop below.
      var ordered = controls.Cast<Control>().ToList();
      // Only the slots of type T are overwritten, so other controls keep their positions. Example:
      // [A:T, x, B:T, C:T] has T at 0, 2 and 3, the reversed list is C, B, A, and the result is
      // [C, x, B, A].
      for (int i = 0; i < controlsWithIndex.Count; i++)
      {
        ordered[controlsWithIndex[i].index] = reversed[i];
      }
      for (int i = 0; i < ordered.Count; i++)
      {
        // Each SetChildIndex shifts the other controls, so the full target order is applied from the
        // first slot upwards, leaving every slot before i already final.
        controls.SetChildIndex(ordered[i], i);
      }
    }
  }

  public static class ControlExtensions
  {
    public static string GetFullName(this Control control)
    {
      var result = ControlTools.GetFullNameList(control);
      return result;
    }

    /// <summary>
    /// Returns true if the parent form has focus. Otherwise it returns the form's IsShown flag when
    /// the form is a FormBaseWithServices, and false when there is no parent form or it is some
    /// other unfocused form.
    /// </summary>
    public static bool IsParentFormLoaded(this Control control)
    {
      Form form = GetParentForm(control);
      if (form != null)
      {
        if (form.Focused)
        {
          return true;
        }
        if (form is FormBaseWithServices f)
        {
          return f.IsShown;
        }
      }
      return false;
    }

    public static Form GetParentForm(this Control control)
    {
      // Returns the first Form found in the list from ControlTools, in that list's order, and
      // writes a debug line. Returns null when the list contains no Form.
      List<Control> parentStack = ControlTools.GetParentStack(control);
      foreach (Control parentControl in parentStack)
      {
        if (parentControl is Form parentForm)
        {
          DebugCTTools.WriteLine4Debug("Found '" + parentForm.Name + "' as Parent Form for " + control.Name, true);
          return parentForm;
        }
      }
      return null;
    }
  }

  public static class KeyEventArgsExtensions
  {
    public static string WriteAsString(this KeyEventArgs e)
    {
      // Modifiers are added as a prefix in a fixed order, so Ctrl+Shift+A gives "STRG+SHIFT+A"
      // before the KeyData part.
      string modifiers = e.Control ? "STRG+" : "";
      modifiers += e.Shift ? "SHIFT+" : "";
      modifiers += e.Alt ? "ALT+" : "";

      string result = $"KeyEventArgs: {modifiers}{e.KeyCode} | {e.KeyData} (Handled={e.Handled}|SuppressKeyPress={e.SuppressKeyPress})";

      return result;
    }

    public static string WriteAsString(this PreviewKeyDownEventArgs e)
    {
      string modifiers = e.Control ? "STRG+" : "";
      modifiers += e.Shift ? "SHIFT+" : "";
      modifiers += e.Alt ? "ALT+" : "";

      string result = $"PreviewKeyDownEventArgs: {modifiers}{e.KeyCode} | {e.KeyData} (IsInputKey={e.IsInputKey})";

      return result;
    }
  }

  public static class CheckedListBoxExtension
  {
    public static void CheckAll(this CheckedListBox clb, bool state)
    {
      for (int i = 0; i < clb.Items.Count; i++)
      {
        clb.SetItemChecked(i, state);
      }
    }
  }

  public static class ListBoxControlExtension
  {
    public static void ShowItemUnderCursorAsMessageBox(this ListBoxControl listBox)
    {
      if (listBox != null)
      {
        // Cursor.Position is in screen coordinates, so it is converted to the list box's client
        // area before hit testing. A negative index means no item is under the point, and then
        // nothing is shown.
        System.Drawing.Point clientPoint = listBox.PointToClient(Cursor.Position);
        int index = listBox.IndexFromPoint(clientPoint);

        if (index < 0)
          return;

        var item = listBox.Items[index];
        if (item != null)
        {
          string itemText = item.ToString();
          MessageBoxAdapter.Show(itemText, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }
      }
    }
  }
}
