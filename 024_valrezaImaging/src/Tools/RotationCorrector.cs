using System;
using System.Drawing;
using GdPicture14;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using System.IO;

namespace valreza.Imaging.Tools
{
    /// <summary>
    /// Straightens each page of a multi-page TIFF with GdPicture. The constructor initializes the
    /// GdPicture license first.
    /// </summary>
    public class RotationCorrector
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RotationCorrector));
        public RotationCorrector()
        {
            GdPictureLicenseHelper.InitializeGdPictureLicense();
        }
        /// <summary>
        /// Dreht eine tif Datei für einen sauberen Scan gerade
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputFile"></param>
        public bool AutoDeskew(string inputFile, string outputFile = "")
        {
            return AutoDeskew(inputFile, Color.DarkGray, outputFile);
        }

        /// <summary>
        /// Dreht eine tif Datei für einen sauberen Scan gerade
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputFile"></param>
        public bool AutoDeskew(string inputFile, Color backColor, string outputFile = "")
        {
            var tempoutputFile = "";
            try
            {
                using (GdPictureImaging ctrl = new GdPictureImaging())
                {
                    //check if the output file was passed in or if we need to create it
                    var useTempDoc = string.IsNullOrEmpty(outputFile);
                    //create an image from the input file

                    int imageID = ctrl.TiffCreateMultiPageFromFile(inputFile);
                    var count = ctrl.TiffGetPageCount(imageID);
                    for (var i = 1; i <= count; i++)
                    {
                        ctrl.TiffSelectPage(imageID, i);
                        //Autodeskewing the image auto with fewer unnecessary argument

                        // Analyses the current image and executes automatic deskewing if a skew angle is detected.
                        var maxSkew = 15f;
                        // Image deskewing algorithm accuracy. Generally smaller values than 15 or 20 give same results (like 5 and 1 for example) but takes more time to process. Greater values and there may be inaccuracies.
                        var deskewAccuracy = 0.1f;
                        // Image deskewing algorithm can return the last image fragment rotation angle instead of the image's total rotation angle.
                        var returnLastRotationAngle = true;
                        // Tries to correct skew of up to 15 degrees on each page, filling the
                        // uncovered corners with backColor.
                        var status = ctrl.AutoDeskew(imageID, maxSkew, backColor, deskewAccuracy, returnLastRotationAngle);
                        var horizontalResolution = ctrl.GetHorizontalResolution(imageID);
                        var verticalResolution = ctrl.GetVerticalResolution(imageID);
                        // Pages above 300 DPI are reduced to 300 DPI on both axes together, even
                        // when only one axis is too high.
                        if (horizontalResolution > 300 || verticalResolution > 300)
                        {
                            ctrl.SetHorizontalResolution(imageID, 300);
                            ctrl.SetVerticalResolution(imageID, 300);
                        }

                        if (status != GdPictureStatus.OK)
                        {
                            _log.WarnFormat("Seite {0} von Dokument {1} konnte nicht automatisch ausgerichtet werden. Err: {2} ", i, inputFile, status);
                        }
                    }

                    //change the name of the output document to a temp file that we will use to overwrite the input file
                    if (useTempDoc)
                    {
                        outputFile = CaptureThisPathHelper.GetTempFileName(false);
                        tempoutputFile = outputFile;
                    }

                    //get the compression - compress uncompressed images
                    TiffCompression compression = ctrl.GetTiffCompression(imageID);
                    // Uncompressed pages are saved with JPEG compression, which loses quality.
                    // Compressed inputs keep their own compression.
                    if (compression == TiffCompression.TiffCompressionNONE)
                        compression = TiffCompression.TiffCompressionJPEG;

                    //save the file to disk
                    GdPictureStatus status2 = ctrl.TiffSaveMultiPageToFile(imageID, outputFile, compression);
                    var success = status2 == GdPictureStatus.OK;
                    if (!success)
                    {
                        _log.WarnFormat("{0} konnte nicht automatisch ausgerichtet werden. Err: {1} ", inputFile, status2);
                    }

                    ctrl.ReleaseGdPictureImage(imageID);
                    //overwrite the input file if we are using the temp
                    if (success & useTempDoc)
                    {
                        // The input is first renamed to ".bak", so it still exists if moving the
                        // temp file in fails. The backup is deleted only after the move succeeds.
                        var temp = inputFile + ".bak";
                        SafeDelete(temp);
                        File.Move(inputFile, temp);
                        SafeDelete(inputFile);
                        File.Move(outputFile, inputFile);
                        SafeDelete(temp);

                    }

                    return success;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Removes a leftover temp file after a failure so temp files do not build up.
                    if (File.Exists(tempoutputFile))
                        File.Delete(tempoutputFile);
                }
                catch
                {
                }
                _log.Error(ex);
                return false;
            }
        }

        private static void SafeDelete(string fileName)
        {
            if (File.Exists(fileName))
                File.Delete(fileName);
        }

        /// <summary>
        /// Straightens each file into outputFolder under its own name. Returns true when any file
        /// failed, which is the opposite of the single-file overloads. The original is deleted only
        /// when its own deskew succeeded.
        /// </summary>
        public bool AutoDeskew(string[] inputFiles, string outputFolder, bool deleteOriginal)
        {
            var hasErrors = false;
            foreach (var inputFile in inputFiles)
            {
                var outputFile = Path.Combine(outputFolder, Path.GetFileName(inputFile));
                if (!AutoDeskew(inputFile, outputFile))
                    hasErrors = true;
                else if (deleteOriginal)
                    File.Delete(inputFile);
            }

            return hasErrors;
        }
    }
}
