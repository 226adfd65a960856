/*
 * Base for the tables that turn a short control type name from a layout into an assembly-qualified
 * type name. The constructor registers the application's own completion controls. Derived classes
 * then add their toolkit-specific panels, tabs, labels, text boxes and buttons, and Transform
 * searches that combined list.
 */
namespace valreza.Completion.Layouts.Configured;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Supplier;
using valreza.ImageViewer;
using valreza.Learning.WinForms.Anonymization;
using valreza.Learning.WinForms.CaptureIntelligence.Rules;
using Tax.Forms;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public abstract class ControlTypeMappingBase : IControlTypeMapping
{
   private readonly List<ControlTypeMappingEntry> _controlTypeMappingEntries = new();

   protected ControlTypeMappingBase()
   {
      // Entries are appended in order and never checked for duplicates; because Transform takes
      // the first match, these base entries win over any entry with the same name that a subclass
      // adds later.
      this.Add(CompletionControlTypeNames.ValrezaViewer, typeof(ValrezaViewer).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.DoctypeControl, typeof(DoctypeControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.ContactControl, typeof(ContactControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.ClientControl, typeof(ClientControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.DocumentInputTypeControl, typeof(DocumentInputTypeControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.PersonalAccountContactDataDisplay, typeof(CompletionPersonalAccountContactDataDisplayControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.InputFieldControl, typeof(InputFieldControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.InputFieldControlWithAddressExtension, typeof(InputFieldControlWithAddressExtension).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.InputControl, typeof(InputFieldControl).AssemblyQualifiedName);
      // TableControl resolves to the line item control, and FormalCheckControl further down
      // resolves to a container type, so a short name need not match its class name.
      this.Add(CompletionControlTypeNames.TableControl, typeof(LineItemCompletionControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.LineItemTaxCompletionControl, typeof(LineItemTaxCompletionControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.TextblockControl, typeof(TextblockControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.MultiSearchRegionControl, typeof(MultiSearchRegionControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.TextblockControlWinforms, typeof(TextblockControlWinforms).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.NextTabButton, typeof(NextTabButton).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.ImageListControl, typeof(ImageListControl).AssemblyQualifiedName);
      this.Add(CompletionControlTypeNames.FormalCheckControl, typeof(FormalCheckContainerControl).AssemblyQualifiedName);
   }

   protected void Add(string shortName, string assemblyQualifiedName)
   {
      var controlTypeMappingEntrie = new ControlTypeMappingEntry(shortName, assemblyQualifiedName);
      this.ControlTypeMappingEntries.Add(controlTypeMappingEntrie);
   }

   /// <summary>
   /// Returns the live list, so callers can add or remove entries after construction.
   /// </summary>
   public List<ControlTypeMappingEntry> ControlTypeMappingEntries
   {
      get
      {
         return this._controlTypeMappingEntries;
      }
   }

   /// <summary>
   /// Linear search for an exact, case-sensitive match on ShortName. Example: "InputControl"
   /// returns the assembly-qualified name of InputFieldControl, while an unknown name comes back
   /// unchanged so the caller can tell that nothing matched.
   /// </summary>
   public String Transform(String typeName)
   {
      var controlTypeMappingEntry = this._controlTypeMappingEntries.FirstOrDefault(x => x.ShortName == typeName);
      if (controlTypeMappingEntry != null)
         return controlTypeMappingEntry.AssemblyQualifiedName;
      else
         return typeName;

   }
}
