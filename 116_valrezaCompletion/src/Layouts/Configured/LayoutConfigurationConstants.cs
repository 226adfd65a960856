/*
 * Key names for per-item layout settings; FieldSize and ShowRightPanel, for example, are passed to
 * AddConfiguration when amount fields are sized.
 */
namespace valreza.Completion.Layouts.Configured;


public class LayoutConfigurationConstants
{
   public const string CompletionDataPanel = "CompletionDataPanel";
   public const string DisplayName = "DisplayName";
   public const string FieldSize = "FieldSize";
   public const string ShowRightPanel = "ShowRightPanel";
   public const string ShowLeftPanel = "ShowLeftPanel";
   public const string CompletionDataCategory = "CompletionDataCategory";
   public const string Padding = "Padding";
   public const string Image = "Image";
   public const string ToolTip = "ToolTip";
   public const string Click = "Click";
   public const string ControlGroup = "ControlGroup";
}
