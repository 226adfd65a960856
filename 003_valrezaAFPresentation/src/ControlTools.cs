using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace valreza.AF.Presentation {

  public static class ControlTools {
    public static T GetParentByType<T>(this Control control) where T : class {
      if (control == null) return null;
      // The start control itself is tested first, so a control of type T returns itself rather
      // than an ancestor.
      if (control is T) return control as T;
            
      // Try again with parent
      if (control.Parent == null) return null;
      return GetParentByType<T>(control.Parent);
    }

    public static Control FindActiveControl(this Control control) {
      var cc = control as ContainerControl;
      while (cc != null) {
        // A container with no active control stops the walk; the method returns the innermost
        // container reached, never null unless the input was null.
        if (cc.ActiveControl == null) return control;
        control = cc.ActiveControl;
        cc = control as ContainerControl;
      }
      return control;
    }

    /// <summary>
    /// Matches descendants only, at any depth; the control never contains itself.
    /// </summary>
    public static bool Contains(Control control, Control controlToSearch) {
      if (control == null) return false;
      foreach (Control child in control.Controls) {
        if (child == controlToSearch) return true;
        if (Contains(child, controlToSearch)) return true;
      }
      return false;
    }
    
    #region GetFirstControlByType

    /// <summary>
    /// Depth-first search in TabIndex order: a matching child wins over later siblings, but a
    /// non-matching child's descendants are searched before those siblings. The start control
    /// itself is never returned.
    /// </summary>
    public static T GetFirstControlByType<T>(this Control control) where T : class {
      if (control == null) return null;
      
      // Loop through all child controls of the control
      // But order them by TabIndex property
      foreach (Control child in control.Controls.Cast<Control>().OrderBy(c => c.TabIndex)) {
        if (child is T) return child as T;
        
          var candidate = GetFirstControlByType<T>(child);
          if (candidate != null) return candidate;
      }
      return null;
    }

    /// <summary>
    /// Collects every descendant of type T in Controls order, parent before its children; the start
    /// control is excluded and a null control yields an empty list.
    /// </summary>
    public static ICollection<T> GetListOfControls<T>(this Control control) where T : class {
      List<T> list = new List<T>();
      if (control != null) {
        // Loop through all child controls of the control
        foreach (Control child in control.Controls) {
          if (child is T) list.Add(child as T);
          // Now find child type in nested controls
          var subList = GetListOfControls<T>(child);
          if (subList != null) list.AddRange(subList);
        }
      }
      return list;
    }

    #endregion

    #region control

    public static bool IsContainerControl(Control control)
      => control is GroupBox || control is Panel || control is IContainerControl || control is XtraPanel;

    public static Control GetControlByName(this Control control, string name) {
      // Name comparison is ordinal and case-sensitive; the start control itself can match. A null
      // control throws here.
      if (control.Name == name) return control;

      foreach (Control child in control.Controls) {
        Control ret = GetControlByName(child, name);
        if (ret != null)
          return ret;
      }
      return null;
    }

    #endregion

    #region Tree related tools

    /// <summary>
    /// Method for relative generic control tree printing.
    /// </summary>
    /// <param name="control">The control that will be top most parent in the Tree list</param>
    /// <returns>Simple string representation of the nested controls</returns>
    public static string PrintControlTree(Control control) {
      return new ControlTreePrinter().Execute(control);
    }

   #endregion

    /// <summary>
    /// Sorts descending by Location.Y, so this returns the lowest match; coordinates are relative
    /// to each control's own parent. Returns null on an empty sequence.
    /// </summary>
    public static Control GetBottomControlOfType<T>(IEnumerable<Control> controls) => 
      controls.Where(c => c is T).OrderByDescending(c => c.Location.Y).FirstOrDefault();

    /// <summary>
    /// Builds a dotted path from the root down, e.g. "MainForm.panel1.textBox1"; unnamed controls
    /// leave empty segments between dots.
    /// </summary>
    public static string GetFullNameList(Control control) {
      var ret = control.Name;
      while (control.Parent != null) {
        control = control.Parent;
        ret = control.Name + "." + ret;
      }
      return ret;
    }

    public static List<Control> GetParentStack(Control control) {
      var controlToGo = control;
      var ret = new List<Control>();
      ret.Add(controlToGo);
      while (controlToGo.Parent != null) {
        controlToGo = controlToGo.Parent;
        ret.Add(controlToGo);
      }

      // The list was built child-to-root, so reversing puts the root first and the start control
      // last.
      ret.Reverse();
      return ret;
    }
  }

  public class ControlTreePrinter {
    private char _paddingChar = '+';

    /// <summary>
    /// Sets the char used as tree branch indicator
    /// </summary>
    /// <param name="paddingChar">Setting the char for tree branch indicator</param>
    /// <returns>This printer instance</returns>
    public ControlTreePrinter Setup(char paddingChar) {
      _paddingChar = paddingChar;
      return this;
    }

    /// <summary>
    /// Main tree printing method
    /// </summary>
    /// <param name="control">Control that need to be printed</param>
    /// <returns>Text representation of the control tree</returns>
    public string Execute(Control control) {
      var sb = new StringBuilder();
      PrintControlTree(sb, control, 0);
      return sb.ToString();
    }

    private void PrintControlTree(StringBuilder sb, Control control, int level) {
      // The padding char (+ by default) will be used as Pad character.
      string padding = "".PadLeft(level, _paddingChar);
      var type = control.GetType();
      sb.AppendLine($"{padding} Name: '{control.Name}', Text: '{control.Text}', Type: {type}, TAB: {control.TabIndex}");
      // Recursive call to all child control

      foreach (Control child in control.Controls) {
        PrintControlTree(sb, child, level + 1);
      }
    }
  }
}
