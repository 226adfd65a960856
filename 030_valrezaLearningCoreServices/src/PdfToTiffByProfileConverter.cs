/*
 * Gives a PDF document an alternative TIFF rendering when its metadata matches a property the
 * profile has enabled for alternative loading. Only the container's first document file is
 * checked, and non-PDF names or profiles with no enabled properties return at once. Otherwise the
 * PDF bytes are copied to a temp file, and its metadata list is read and stored on the container.
 * On a match the file is converted at the profile's DPI and the TIFF bytes are stored as
 * AlternativeDocumentFile. Temp files are removed and every exception is logged rather than
 * thrown.
 */
using System;
using System.IO;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.Imaging.Common;
using valreza.Imaging.ImageConverter;
using valreza.Imaging.Tools;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;

namespace valreza.Learning.Core.Services
{
    using valreza.Learning.Core.IServices;

    using Ninject;

    public class PdfToTiffByProfileConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PdfToTiffByProfileConverter));

        public void ConvertPdfToTifIfRequired(Profile profile, DocumentContainer container)
        {
            try
            {
                var docFileName = container.GetFirstDocumentFile().FileName;
                // The test ignores case and needs no dot, so any name whose last three letters are
                // pdf passes, such as "SCAN.PDF".
                if (!(docFileName.ToLower().EndsWith("pdf")))
                {
                    return;
                }

                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

                var enabledProps = profileService.GetForAlternativeLoadingActivatedPdfProperties(profile);

                if (!enabledProps.Any())
                {
                    return;
                }

                var tempFileName = Path.Combine(Path.GetTempPath(), "CaptureThis!", "PdfToTiffConvert");
                if (!Directory.Exists(tempFileName)) Directory.CreateDirectory(tempFileName);
                // The temp file keeps the source file name inside a fixed subfolder of the system
                // temp path, so the same name always lands on the same path.
                tempFileName = Path.Combine(tempFileName, Path.GetFileName(docFileName));

                try
                {
                    // store pdf in temp directory
                    var pdfTools = new PdfTools();
                    var docFile = container.GetDocumentFile(docFileName);
                    File.WriteAllBytes(tempFileName, docFile.FileContent);

                    var list = pdfTools.GetMetaData(tempFileName);
                    // The metadata list is stored on the container even when nothing matches and
                    // no conversion follows.
                    container.PdfDocumentProperties = list;
                    var hitDetected = false;
                    foreach (var listitem in list)
                    {
                        if (enabledProps != null && enabledProps.Contains(listitem))
                        {
                            hitDetected = true;
                        }
                    }

                    // convert for hit with custom setting
                    if (hitDetected)
                    {
                        var dpi = 300;
                        // DPI defaults to 300; the custom setting replaces it only when it parses
                        // as an integer, so "200" gives 200 and "abc" keeps 300.
                        if (profile.CustomSettings.ContainsKey(valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.alternative_loading_dpi))
                        {
                            var value = profile.CustomSettings[valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.alternative_loading_dpi];
                            int temp;
                            if (int.TryParse(value, out temp))
                            {
                                dpi = temp;
                            }
                        }

                        var pdfToTiffConverter = new PdfToTiffConverter();
                        // The target name appends to the full name, so scan.pdf becomes
                        // scan.pdf.tif; if the converter writes no file, AlternativeDocumentFile
                        // is left untouched.
                        var tiffFileName = tempFileName + ".tif";
                        var param = new ConversionSettings { DpiX = dpi, DpiY = dpi, Dpi = dpi, SourceFileName = tempFileName, TargetFileName = tiffFileName };
                        pdfToTiffConverter.Convert(param);

                        if (File.Exists(tiffFileName))
                        {
                            container.AlternativeDocumentFile = System.IO.File.ReadAllBytes(tiffFileName);
                            File.Delete(tiffFileName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
                finally
                {
                    // cleanup in any case
                    if (File.Exists(tempFileName))
                    {
                        // The finally block removes the temp PDF whether the copy, metadata read
                        // and conversion succeeded or failed.
                        File.Delete(tempFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures that happen before the temp copy exists, such as a temp folder
                // that cannot be created.
                _log.Error(ex);
            }
        }
    }
}
