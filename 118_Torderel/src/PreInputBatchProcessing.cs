/*
 * Before batch input, converts folders produced by an external scanning tool into files the
 * workflow can import. Under the directory from the profile's IRIS_DIR setting, each folder named
 * Stapel* supplies an index file, and each nested D0* document folder has its TIFF files merged
 * into one. The merged file and the index file are copied into the target directory as
 * batchname_documentname, and the document folder is then renamed with a _ready suffix so later
 * runs skip it. Process stores the target directory and setting in fields that
 * ConvertIrisDocuments reads, so it must run first.
 */
using System;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Imaging.Tools;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices.Programmability;

namespace Torderel
{
    [Programmability("Iris Dokumente konvertieren", 999999)]
    public class PreInputBatchProcessing : IPreInputBatchProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreInputBatchProcessing));

        string _iris_dir;
        string _location;
        public void Process(string targetDirectoryName, Profile profile)
        {
            _location = targetDirectoryName;

            // Nothing happens unless the IRIS_DIR key exists; a key that is present but empty is
            // rejected by the check in ConvertIrisDocuments.
            if (profile != null &&
                profile.CustomSettings != null && profile.CustomSettings.ContainsKey("IRIS_DIR"))
            {
                _iris_dir = profile.CustomSettings["IRIS_DIR"];
                ConvertIrisDocuments();
            }

        }

        private void ConvertIrisDocuments()
        {
            if (!string.IsNullOrEmpty(_iris_dir) && Directory.Exists(_iris_dir))
            {
                // Only direct subfolders of the configured directory whose names start with
                // "Stapel" count as batches.
                string[] batchDirectories = Directory.GetDirectories(_iris_dir, "Stapel*");
                foreach (var batchDirectory in batchDirectories)
                {
                    string[] indexDocs = Directory.GetFiles(batchDirectory);
                    // A batch with no files directly inside it is skipped entirely, including its
                    // document folders.
                    if (indexDocs.Any())
                    {
                        // Whichever file GetFiles lists first becomes the index file, and that
                        // same file is copied for every document in the batch.
                        string indexFile = indexDocs.ElementAt(0);
                        DirectoryInfo batchInfo = new DirectoryInfo(batchDirectory);
                        string fileBase = batchInfo.Name;

                        // Longest paths come first, so a nested document folder is handled and
                        // renamed before its parent; renaming the parent first would leave the
                        // child paths in this array pointing at folders that no longer exist.
                        string[] documentDirectories = Directory.GetDirectories(batchDirectory, "D0*", SearchOption.AllDirectories)
                            .OrderByDescending(d => d.Length).ToArray();
                        foreach (var documentDirectory in documentDirectories)
                        {
                            // Skips folders already renamed, and also any folder whose full path
                            // contains "_ready" anywhere, such as one nested under a ready folder.
                            if (documentDirectory.IndexOf("_ready") > -1) continue;
                            DirectoryInfo docInfo = new DirectoryInfo(documentDirectory);
                            // For example, batch "Stapel01" with document folder "D001" produces
                            // "Stapel01_D001.txt" and "Stapel01_D001.tif".
                            string newDocumentName = batchInfo.Name + "_" + docInfo.Name;

                            try
                            {
                                string[] files = Directory.GetFiles(documentDirectory, "*.tif");
                                // Drops any TIFF whose full path contains "merged", such as a
                                // merge result left behind by an earlier failed run.
                                files = files.Where(c => c.IndexOf("merged") == -1).ToArray();

                                if (files != null && files.Any())
                                {
                                    // The merge result is written beside the first TIFF, for
                                    // example a.tif becomes a.tif.merged.tif, and its name is
                                    // excluded by the filter above if it remains.
                                    string target = files.ElementAt(0) + ".merged.tif";

                                    TifSplitter.TiffMerge2(files, target);

                                    // Overwrite is true, so a file with the same name already in
                                    // the target directory is replaced.
                                    File.Copy(indexFile, Path.Combine(_location, newDocumentName + ".txt"), true);
                                    File.Copy(target, Path.Combine(_location, newDocumentName + ".tif"), true);
                                    File.Delete(target);
                                }
                                // The folder is marked ready even when it held no TIFFs; if the
                                // merge or a copy throws, this line is skipped and the folder is
                                // tried again on the next run.
                                Directory.Move(documentDirectory, documentDirectory + "_ready");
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
}
