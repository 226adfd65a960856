/*
 * Extension methods that set tooltips on an XtraTabControl's custom header buttons according to
 * each button's Tag. Each button is then painted with the default button back and border colours
 * of the current LayoutContainer. UpdateToolTipsForCustomHeaderButtons chooses the tooltip and
 * then calls UpdateAppearanceForButton on the button's appearance.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraTab.Buttons;
using DevExpress.XtraTab.ViewInfo;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;

namespace DevExpress.Utils
{
  public static class DevExpressExtension
  {
    public static void UpdateToolTipsForCustomHeaderButtons(this XtraTabControl tabControl, string textForSort, string textForEdit)
    {
      tabControl.Appearance.Options.UseBackColor = true;

      // A button whose Tag is neither "Edit" nor "Sort" keeps its tooltip and is logged, but it
      // still receives the button colours below.
      foreach (CustomHeaderButton button in tabControl.CustomHeaderButtons)
      {
        if (button.Tag == "Edit")
        {
          button.ToolTip = textForEdit;
        }
        else if (button.Tag == "Sort")
        {
          button.ToolTip = textForSort;
        }
        else
        {
          DebugCTTools.WriteLine4Debug(string.Format("Unsupported CustomHeaderButton.Tag: {0}", button.Tag), true);
        }

        button.Appearance.UpdateAppearanceForButton();
        button.Appearance.UpdateAppearanceForButton();
      }
    }
    public static void UpdateAppearanceForButton(this AppearanceObject appearanceObject)
    {
      // Colours come from whichever LayoutContainer is current at the time of the call, and the
      // Use flags make the appearance apply them.
      LayoutContainer layoutContainer = LayoutContainer.CurrentLayoutContainer;
      appearanceObject.BackColor = layoutContainer.DefaultButtonBackColor;
      appearanceObject.BorderColor = layoutContainer.DefaultButtonBorderColor;
      appearanceObject.Options.UseBackColor = true;
      appearanceObject.Options.UseBorderColor = true;
    }
  }
}
