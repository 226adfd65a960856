/*
 * Copies one archived document and its xml companion per batch id to a destination path, choosing
 * the source folder and preferred extension from the profile name. GetBatch first maps the profile
 * to a folder, extension and subfolder flag. The exact "VMF_Neu" profile then matches files in a
 * folder listing by batch-id suffix. Every other profile looks the id up in an index of xml file
 * names to directories. Both the listing and the index live in instance fields and carry over
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Files;
using valreza.Learning.Core.IServices.Programmability;

namespace valreza.QualityAssurance.GetBatches
{
    public class FolderArchive : IArchiveConnection
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FolderArchive));

        /// <summary>
        /// Maps an xml file name such as "123.xml" to its directory. It stays null until the first
        /// call outside the "VMF_Neu" route builds it, and is then reused even when later profiles
        /// select another folder.
        /// </summary>
        Dictionary<string, string> allFiles;

        string extension = ".tif";

        /// <summary>
        /// Listing for the "VMF_Neu" profile; on the PC4 machine it is filled once and reused for later batches.
        /// </summary>
        string[] files = null;

        /// <summary>
        /// GetBatch overwrites the backing field on every call, so a value set here lasts only
        /// until the next batch.
        /// </summary>
        public string InputFolder
        {
            get
            {
                return inputFolder;
            }
            set
            {
                inputFolder = value;
            }
        }
        private string inputFolder = @"Z:\QM\Gutachten\Big";

        private bool subFolders = false;
        public bool SubFolders
        {
            get
            {
                return subFolders;
            }
            set
            {
                subFolders = value;
            }
        }

        /// <summary>
        /// Settings must not be null. Profile branches are tested in order and the first match
        /// wins, so "VMF_Neu_2" gets pdf before the broader "VMF" test could give it tif.
        /// </summary>
        public void GetBatch(ArchiveSettings settings)
        {
            if (settings == null) throw new ArgumentNullException("settings");

            if (settings.ProfileName.EndsWith("_TEST") || settings.ProfileName.EndsWith("Test1") || settings.ProfileName.EndsWith("Test2") || settings.ProfileName == "RechnungenTestVarianten")
            {
                extension = ".pdf"; 
                inputFolder = @"Z:\Jalledex\QM\Rechnungen\Komplett";
                subFolders = true;
            } else if (settings.ProfileName.EndsWith("_TIFTEST")) {
                extension = ".tif";
                inputFolder = @"Z:\Jalledex\QM\Rechnungen\Komplett";
                subFolders = true;
            }
            else if (settings.ProfileName.EndsWith("_ManuellerTest"))
            {
                extension = ".tif";
                // For "A_B_ManuellerTest" the parts are A, B and ManuellerTest, and A and B become
                // two nested folder levels.
                var parts = settings.ProfileName.Split("_".ToCharArray());
                inputFolder = @"Z:\Testmanagement\Dateien\" + parts[0] + "\\" + parts[1];
                subFolders = true;
            }

            else if (settings.ProfileName == "Möbelstadt Rück")
            {
                extension = ".tif";
                inputFolder = @"Z:\Eagle Documents\Rück\Dokumente";
                subFolders = false;
            }

            else if (settings.ProfileName.IndexOf("Jalledex") > -1 || settings.ProfileName == "Rechnungen")
            {
                extension = ".pdf";
                inputFolder = @"Z:\Jalledex\QM\Rechnungen\Komplett";
                subFolders = true;
                // The second existence check runs last, so its folder wins when both exist.
                if (Directory.Exists(@"J:\Jalledex\QM\Rechnungen\Komplett"))
                {
                    inputFolder = @"J:\Jalledex\QM\Rechnungen\Komplett";
                }

                if (Directory.Exists(@"Z:\Jalledex\QM\Rechnungen\Komplett"))
                {
                    inputFolder = @"Z:\Jalledex\QM\Rechnungen\Komplett";
                }
            }
            else if (settings.ProfileName == "Heizkosten")
            {
                extension = ".pdf";
                subFolders = true;
                inputFolder = @"Z:\Jalledex\QM\Heizkosten\DAIG";

            }

            else if (settings.ProfileName == "Werkstätten")
            {
                extension = ".tif";
                inputFolder = @"Z:\QM\VMF\VMF Werkstätten\";
                subFolders = false;
            }

            else if (settings.ProfileName == "Städte")
            {
                extension = ".pdf";
                inputFolder = @"Z:\Jalledex\QM\Städte";
                subFolders = true;
            }

            else if (settings.ProfileName.IndexOf("VMF_Neu", StringComparison.Ordinal) > -1)
            {
                extension = ".pdf";
                inputFolder = @"Z:\QM\VMF\Belege";
                subFolders = true;
            }

            else if (settings.ProfileName.IndexOf("VMF", StringComparison.Ordinal) > -1)
            {
                extension = ".tif";
                inputFolder = @"E:\Projekte\06_Testdateien";
                subFolders = true;
            }

            else if (settings.ProfileName.IndexOf("Zwo", StringComparison.Ordinal) > -1)
            {
                extension = ".pdf";
                inputFolder = @"C:\Testbelege";
                subFolders = false;
            }

            else if (settings.ProfileName.EndsWith("HealthExpert"))
            {
                extension = ".tif";
                inputFolder = @"Z:\QM\HealthExpert";
                subFolders = true;
            }
            else
            {
                extension = ".tif";
                inputFolder = @"Z:\QM\VMF\Produktivtest_Kreditoren";
                subFolders = true;
            }


            // Only the exact profile name takes this route; names that merely contain it use the
            // folder index below.
            if (settings.ProfileName == "VMF_Neu")
            {
                // On one named machine the listing is read once and reused. Elsewhere it is
                // re-read on each call from a folder named after the batch id.
                if (files == null || EnvironmentTools.MachineName != "VALREZA-PC4")
                {
                    if (EnvironmentTools.MachineName == "VALREZA-PC4")
                    {
                        files = Directory.GetFiles(@"E:\Projekte\VMF\files\Pdf\");
                    }

                    else
                    {
                        files = Directory.GetFiles(@"\\valreza-srv02\Freigabe\VMF\LiveBelege\" + settings.BatchId);
                    }
                }
                // A missing match leaves null, and the copy below then throws.
                string pdf = files.FirstOrDefault(c => c.EndsWith(settings.BatchId + ".pdf"));
                string xml = null;

                xml = files.FirstOrDefault(c => c.EndsWith(settings.BatchId));
                // The image overwrites the destination, but the xml copy has no overwrite flag and
                // throws if that file already exists.
                File.Copy(pdf, settings.DestinationPath, true);
                File.Copy(xml, settings.DestinationPath.GetNewFileName("xml"));
                settings.ShortFileName = settings.BatchId + Path.GetExtension(pdf);
                
            }
            else
            {
                // The index is built once per instance, from whichever folder the first call
                // selected.
                if (allFiles == null)
                {
                    allFiles = new Dictionary<string, string>();
                    InitializeFiles(inputFolder);
                }

                string dir = GetDir(settings.BatchId);

                // An id absent from the index copies nothing and leaves ShortFileName unchanged,
                // without raising an error.
                if (!string.IsNullOrEmpty(dir))
                {
                    // With extension ".tif" and id "123", the tries are 123.tif, 123.pdf, then
                    // 123.tif again. If none of them exists, the copy throws.
                    string imageFile = dir + @"\" + settings.BatchId + extension;
                    if (!File.Exists(imageFile))
                        imageFile = dir + @"\" + settings.BatchId + ".pdf";
                    if (!File.Exists(imageFile))
                        imageFile = dir + @"\" + settings.BatchId + ".tif";

                    string xmlFile = imageFile.GetNewFileName("xml");

                    File.Copy(imageFile, settings.DestinationPath, true);
                    File.Copy(xmlFile, settings.DestinationPath.GetNewFileName("xml"));
                    settings.ShortFileName = Path.GetFileName(imageFile);
                }   
            }            
        }

        /// <summary>
        /// Only logs the error; stopLoading keeps its incoming value.
        /// </summary>
        public void HandleException(Exception ex, ref bool stopLoading)
        {
            _log.Error(ex);
        }

        /// <summary>
        /// An existing files.bin takes precedence over scanning, so files added after it was
        /// written stay unseen until it is removed.
        /// </summary>
        private void InitializeFiles(string input)
        {
            if (File.Exists(input + "\\files.bin"))
            {
                allFiles = BinarySerializer.Deserialize<Dictionary<string, string>>(input + "\\files.bin");
            }
            else
            {
                allFiles = new Dictionary<string, string>();
                
                // An xml file is indexed only when a tif or pdf companion exists. Among same-named
                // files in different subfolders, the first one found keeps its directory.
                string[] xmlFiles = Directory.GetFiles(input, "*.xml", SearchOption.AllDirectories);
                foreach (string xmlFile in xmlFiles)
                {
                    string key = Path.GetFileName(xmlFile);
                    if (File.Exists(xmlFile.GetNewFileName("tif")) && !allFiles.ContainsKey(key))
                    {
                        allFiles.Add(key, Path.GetDirectoryName(xmlFile));
                    }
                    else if (File.Exists(xmlFile.GetNewFileName("pdf")) && !allFiles.ContainsKey(key))
                    {
                        allFiles.Add(key, Path.GetDirectoryName(xmlFile));
                    }
                }
                BinarySerializer.Serialize(allFiles, input + "\\files.bin");
            }
           
        }

        /// <summary>
        /// Returns null when the index has no "&lt;id&gt;.xml" entry.
        /// </summary>
        private string GetDir(string archiveId)
        {
            if (allFiles.ContainsKey(archiveId + ".xml")) {
                return allFiles[archiveId + ".xml"];
            }

            return null;
        }

    }
}
