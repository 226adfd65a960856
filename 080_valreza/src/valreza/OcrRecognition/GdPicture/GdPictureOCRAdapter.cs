/*
 * Adapts the GdPicture OCR engine to IOcrRecognition for whole-image recognition. Recognize
 * registers the license on first use and creates a fresh imaging and OCR instance for each call.
 * InitParams sets the resource folder and languages on the OCR instance, and GdPictureOcrDocument
 * runs the recognition. The words and lines are built from the result, which ValrezaOcrPlugin then
 * writes to ocrFileName. Recognition from a byte array and by region both throw
 * NotSupportedException.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Valreza;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Imaging.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.OcrRecognition.GdPicture
{
    public class GdPictureOCRAdapter : IOcrRecognition
    {
        /// <summary>
        /// Set by InitializeEngine, so Recognize registers the license only on the first call for
        /// this instance.
        /// </summary>
        private bool _isInitialized = false;
        private static readonly ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(GdPictureOCRAdapter));

        public OcrType OcrType => OcrType.GdPictureOCR;

        /// <summary>
        /// Registers the GdPicture license through the helper and marks the instance as
        /// initialized. It returns true in every case, so callers cannot learn from the return
        /// value whether registration worked.
        /// </summary>
        public bool InitializeEngine()
        {
            GdPictureLicenseHelper.InitializeGdPictureLicense(true);
            _isInitialized = true;
            return true;
        }

        public void Recognize(string imageFileName, string ocrFileName,
                              OcrRecognitionConfig config = null,
                              string textFileName = null,
                              WriteLog writeLog = null,
                              string companyOrganizationvalreZa3 = null)
        {
            if (!_isInitialized)
            {
                InitializeEngine();
            }

            // Both engine objects are disposed when the using blocks end. Each call therefore
            // works on new instances, and InitParams must re-apply the settings every time.
            using (var gdPictureInstance = new GdPicture14.GdPictureImaging())
            using (var gdPictureOCR = new GdPicture14.GdPictureOCR())
            {
                // Must run before RunOcr so that the resource folder and the languages are already
                // set when recognition starts.
                InitParams(gdPictureOCR, config);
                var ocrDocument = new GdPictureOcrDocument(gdPictureInstance, gdPictureOCR);

                // Hole das Ergebnis und verwende es direkt
                var ocrResults = ocrDocument.RunOcr(imageFileName, 300);

                // Initialisiere die OCR-Wörter und Zeilen
                ocrResults.InitializeOcrWordsAndLines();

                // An image with no words is only logged. The empty result is still written below,
                // so ocrFileName is produced either way.
                if (!ocrResults.HasAnyWords)
                {
                    _log.Error("Can not find any Words on " + imageFileName);
                }

                var singlePageOcrHelper = new ValrezaOcrPlugin();
                singlePageOcrHelper.WriteToFile(ocrResults, ocrFileName);
            }
        }


        /// <summary>
        /// Any exception is logged and swallowed. A failure partway through leaves the OCR instance
        /// partly configured, and Recognize still goes on to run OCR.
        /// </summary>
        private static void InitParams(GdPicture14.GdPictureOCR gdPictureOcr, OcrRecognitionConfig ocrRecognitionConfig)
        {
            try
            {
                //https://www.gdpicture.com/DevZone/GdPicture.NET/1324-how-to-trace-and-resolve-an-ocr-issue
                gdPictureOcr.ResetSelectedDictionaries();
                gdPictureOcr.OCRMode = GdPicture14.OCRMode.FavorAccuracy;

                // Custom settings are used only when both the config and its CustomSettings
                // dictionary are non-null.
                bool useCustom = ocrRecognitionConfig != null && ocrRecognitionConfig.CustomSettings != null;


                string resourceFolder;
                // The "GdPictureTrainedDataPath" custom setting chooses the folder; otherwise a
                // GDPictureOcr folder under the root directory is used. Either candidate is
                // checked for existence below, and the assignment made here is overwritten by that
                // check.
                if (useCustom && ocrRecognitionConfig.CustomSettings.TryGetValue("GdPictureTrainedDataPath", out resourceFolder))
                {
                    gdPictureOcr.ResourceFolder = resourceFolder;
                }
                else
                {
                    // Path.Combine with a single argument returns the interpolated path unchanged.
                    resourceFolder = Path.Combine($@"{CaptureThisPathHelper.GetRootDir()}\GDPictureOcr");
                }

                // A missing folder does not fail here; it falls back to the fixed install path and
                // logs a warning.
                if (Directory.Exists(resourceFolder))
                {
                    gdPictureOcr.ResourceFolder = resourceFolder;
                    _log.Debug("GDPictureOcr Directory: set to " + resourceFolder);
                }
                else
                {
                    // @ https://www.gdpicture.com/Help/HTML/gdpictureocrdev/html/735baf78-f7c4-9953-f7ba-eed92589a2fd.htm
                    gdPictureOcr.ResourceFolder = @"C:\Program Files (x86)\GdPicture.NET 14\Redist\OCR";
                    _log.Warn("GDPictureOcr Directory not found: " + resourceFolder + " default to: " + gdPictureOcr.ResourceFolder);
                }

                // Sprachen einstllen (https://www.gdpicture.com/Help/HTML/gdpictureocrdev/html/c59fa490-a090-bef3-4e34-0192cf903e0b.htm)
                if (useCustom)
                {
                    // Every custom setting value is tried as an OCRLanguage name, not only values
                    // under a language key. Values that do not parse, such as the folder path, are
                    // skipped without a log entry. Enum.TryParse also accepts numeric strings.
                    foreach (var item in ocrRecognitionConfig.CustomSettings)
                    {
                        try
                        {
                            if (Enum.TryParse(item.Value, out GdPicture14.OCRLanguage ocrLanguage))
                            {
                                gdPictureOcr.AddLanguage(ocrLanguage);
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }

                // English, German and French are added after any custom languages, so they are
                // active whatever the configuration says.
                gdPictureOcr.AddLanguage(GdPicture14.OCRLanguage.English);
                gdPictureOcr.AddLanguage(GdPicture14.OCRLanguage.German);
                gdPictureOcr.AddLanguage(GdPicture14.OCRLanguage.French);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Recognition from an in-memory image is not offered by this adapter.
        /// </summary>
        public byte[] Recognize(byte[] image)
        {
            throw new NotSupportedException();
        }

        #region Events
        // https://www.gdpicture.com/DevZone/GdPicture.NET/1597-zonal-recognition-in-a-pdf-file-or-an-image

        /// <summary>
        /// Occurs when the recognition of a page is started (PageNumber begins at 0)
        /// </summary>
        public event PageRecognitionStartedEventHandler PageRecognitionStarted;

        /// <summary>
        /// Occurs when the recognition of all pages are completed
        /// </summary>
        public event DocumentRecognitionCompletedEventHandler DocumentRecognitionCompleted;

        /// <summary>
        /// Occurs when the recognition of a page is completed (PageNumber begins at 0)
        /// </summary>
        public event PageRecognitionCompletedEventHandler PageRecognitionCompleted;

        #endregion

        /// <summary>
        /// Zonal recognition of regions is not offered by this adapter.
        /// </summary>
        public void RecognizeRegions(string image, List<OcrItemQuick> itemsToRecognize, int page, List<string> languages, bool recheckAfterError, string fieldType)
        {
            throw new NotSupportedException();
        }
    }
}
