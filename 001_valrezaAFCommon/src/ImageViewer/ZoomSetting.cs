/*
 * Six zoom modes (0 to 5), and the remaining names alias them.
 */
namespace valreza.AF.Common.ImageViewer
{
    public enum ZoomSetting
    {
        ZoomModeHeightViewer = 0,
        ZoomModeWidthViewer = 1,
        ZoomMode100 = 2,
        ZoomModeFitToViewer = 3,
        FitWidth = ZoomModeWidthViewer,
        FitPageWidth = ZoomModeWidthViewer,
        Auto = ZoomModeWidthViewer,
        Zoom100 = ZoomMode100,
        Actual = ZoomMode100,
        FitPage = ZoomModeFitToViewer,
        Fit = ZoomModeFitToViewer,
        /// <summary>
        /// ZoomCustom shares value 3 with fitting to the viewer, so the two cannot be told apart.
        /// </summary>
        ZoomCustom = ZoomModeFitToViewer,
        FitIfLarger = 4,
        AutoFitAccordingToImageSize = FitIfLarger,
        ZoomArea = 5,
    }
}
