/*
 * Picks a converter for a source and target document type pair, runs it, and re-raises its
 * progress as this object's own ProcessPercentStatusChanged event. The string overload packs the
 * paths and DPI into ConversionSettings and passes them to the settings overload. That overload
 * asks CreateImageConverter for the first candidate whose CanCreate accepts the target type and
 * whose CanRead accepts the source type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.Imaging.Common;

namespace valreza.Imaging.ImageConverter
{
  public class ImageConverterFascade: IHasProcessPercentStatusEvent
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(ImageConverterFascade));

    public event ProcessPercentStatusChangedEventHandler ProcessPercentStatusChanged;

    public bool Convert(string source, string target, int dpi = 300)
    {
      var conversionSettings = new ConversionSettings
      {
        SourceFileName = source,
        TargetFileName = target,
        Dpi = dpi
      };
      return Convert(conversionSettings);
    }

    public bool Convert(ConversionSettings conversionSettings)
    {
      // Returns false only when no candidate matches. Exceptions thrown by the chosen converter
      // propagate, so true only means its Convert returned normally.
      var imageConverter = CreateImageConverter(conversionSettings.SourceType, conversionSettings.TargetType);
      if (imageConverter == null)
      {
        _log.WarnFormat("No Image Converter for {0} to {1}", conversionSettings.SourceType, conversionSettings.TargetType);
        return false;
      }

      using (new DisposableProcessPercentEvent(imageConverter, converter_ProcessPercentStatusChanged))
      {
        imageConverter.Convert(conversionSettings);
      }

      return true;
    }

    private void converter_ProcessPercentStatusChanged(object sender, ProcessPercentStatusChangedEventArgs e)
    {
      OnProcessPercentStatusChanged(e.ProgressPercentage, e.Text);
    }

    private static IImageConverter CreateImageConverter(DocumentType sourceFileType, DocumentType destinationFileType)
    {
      // Order matters because the first match wins. ToPdfConverter also accepts a TIF-to-PDF pair,
      // but if TiffToPdfConverter accepts that pair it is chosen instead, because it is listed
      // earlier.
      var converterList = new List<IImageConverter>{
        new ToJpgConverter(),
        new TiffToPdfConverter(),
        new ToPdfConverter(),
        new ToTifConverter(),
        new PdfToTiffConverter() };

      var converter = converterList.FirstOrDefault(x => x.CanCreate(destinationFileType) && x.CanRead(sourceFileType));

      return converter;
    }

    protected void OnProcessPercentStatusChanged(double percentage, string text)
    {
      // With no subscribers, nothing is raised and no arguments object is built.
      if (ProcessPercentStatusChanged != null)
      {
        var args = new ProcessPercentStatusChangedEventArgs();
        args.ProgressPercentage = percentage;
        args.Text = text;
        ProcessPercentStatusChanged.Invoke(this, args);
      }
    }

  }
}
