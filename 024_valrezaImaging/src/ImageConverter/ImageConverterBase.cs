using valreza.AF.Common.ProcessStatus;
using FreeImageAPI;

namespace valreza.Imaging.ImageConverter
{
  /// <summary>
  /// Progress event and resolution change shared by the converters.
  /// </summary>
  public abstract class ImageConverterBase : IHasProcessPercentStatusEvent
  {
    public event ProcessPercentStatusChangedEventHandler ProcessPercentStatusChanged;

    protected void OnProcessPercentStatusChanged(double percentage, string text)
    {
      if (ProcessPercentStatusChanged != null)
      {
        var e = new ProcessPercentStatusChangedEventArgs();
        e.ProgressPercentage = percentage;
        e.Text = text;
        ProcessPercentStatusChanged(this, e);
      }
    }

    /// <summary>
    /// Zero or less keeps the resolution of that axis.
    /// </summary>
    protected static void ChangeDpi(FIBITMAP page, int newDpiX, int newDpiY)
    {
      if (newDpiX > 0) FreeImage.SetResolutionX(page, (uint)newDpiX);
      if (newDpiY > 0) FreeImage.SetResolutionY(page, (uint)newDpiY);
    }
  }
}
