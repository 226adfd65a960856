using System;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.UserSkins;
using valreza.AF.Common.Extensions;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Properties;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CaptureThis.Common.Presentation
{
  public class LayoutFactory : ILayoutFactory
  {
    #region Public Methods and Operators

    public static void SetupLayout(bool force = false)
    {
      AF.Presentation.LayoutFactory.SetupLayout(force);
    }

    #endregion

    #region Interface Members

    public LayoutContainer Create(string[] args)
    {
      LayoutContainer retval;
      var lf = new LayoutContainerFactory();

      var layoutName = GetLayoutName(args) ?? string.Empty;
      layoutName = layoutName.ToUpper();

      // The name is upper-cased before this check, so "test", "Test" and "TEST" all pick the
      // colored test layout; any unknown or empty name falls through to the Valreza layout.
      if (layoutName.Equals(LayoutTest))
      {
        DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(BonusSkins).Assembly);
        DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(OfficeSkins).Assembly);
        DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(TorraRo).Assembly);
        retval = lf.CreateColoredTestLayout();
      }
      else if (layoutName.Equals(LayoutNornetix))
      {
        // The nscale skin assembly is registered only on this path, so the "Nscale_Capture" skin
        // named by CreateNScaleLayout exists only when "NORNETIX" was chosen.
        DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(CaldaRel).Assembly);
        retval = lf.CreateNScaleLayout();
      }
      else
      {
        DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(TorraRo).Assembly);
        retval = lf.CreateValrezaLayout();
      }
      return retval;
    }

    #endregion

    #region Functions

    /// <summary>
    /// A non-blank "Layout" command-line argument wins over the "Layout" app setting; if the
    /// setting is also missing, this returns null.
    /// </summary>
    private static string GetLayoutName(string[] args)
    {
      var retval = string.Empty;

      if (args.ArgumentExists("Layout"))
      {
        retval = args.GetValueForArgument("Layout");
      }

      // ausm Aufruf nix gegeben? Okay, also nehm ich halt den aus der Config..
      if (string.IsNullOrWhiteSpace(retval))
      {
        retval = ConfigurationManager.AppSettings["Layout"];
      }

      return retval;
    }

    #endregion

    // NORNETIX ist der NSCALE - Wert
    private const string LayoutNornetix = "NORNETIX";

    // VALREZA ist der Standardwert
    private const string LayoutValreza = "VALREZA";

    // TEST ist Bonusskins/ bunt
    private const string LayoutTest = "TEST";
  }
}
