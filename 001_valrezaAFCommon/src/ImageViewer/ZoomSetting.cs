namespace valreza.AF.Common.ImageViewer
{
    /// <summary>
    /// The height-fit mode is the 0 default.
    /// </summary>
    public enum ZoomSetting
    {
        ZoomModeHeightViewer = 0,
        ZoomModeWidthViewer = 1,
        ZoomMode100 = 2,
        ZoomModeFitToViewer = 3,
    }
}
