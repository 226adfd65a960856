using System.Drawing;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Properties;

#if GENERATE

#else
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;

#endif

namespace valreza.CaptureThis.Common.Presentation
{
  public class LayoutContainerFactory
  {
    #region Public Methods

    /// <summary>
    ///   Erstellt ein Layout im Design Valreza
    /// </summary>
    /// <returns>LayoutContainer</returns>
    public LayoutContainer CreateValrezaLayout()
    {
      var xret = new LayoutContainer("Valreza");

      return xret;
    }

    /// <summary>
    ///   Erstellt ein Layout im Design Nornetix
    /// </summary>
    /// <returns>LayoutContainer</returns>
    public LayoutContainer CreateNScaleLayout()
    {
      var retValue = new LayoutContainer("NScale");
      retValue.ProductName = "nscale classify";
      retValue.DevExpressSkin = "Nscale_Capture";
      retValue.FormIcon = Resources.nscale_capture;
      retValue.ShowFormIcons = true;

      var controlBGColor = Color.FromArgb(230, 230, 230);
      var mainColor = Color.FromArgb(78, 79, 82);

      retValue.HeadlineBGColor = Color.FromArgb(78, 79, 82);
      retValue.HeadlineFGColor = Color.FromArgb(230, 230, 230);
      retValue.NavigationPanelBackgroud = Color.FromArgb(203, 204, 206);
      retValue.NavigationPanelForegroud = mainColor;

      retValue.HeadlineImage = Resources.Nscale_classify_hell_headpanel;

      retValue.MainThemeColor = mainColor;
      retValue.MainFontColor = mainColor;

      retValue.AlternatingEvenControls = Color.FromArgb(255, 255, 255);
      retValue.AlternatingOddControls = Color.FromArgb(240, 240, 240);

      retValue.Training_Red = Color.FromArgb(200, 42, 76);
      retValue.Training_Green = Color.FromArgb(178, 199, 83);
      retValue.Training_Yellow = Color.FromArgb(217, 200, 26);

      retValue.ColorsForTraining_RecognizedByTraining = Color.White;
      retValue.ColorsForTraining_Wrong = Color.PaleVioletRed;
      retValue.ColorsForTraining_TrainedOnThisDocument = Color.FromArgb(59, 201, 255);
      retValue.ColorsForTraining_Unsafe = Color.Yellow;
      retValue.ColorsForTraining_None = Color.White;

      retValue.DocumentMonitorRowStateColorReady = Color.GreenYellow;
      retValue.DocumentMonitorRowStateColorExported = Color.GreenYellow;
      retValue.DocumentMonitorRowStateColorInProgress = Color.SkyBlue;
      retValue.DocumentMonitorRowStateColorExported = Color.LightGray;
      retValue.DocumentMonitorRowStateColorError = Color.FromArgb(255, 128, 64);

      retValue.DefaultControlBackground = controlBGColor;
      retValue.DefaultControlText = Color.Black;
      retValue.DefaultPanelBackground = controlBGColor;

      retValue.ContextBGColor = Color.FromArgb(155, 166, 177);
      retValue.ContextFGColor = mainColor;

      retValue.FontDark = mainColor;
      retValue.FontBright = Color.FromArgb(245, 245, 245);
      retValue.FontInactive = Color.FromArgb(131, 132, 134);

      retValue.CommonTabActiveBackground = controlBGColor;
      retValue.CommonTabActiveFont = Color.FromArgb(78, 78, 79);
      retValue.CommonTabInactiveBackground = Color.FromArgb(115, 115, 117);
      retValue.CommonTabInactiveFont = Color.FromArgb(131, 132, 134);

      retValue.NavigationIcon = Resources.Nscale_arrow_right_small;

      retValue.ViewerZoomOutIcon = Resources.Nscale_zoom_out;
      retValue.ViewerZoomInIcon = Resources.Nscale_zoom_in;
      retValue.ViewerBestFitIcon = Resources.Nscale_Icon_Bild_kleiner;
      retValue.ViewerViewFitIcon = Resources.Nscale_Icon_Bild_größer;
      retValue.ViewerRotateLeftIcon = Resources.Nscale_Icon_Seite_wenden_links;
      retValue.ViewerRotateRightIcon = Resources.Nscale_Icon_Seite_wenden_rechts;
      retValue.ViewerPrevPageIcon = Resources.Nscale_arrow_green_left;
      retValue.ViewerNextPageIcon = Resources.Nscale_arrow_green_right;

      retValue.ArrowMoveLeftIcon = Resources.Nscale_arrow_green_left;
      retValue.ArrowMoveRightIcon = Resources.Nscale_arrow_green_right;
      retValue.ArrowMoveUpIcon = Resources.Nscale_arrow_green_up;
      retValue.ArrowMoveDownIcon = Resources.Nscale_arrow_green_down;

      retValue.ArrowLeftIcon = Resources.Nscale_arrow_left;
      retValue.ArrowRightIcon = Resources.Nscale_arrow_right_small;
      retValue.ArrowLeftDisabledIcon = Resources.Nscale_back_inactive;
      retValue.ArrowRightDisabledIcon = Resources.Nscale_lastpage_inactive;

      retValue.CommentIconInactive = Resources.Sprechblase_dunkelgrau_42px;
      retValue.CommentIconActive = Resources.nscale_Classify_Sprechblase_42px;

      retValue.InfoIconBig = Resources.nscale_capture_info_48x48;
      retValue.WarningIconBig = Resources.nscale_capture_warning_48x48;
      retValue.ErrorIconBig = Resources.nscale_capture_error_48x48;

      retValue.InfoIconSmall = Resources.nscale_capture_info;
      retValue.WarningIconSmall = Resources.nscale_capture_warning_red;
      retValue.ErrorIconSmall = Resources.nscale_capture_error;


      retValue.CancelIcon = Resources.nscale_capture_cancel;
      retValue.CheckIcon = Resources.nscale_capture_check;
      retValue.NewIcon = Resources.nscale_capture_file;
      retValue.CopyIcon = Resources.nscale_capture_files;
      retValue.SaveIcon = Resources.nscale_capture_save_hellblau;
      retValue.RevertIcon = Resources.nscale_capture_turn_left;
      retValue.DeleteIcon = Resources.nscale_capture_trash;
      retValue.DeleteXIcon = Resources.nscale_capture_delete_red;

      retValue.NewIconDisabled = Resources.nscale_capture_file_deactive;
      retValue.CopyIconDisabled = Resources.nscale_capture_files_deactive;
      retValue.SaveIconDisabled = Resources.nscale_capture_save_hellblau_deactive;
      retValue.RevertIconDisabled = Resources.nscale_capture_turn_left_deactive;
      retValue.DeleteIconDisabled = Resources.nscale_capture_trash_deactive;

      retValue.TrashIcon = Resources.nscale_capture_trash;
      retValue.TrashIcon_Small = Resources.nscale_capture_trash;
      retValue.TrashIconDisabled = Resources.nscale_capture_trash_deactive;

      retValue.EditIcon = Resources.nscale_ico_edit;
      retValue.ViewIcon = Resources.nscale_icon_eye;

      retValue.AddIcon = Resources.nScale_ico_add_hell_18x18;
      retValue.AddIcon_Small = Resources.nScale_add_small_hell;
      retValue.AddIconDisabled = Resources.Nscale_add_inactive;

      retValue.ListSwitcherBackgroundColorActive = controlBGColor;
      retValue.ListSwitcherBackgroundColorInactive = controlBGColor;

      retValue.SortIcon = Resources.nscale_ico_sort;

      retValue.DefaultButtonBackColor = Color.FromArgb(230, 230, 230);
      retValue.DefaultButtonBorderColor = Color.FromArgb(156, 154, 151);
      retValue.DefaultButtonForeColor = Color.FromArgb(156, 154, 151);
      retValue.DefaultButtonFlatStyle = FlatStyle.Flat;
      retValue.DefaultButtonForeColor = mainColor;

      return retValue;
    }

