/*
 * Plain WinForms counterpart of ControlTypeDevExpressMapping: the same short names for panels,
 * tabs, labels, text boxes, group boxes and buttons map to standard or completion WinForms types,
 * on top of the shared entries from ControlTypeMappingBase.
 */
namespace valreza.Completion.Layouts.Configured;

using System.Windows.Forms;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.BaseControls;

public class ControlTypeWinFormsMapping : ControlTypeMappingBase
{
   public ControlTypeWinFormsMapping()
   {
      this.Add(CompletionControlTypeNames.Panel, typeof(CompletionControlBase).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.FlowLayoutPanel, typeof(FlowLayoutCompletionControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.TabControl, typeof(CompletionTabControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.TabPage, typeof(CompletionTabPage).AssemblyQualifiedName);
      // This maps to the WinForms Label, which ControlGroupManager treats as a group label just
      // like the DevExpress LabelControl.
      this.Add(CompletionControlTypeNames.Label, typeof(Label).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.TextBox, typeof(TextBox).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.GroupBox, typeof(GroupBox).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.Button, typeof(Button).AssemblyQualifiedName);
   }
}
