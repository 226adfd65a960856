/*
 * Applies the application-wide icon and the current layout container's panel background to a form.
 * The UserControl overload only validates its argument and logs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Layout;
using valreza.CaptureThis.Common.Properties;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CaptureThis.Common.Presentation.Layout
{
  public class LayoutUpdater : ILayoutUpdater
  {
    /// <exception cref="ArgumentNullException"><paramref name="form"/> is <see langword="null" />.</exception>
    public void Update(Form form)
    {
      if (form == null) throw new ArgumentNullException("form");
      DebugCTTools.WriteLine4Debug("Run LayoutUpdater for " + form.Name, true);

      // The configured icon is set first, so that a layout container's own FormIcon, assigned
      // below, overrides it when present.
      if (FormBaseConfig.Icon != null)
      {
        form.Icon = FormBaseConfig.Icon;
      }

      // With no current layout container, the form keeps its back color and only the configured
      // icon is applied.
      var layoutContainer = LayoutContainer.CurrentLayoutContainer;
      if (layoutContainer != null)
      {        
        form.BackColor = layoutContainer.DefaultPanelBackground;
        if (layoutContainer.FormIcon != null)
          form.Icon = layoutContainer.FormIcon;
      }
    }

    /// <exception cref="ArgumentNullException"><paramref name="control"/> is <see langword="null" />.</exception>
    public void Update(UserControl control)
    {
      if (control == null) throw new ArgumentNullException("control");
      DebugCTTools.WriteLine4Debug("Run LayoutUpdater for " + control.Name, true);
    }
  }
}