    public LayoutContainer CreateColoredTestLayout()
    {
      var container = new LayoutContainer("Test");
      container.ProductName = "OEM CaptureThis!";
      container.DevExpressSkin = "Blue";

      container.HeadlineBGColor = Color.FromArgb(78, 79, 82);
      container.HeadlineFGColor = Color.FromArgb(245, 245, 245);
      container.HeadlineImage = Resources.Nscale_capture_hell_headpanel;
      container.AlternatingEvenControls = Color.FromArgb(135, 214, 254);
      container.AlternatingOddControls = Color.FromArgb(140, 240, 240);
      container.DefaultControlBackground = Color.FromArgb(227, 239, 255);
      container.DefaultControlText = Color.FromArgb(0, 0, 0);
      container.DefaultPanelBackground = Color.FromArgb(227, 239, 255);
      container.Training_Red = Color.FromArgb(200, 42, 76);
      container.Training_Green = Color.FromArgb(178, 199, 83);
      container.CommonTabActiveBackground = Color.FromArgb(140, 230, 230);
      container.CommonTabActiveFont = Color.FromArgb(0, 0, 0);
      container.CommonTabInactiveBackground = Color.FromArgb(200, 250, 150);
      container.CommonTabInactiveFont = Color.FromArgb(0, 0, 134);

      container.ContextBGColor = Color.FromArgb(155, 166, 177);
      container.ContextFGColor = Color.Black;

      container.DefaultControlBackground = Color.HotPink;
      container.DefaultPanelBackground = Color.Red;
      container.AlternatingEvenControls = Color.Blue;
      container.AlternatingOddControls = Color.Yellow;

      return container;
    }


    #endregion Public Methods
  }
}
