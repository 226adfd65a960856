/*
 * String constants naming the control types a configured layout can refer to;
 * ControlTypeMappingBase and its subclasses pair each name with a concrete type, so a layout's
 * short type name can be resolved.
 */
namespace valreza.Completion.Layouts.Configured;
using System;

public class CompletionControlTypeNames
{
   /// <summary>
   /// These fields are static but not readonly, so an assignment anywhere would change the name
   /// that every later lookup uses.
   /// </summary>
   public static String TabControl = "TabControl";
   public static String ValrezaViewer = "ValrezaViewer";
   public static String DoctypeControl = "DoctypeControl";
   public static String ContactControl = "ContactControl";
   public static String ClientControl = "ClientControl";

   /// <summary>
   /// Holds the same text as InputControl, so both names resolve to the first mapping entry
   /// registered under that text.
   /// </summary>
   public static String InputFieldControl = "InputControl";
   public static String InputControl = "InputControl";
   public static String ValueListColumnControl = "ValueListColumnControl";
   public static String TableControl = "TableControl";
   public static String LineItemTaxCompletionControl = "LineItemTaxCompletionControl";

   public static String Panel = "Panel";

   public static String FlowLayoutPanel = "FlowLayoutPanel";

   public static String NextTabButton = "NextTabButton";

   public static String TextblockControl = "TextblockControl";
   public static String MultiSearchRegionControl = "MultiSearchRegionControl";

   public static String TextblockControlWinforms = "TextblockControlWinforms";
   public static String ImageListControl = "ImageListControl";
   /// <summary>
   /// The base mapping registers FormalCheckControl, but it has no entry for this name.
   /// </summary>
   [Obsolete("UstG14Control alt, neu: FormalCheckControl")]
   public static String UstG14Control = "UstG14Control";
   public static String FormalCheckControl = "FormalCheckControl";

   public static String TabPage = "TabPage";

   public static String Label = "Label";
   public static String TextBox = "TextBox";
   public static String GroupBox = "GroupBox";
   public static String Button = "Button";

   public static String DocumentInputTypeControl = "DocumentInputTypeControl";
   public static String PersonalAccountContactDataDisplay = "PersonalAccountContactDataDisplay";

   public static String InputFieldControlWithAddressExtension = "InputFieldControlWithAddressExtension";
}
