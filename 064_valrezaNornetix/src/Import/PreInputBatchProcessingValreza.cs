/*
 * Before barcode detection, gathers documents produced by an external splitting tool into the
 * batch input directory. Process stores the batch directory and, only if the profile has the
 * TrennToolDir custom setting, the tool's output root; ConvertValrezaDocuments then reads both
 * fields. Every subdirectory below each top-level folder of that root has its TIFF files merged
 * into one file, copied into the batch directory, and is renamed with a _ready suffix so later
 * runs skip it.
 */
using System;
using System.Linq;
using System.IO;
using valreza.Imaging.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using System.Windows.Forms;
using System.Diagnostics;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.AF.Common.Logging;

namespace valreza.Nornetix.Import
{
    [Programmability("Valreza-Trenntool Dokumente konvertieren", PreBarcodeDetectionPosition.APPEND_LATE)]
    public class PreInputBatchProcessingValreza : IPreInputBatchProcessing
    {
        private string _splitthisDir = null;
        private string _location = null;

        private static readonly ILog _log = LogManager.GetLogger(typeof(PreInputBatchProcessingValreza));

        public void Process(string directoryName, Profile profile)
        {
            _location = directoryName;
            if (profile != null && profile.CustomSettings != null && profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.TrennToolDir))
            {
                _splitthisDir = profile.CustomSettings[ProfileCustomSettingConstants.TrennToolDir];
                ConvertValrezaDocuments();
            }
        }

        private void ConvertValrezaDocuments()
        {
            if (!string.IsNullOrEmpty(_splitthisDir) && Directory.Exists(_splitthisDir))
            {

                var dirlist = Directory.GetDirectories(_splitthisDir, "*");

                foreach (var dir in dirlist)
                {
                    var di = new DirectoryInfo(dir);
                    var p = di.Name;

                    // Longest paths first puts deeper folders before their parents, so renaming a
                    // child leaves the paths still waiting in the array valid; the top-level
                    // folder is not in this list, so files lying directly in it are never merged.
                    var allDirs = Directory.GetDirectories(dir, "*", SearchOption.AllDirectories).OrderByDescending(d => d.Length).ToArray();
                    foreach (var outputdir in allDirs)
                    {
                        if (outputdir.IndexOf("_ready") > -1) continue;

                        var di2 = new DirectoryInfo(outputdir);
                        // The name joins only the top-level and the leaf folder, e.g. Batch1 with
                        // Batch1/A/Doc3 gives Batch1_Doc3.tif; the copy overwrites an existing
                        // file of that name.
                        var p2 = di.Name + "_" + di2.Name;
                        try
                        {
                            var files = Directory.GetFiles(outputdir, "*.tif");
                            //Workaound für Fehler im Trenntool -> Trenntool hat Leerseiten und Trenner als Files, unyterhalb der Dokumente in den Order geschrieben
                            files = files.Where(c => c.IndexOf("merged") == -1).ToArray();
                            if (files != null && files.Count() > 0)
                            {
                                var outputFile = files.ElementAt(0) + ".merged.tif";
                                TifSplitter.TiffMerge2(files, outputFile);
                                File.Copy(outputFile, Path.Combine(_location, p2 + ".tif"), true);
                                File.Delete(outputFile);
                            }
                            // The folder is marked done even when it held no TIFF; an exception
                            // before this line leaves it unmarked, so the next run tries it again.
                            Directory.Move(outputdir, outputdir + "_ready");
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }

                }
            }
        }



    }
}
