/*
 * Tracks named controls in named groups and keeps each group's labels visible only while at least
 * one non-label member is visible. Register records a control under its Name and subscribes
 * non-labels to VisibleChanged. Each change looks up the group by the sender's name and
 * re-evaluates it through CheckGroup. A single shared instance holds all state, so control names
 * must be unique across every group.
 */
namespace valreza.Completion.Layouts.Configured;

using System.Collections.Generic;
using System.Windows.Forms;

internal class ControlGroupManager
{
   public static ControlGroupManager Instance { get; } = new ControlGroupManager();

   Dictionary<string, List<Control>> controlsByGroupName = new Dictionary<string, List<Control>>();
   Dictionary<string, string> controlNameToGroupNameMapping = new Dictionary<string, string>();
   /// <summary>
   /// Set while CheckGroup updates label visibility, so Control_VisibleChanged ignores events
   /// raised during that update.
   /// </summary>
   bool visibleChangedEventDisabled = false;

   ControlGroupManager()
   {
   }

   public void Register(string groupName, Control control)
   {
      // A name that is already registered is ignored, even under a different group, so the first
      // registration wins.
      if (false == controlNameToGroupNameMapping.ContainsKey(control.Name))
      {
         List<Control> controls;
         if (false == controlsByGroupName.TryGetValue(groupName, out controls))
         {
            controls = new List<Control>();
            controlsByGroupName.Add(groupName, controls);
         }

         controls.Add(control);
         controlNameToGroupNameMapping[control.Name] = groupName;

         // Labels join the group as followers only; they never trigger a check themselves.
         if (control is Label or DevExpress.XtraEditors.LabelControl)
            return;

         // Removing the handler before adding it keeps a single subscription if it was attached
         // before.
         control.VisibleChanged -= this.Control_VisibleChanged;
         control.VisibleChanged += this.Control_VisibleChanged;
      }
   }

   public void UnRegister(Control control)
   {
      bool found = false;
      foreach (var item in controlsByGroupName)
      {
         // Removal is by reference across all groups; the name mapping is dropped only if the
         // control was found in at least one group.
         int removeCount = item.Value.RemoveAll(x => x.Equals(control));
         if (removeCount > 0)
         {
            control.VisibleChanged -= this.Control_VisibleChanged;
            found = true;
         }
      }

      if (found)
      {
         controlNameToGroupNameMapping.Remove(control.Name);
      }
   }

   void Control_VisibleChanged(object sender, System.EventArgs e)
   {
      if (visibleChangedEventDisabled)
         return;

      var senderControl = sender as Control;
      string groupName;
      List<Control> controls;
      if (
               (
                   senderControl != null
                   &&
                   controlNameToGroupNameMapping.TryGetValue(senderControl.Name, out groupName)
               )
               &&
               controlsByGroupName.TryGetValue(groupName, out controls)
           )
      {
         this.CheckGroup(controls);
      }
   }

   /// <summary>
   /// Example: a group of one label and two text boxes with both boxes hidden leaves
   /// allICotrolsNotVisible true, so the label is hidden. A group that holds only labels hides them
   /// as well.
   /// </summary>
   void CheckGroup(List<Control> groupControls)
   {
      var groupControlLabels = new List<Control>();
      bool allICotrolsNotVisible = true;

      foreach (var child in groupControls)
      {
         if (child is Label or DevExpress.XtraEditors.LabelControl)
         {
            groupControlLabels.Add(child);
         }
         else if (child.Visible)
         {
            allICotrolsNotVisible = false;
         }
      }

      try
      {
         visibleChangedEventDisabled = true;

         // Hide label, because there is no child available now
         foreach (var child in groupControlLabels)
         {
            child.Visible = !allICotrolsNotVisible;
         }
      }
      finally
      {
         visibleChangedEventDisabled = false;
      }
   }

   public void CheckGroups()
   {
      foreach (var item in controlsByGroupName.Values)
      {
         this.CheckGroup(item);
      }
   }

   /// <summary>
   /// Handlers that are already attached stay attached; with both maps empty,
   /// Control_VisibleChanged finds no group and does nothing.
   /// </summary>
   public void Clear()
   {
      this.controlsByGroupName.Clear();
      this.controlNameToGroupNameMapping.Clear();
   }
}
