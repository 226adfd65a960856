/*
 * Holds one pairing of a short name with a type name, and builds WinForms controls from layout
 * items. ControlFactory first treats a layout's type name as a real type name. Only when that
 * fails does it map the name through ControlTypeDevExpressMapping, then it instantiates the type
 * and gives the control the layout item's name.
 */
namespace valreza.Completion.Layouts.Configured;

using System;
using System.Windows.Forms;
using Ninject;

public class ControlTypeMappingEntry
{
   public ControlTypeMappingEntry(String shortName, String assemblyQualifiedName)
   {

      this.ShortName = shortName;
      this.AssemblyQualifiedName = assemblyQualifiedName;
   }

   public String AssemblyQualifiedName
   {
      get;
      set;
   }

   public String ShortName
   {
      get;
      set;
   }
}


public class ControlFactory
{
   public ControlFactory()
   {
      _controlTypeMapping = new ControlTypeDevExpressMapping();
   }

   private readonly IControlTypeMapping _controlTypeMapping;

   public Control CreateControl(CompletionV2.Common.ConfiguredLayout.LayoutItem layoutItem)
   {
      var typeName = layoutItem.TypeName;

      // Example: "Label" is not a loadable type name, so it is transformed to the DevExpress
      // LabelControl name and resolved on the second try; a full assembly-qualified name resolves
      // here directly.
      var type = Type.GetType(typeName);
      if (type == null)
      {
         typeName = _controlTypeMapping.Transform(layoutItem.TypeName);
         // The second lookup runs only when the mapping changed the name, because an unchanged
         // name would fail again.
         if (layoutItem.TypeName != typeName)
            type = Type.GetType(typeName);
      }
      if (type == null)
      {
         var translationService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Translation.Service.ITranslationService>();
         var errorMessage = string.Format(translationService.Translate(Translation.TranslationKeys.Objekt_nicht_gefunden), typeName);
         // An unresolvable type aborts layout creation with the translated message, formatted with
         // the transformed name.
         throw new OperationCanceledException(errorMessage);
      }

      // The type needs a public parameterless constructor, and a type that is not a Control fails
      // the cast.
      var control = (Control)Activator.CreateInstance(type);
      // Later code identifies the control by this name; ControlGroupManager, for example, keys its
      // groups on it.
      control.Name = layoutItem.Name;
      return control;
   }
}

public class ControlTypeDevExpressMapping : ControlTypeMappingBase
{
   public ControlTypeDevExpressMapping()
   {
      this.Add(CompletionControlTypeNames.Panel, typeof(CompletionV2.WinForm.Base.CompletionControlBase).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.FlowLayoutPanel, typeof(CompletionV2.WinForm.Base.FlowLayoutCompletionControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.TabControl, typeof(CompletionV2.WinForm.BaseControls.CompletionXtraTabControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.TabPage, typeof(CompletionV2.WinForm.BaseControls.CompletionXtraTabPage).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.Label, typeof(DevExpress.XtraEditors.LabelControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.TextBox, typeof(DevExpress.XtraEditors.TextEdit).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.GroupBox, typeof(GroupBox).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.Button, typeof(System.Windows.Forms.Button).AssemblyQualifiedName);
   }
}
