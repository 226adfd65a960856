using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Abbyy;

namespace valreza.DocumentClassifier.UnsupervisedLearning
{
    public static partial class Tools
    {
        public static List<string> AllFeaturesSorted = null;
        private static IBayesFeatureExtractor extractor = new AttachmentFeatureExtractor();
        public static int PercentForSubmaps = 90;

        /// <summary>
        /// generates a new file name including another extension aside of filename
        /// </summary>
        /// <param name="file">filename for which you need a new file name to create</param>
        /// <param name="newExtension">new extension in the new file name</param>
        /// <returns></returns>
        public static string GetNewFileName(string file, string newExtension)
        {
            // Everything from the last dot on is replaced, so "a.b\\scan" loses the part after
            // "a." and a name without any dot makes LastIndexOf return -1 and Substring throw.
            string fileName = file.Substring(0, file.LastIndexOf("."));
            fileName = fileName + "." + newExtension;
            return fileName;
        }

        /// <summary>
        /// Registers a new feature in the list, if not already in the list
        /// </summary>
        /// <param name="feature"></param>
        public static void RegisterFeature(string feature)
        {
            // Duplicates are not filtered here, so registering the same feature twice keeps both
            // copies; the list is re-sorted after each add so it stays ordered.
            if (AllFeaturesSorted != null)
            {
                AllFeaturesSorted.Add(feature);
                AllFeaturesSorted.Sort();
            }
            else
            {
                // A single element is already sorted, so the first registration skips Sort.
                AllFeaturesSorted = new List<string>();
                AllFeaturesSorted.Add(feature);
            }
        }

        /// <summary>
        /// generates a dictionary with the occurring features
        /// </summary>
        /// <param name="allNodes">List with all features and the filenames</param>
        public static void CreateFeatureRegister(List<FeatureInputVektor> allNodes)
        {
            // Rebuilds the register from scratch, replacing anything added earlier through
            // RegisterFeature; each feature text is kept once and the list ends sorted.
            AllFeaturesSorted = new List<string>();
            foreach (FeatureInputVektor Fiv in allNodes)
            {
                foreach (IBayesFeature feature in Fiv.FeatureList)
                {
                    if (!AllFeaturesSorted.Contains(feature.Text)) AllFeaturesSorted.Add(feature.Text);
                }
            }
            AllFeaturesSorted.Sort();
        }

        /// <summary>
        /// extracts all used features of a file and writes them into an accompanying file with the .features extension 
        /// </summary>
        /// <param name="fileName">file to extract the features</param>
        /// <param name="extractor">extractor used to get the features of each page</param>
        public static void CreateFeatureFile(string fileName, IBayesFeatureExtractor extractor)
        {
            // ***** Reader für mehrere Seiten *****
            MultiPageResultReader oReader = new MultiPageResultReader();
            oReader.OcrPlugin = new AbbyyOcrPlugin();
            oReader.OcrPlugin.LoadPictureZones = true;
            oReader.AddPages(fileName);

            List<string> outputList = new List<string>();   // all features in the file

            // The output is written next to the source as name.features; an existing file of that
            // name is overwritten.
            using (StreamWriter sw = new StreamWriter(fileName.GetNewFileName("features")))
            {
                // Any failure during OCR or extraction removes the partial features file and is
                // passed on to the caller.
                try
                {
                    foreach (SinglePageResultReader page in oReader)
                    {
                        // Every page starts with a marker line "VALREZA_Page n"; the readers below
                        // skip the first line and stop at the next marker when only the first page
                        // is wanted.
                        sw.WriteLine("VALREZA_Page " + page.Page.ToString());
                        
                        List<IBayesFeature> features = null;
                        // The extractor is shared across pages, so it is cleared and given the
                        // page number and page count before each page.
                        extractor.Clear();
                        extractor.Page = page.Page;
                        extractor.PageCount = oReader.PageCount;
                        features = extractor.ExtractFeatures(page, true);
                        if (features != null)
                        {
                            string[] arrayResults = features.Select(v => v.Text).ToArray();
                            foreach (string resultLine in arrayResults)
                            {
                                outputList.Add(resultLine);
                                sw.WriteLine(resultLine);
                            }
                        }
                    }
                }
                catch
                {
                    sw.Dispose();
                    File.Delete(fileName.GetNewFileName("features"));
                    throw;
                }
                sw.Flush();
            }
        }

        /// <summary>
        /// Searches a folder for *.feature-Files with the given feature in first (if firstPage == true) or all page of a document
        /// exports all filenames with exrension .tif and/or .pdf for which apply the given feature in the first or all pages
        /// </summary>
        /// <param name="path">folder to include</param>
        /// <param name="feature">single feature to search for</param>
        /// <param name="subDirs">should subfolders also be used for search?</param>
        /// <param name="firstPage">first page only for the search</param>
        /// <returns></returns>
        public static List<String> GetFilesByFeatures(string path, string feature, bool subDirs, bool firstPage)
        {
            List<string> output = new List<string>();
            List<String> Folders = new List<string>();
            Folders.Add(path);
            if (subDirs)
            {
                // Only direct subfolders are added, not deeper levels.
                Folders.AddRange(Directory.GetDirectories(path));
            }

            List<String> Files = new List<string>();
            foreach (string folder in Folders)
            {
                Files.AddRange(Directory.GetFiles(folder));
            }
            
            // Konvertiere Std:-Features
            if (feature.StartsWith("Std:"))
            {
                feature = "StandardKeywordFeature:" + feature.Substring(4);
                feature = feature.Substring(0, feature.LastIndexOf('>'));
                feature = feature.Substring(0, feature.Length - 2);
            }

            foreach (string file in Files)
            {
                if (file.EndsWith(".features") && File.Exists(file))
                {
                    StreamReader sr = new StreamReader(file);
                    // Skips the marker line of the first page.
                    sr.ReadLine();
                    while (!sr.EndOfStream)
                    {
                        string l = sr.ReadLine();
                        // With firstPage set, reading stops at the second page marker, so only
                        // page one is searched.
                        if (l.StartsWith("VALREZA") & firstPage)
                        {
                            break;
                        }
                        // A file matching on several pages is added once per match, so the result
                        // can hold duplicates.
                        if (l == feature)
                        {
                            // Both a tif and a pdf with the same base name are returned when both
                            // exist.
                            if (File.Exists(file.GetNewFileName("tif"))) output.Add(file.GetNewFileName("tif"));
                            if (File.Exists(file.GetNewFileName("pdf"))) output.Add(file.GetNewFileName("pdf"));
                        }
                    }
                    sr.Dispose();
                }
            }
            return output;
        }

        /// <summary>
        /// returns all features which apply to a given percentage of the files having a feature file in the given folder
        /// </summary>
        /// <param name="folderPath">folder with the files with the feature file</param>
        /// <param name="percent">percent of the files in folder needed to find a feature</param>
        /// <returns></returns>
        public static List<string> GetFeaturesByPercent(string folderPath, bool firstPage, bool subdirs, int percent)
        {
            List<string> output = new List<string>();
            // Percent is clamped to 1..100.
            if (percent < 1) percent = 1;
            if (percent > 100) percent = 100;
            List<FeatureCount> FCount = new List<FeatureCount>();
            List<string> CreatedFeatures = new List<string>();
            List<String> Folders = new List<string>();
            Folders.Add(folderPath);
            if (subdirs)
            {
                Folders.AddRange(Directory.GetDirectories(folderPath));
            }

            List<String> Files = new List<string>();
            foreach (string folder in Folders)
            {
                Files.AddRange(Directory.GetFiles(folder));
            }

            //Eventuelle tif dateien entfernen
            List<string> delList = new List<string>();
            foreach(string f in Files)
            {
                // Only .features files stay, so the percentage below is relative to the number of
                // feature files.
                if(!f.EndsWith(".features")) delList.Add(f);
            }
            foreach(string f in delList)
            {
                Files.Remove(f);
            }
            
            //Ertelle FeatureListen fürs einlesen
            foreach (string file in Files)
            {
                if (file.EndsWith(".features"))
                {
                    StreamReader sr = new StreamReader(file);
                    List<string> seenInFile = new List<string>();
                    sr.ReadLine();
                    while (!sr.EndOfStream)
                    {
                        string l = sr.ReadLine();
                        if (l.StartsWith("VALREZA") & firstPage)
                        {
                            break;
                        }
                        if (!l.StartsWith("VALREZA") && !seenInFile.Contains(l))
                        {
                            // Each feature is counted once per file, however often it repeats
                            // on the pages or lines of that file.
                            seenInFile.Add(l);
                            if (CreatedFeatures.Contains(l))
                            {
                                foreach (FeatureCount fc in FCount)
                                {
                                    if (fc.Feature == l) fc.Count++;
                                }
                            }
                            else
                            {
                                CreatedFeatures.Add(l);
                                FCount.Add(new FeatureCount(l, 1));
                            }
                        }
                    }
                    sr.Dispose();
                }
            }

            // Threshold in files: e.g. 90 percent of 20 feature files needs a count of at least
            // 18.
            double prozent = (percent / 100d) * Files.Count;
            foreach (FeatureCount fc in FCount)
            {
                if (fc.Count >= prozent) output.Add(fc.Feature);
            }

            return output;
        }

        /// <summary>
        /// returns all features which apply to a given percentage of the files having a feature file in the given filelist
        /// </summary>
        /// <param name="fileList">list with the files</param>
        /// <param name="percent">percent of the files in filelist needed to find a feature</param>
        /// <returns></returns>
        public static List<string> GetFeaturesByPercentFileList(List<string> fileList, bool firstPage, int percent)
        {
            List<string> output = new List<string>();
            if (percent < 1) percent = 1;
            if (percent > 100) percent = 100;
            List<FeatureCount> FCount = new List<FeatureCount>();
            List<string> CreatedFeatures = new List<string>();
            // Files keeps the full input list, so inputs without a features file still raise the
            // threshold below.
            List<String> Files = fileList;

            List<String> FeatureFileList = new List<string>();
            foreach(string f in fileList)
            {
                if (File.Exists(GetNewFileName(f, "features")))
                    FeatureFileList.Add(GetNewFileName(f, "features"));
            }

            //Ertelle FeatureListen fürs einlesen
            foreach (string file in FeatureFileList)
            {
                if (file.EndsWith(".features"))
                {
                    StreamReader sr = new StreamReader(file);
                    List<string> seenInFile = new List<string>();
                    sr.ReadLine();
                    while (!sr.EndOfStream)
                    {
                        string l = sr.ReadLine();
                        if (l.StartsWith("VALREZA") & firstPage)
                        {
                            break;
                        }
                        if (!l.StartsWith("VALREZA") && !seenInFile.Contains(l))
                        {
                            seenInFile.Add(l);
                            if (CreatedFeatures.Contains(l))
                            {
                                foreach (FeatureCount fc in FCount)
                                {
                                    if (fc.Feature == l) fc.Count++;
                                }
                            }
                            else
                            {
                                CreatedFeatures.Add(l);
                                FCount.Add(new FeatureCount(l, 1));
                            }
                        }
                    }
                    sr.Dispose();
                }
            }

            // E.g. 10 input files at 50 percent need a count of 5 even if only 4 have features
            // files.
            double prozent = (percent / 100d) * Files.Count;
            foreach (FeatureCount fc in FCount)
            {
                if (fc.Count >= prozent) output.Add(fc.Feature);
            }

            return output;
        }

        /// <summary>
        /// searches for all tif-/pdf-files in the given folder (also subfolders), if firstPage==true only the features of the first page will be considered
        /// </summary>
        /// <param name="fileList">list with files to extract the features</param>
        /// <param name="firstPage">true: only on first page, otherwise all pages will be considered</param>
        /// <returns></returns>
        public static List<FeatureCount> ReadFeaturesFromFileList(List<string> fileList, bool firstPage)
        {
            string file;
            string l;
            //Liste erstellen
            List<string> CreatedFeatures = new List<string>();
            List<FeatureCount> FCount = new List<FeatureCount>();

            foreach (String f in fileList)
            {
                // The features file path is derived from the document name by swapping its
                // extension.
                if (File.Exists(GetNewFileName(f, "features")))
                {
                    file = GetNewFileName(f, "features");
                    StreamReader sr = new StreamReader(file);
                    sr.ReadLine();
                    while (!sr.EndOfStream)
                    {
                        l = sr.ReadLine();
                        if (l.StartsWith("VALREZA") & firstPage)
                        {
                            break;
                        }
                        if (!l.StartsWith("VALREZA"))
                        {
                            if (CreatedFeatures.Contains(l))
                            {
                                foreach (FeatureCount fc in FCount)
                                {
                                    if (fc.Feature == l) { fc.Count++; };
                                }
                            }
                            else
                            {
                                CreatedFeatures.Add(l);
                                FCount.Add(new FeatureCount(l, 1));
                            }
                        }
                    }
                    sr.Dispose();
                }
            }
            return FCount;
        }

        /// <summary>
        /// searches for all tif-/pdf-files in the given folder (also subfolders), if firstPage==true only the features of the first page will be considered
        /// </summary>
        /// <param name="folderPath">the path to folder to search</param>
        /// <param name="subFolders">should subfolders be considered for search</param>
        /// <param name="firstPage">true: only on first page, otherwise all pages will be considered</param>
        /// <returns></returns>
        public static List<FeatureCount> ReadFeaturesFromFolder(string folderPath, bool firstPage, bool subFolders)
        {
            //Liste zum zurückgeben erstellen
            List<FeatureCount> BackList = new List<FeatureCount>();

            //Liste erstellen
            List<string> CreatedFeatures = new List<string>();

            List<String> Folders = new List<string>();
            Folders.Add(folderPath);
            if (subFolders)
            {
                Folders.AddRange(Directory.GetDirectories(folderPath));
            }

            List<String> Files = new List<string>();
            foreach (string folder in Folders)
            {
                Files.AddRange(Directory.GetFiles(folder));
            }

            foreach (String file in Files)
            {
                if (file.EndsWith(".features"))
                {
                    StreamReader sr = new StreamReader(file);

                    sr.ReadLine();

                    string l;
                    while (!sr.EndOfStream)
                    {
                        l = sr.ReadLine();
                        if (l.StartsWith("VALREZA") & firstPage)
                        {
                            break;
                        }
                        if (!l.StartsWith("VALREZA"))
                        {
                            if (CreatedFeatures.Contains(l))
                            {
                                foreach (FeatureCount fc in BackList)
                                {
                                    if (fc.Feature == l) { fc.Count++; }
                                }
                            }
                            else
                            {
                                CreatedFeatures.Add(l);
                                BackList.Add(new FeatureCount(l, 1));
                            }
                        }
                    }
                    sr.Dispose();
                }
            }
            return BackList;
        }

        /// <summary>
        /// returns one input vektor per page out of the .features file of a document (or the .features file itself),
        /// a missing .features file of a document is created first; firstPage: only the vektor of the first page
        /// </summary>
        public static List<FeatureInputVektor> ExtractFeatureNodeFromFile(string file, bool firstPage)
        {
            List<FeatureInputVektor> BackList = new List<FeatureInputVektor>();
            string featureFile = file.EndsWith(".features") ? file : GetNewFileName(file, "features");
            if (!File.Exists(featureFile)) CreateFeatureFile(file, extractor);
            FeatureInputVektor current = null;
            foreach (string l in File.ReadAllLines(featureFile))
            {
                if (l.StartsWith("VALREZA_Page "))
                {
                    if (firstPage && current != null) break;
                    current = new FeatureInputVektor() { FileName = file, Page = int.Parse(l.Substring(13)), FeatureList = new List<IBayesFeature>() };
                    BackList.Add(current);
                }
                else if (current != null) current.FeatureList.Add(new BayesFeature(1, l));
            }
            return BackList;
        }

        /// <summary>
        /// Concatenates the feature vectors of all given files in input order.
        /// </summary>
        public static List<FeatureInputVektor> ExtractFeaturesFromFileList(List<string> files, bool firstPage)
        {
            List<FeatureInputVektor> BackList = new List<FeatureInputVektor>();
            foreach (string path in files)
            {
                BackList.AddRange(ExtractFeatureNodeFromFile(path, firstPage));
            }
            return BackList;
        }

        /// <summary>
        /// returns a list of input vektors of all featues depending on the filenames of a directory
        /// the different types of feature extractions are working:
        /// any words are ignored in the giving list of features
        /// for the keyword features are included
        /// for recognizing layout only the position is given
        /// for the main address the words main and address are ignored
        /// </summary>
        /// <param name="dir">which folder to search</param>
        /// <param name="subdirs">should subfolders be considered for search</param>
        /// <param name="firstPage">only first page</param>
        /// <returns>list of inputvektor according to extraction type</returns>
        public static List<FeatureInputVektor> ExtractFeatureNodesFromDirectory(string dir, Boolean subdirs, Boolean firstPage)
        {
            if (Directory.Exists(dir))
            {
                List<FeatureInputVektor> ExtractedFeatureList = new List<FeatureInputVektor>();
                List<FeatureInputVektor> FullList = new List<FeatureInputVektor>();
                List<String> Folders = new List<string>();
                Folders.Add(dir);
                if(subdirs)
                {
                    Folders.AddRange(Directory.GetDirectories(dir));
                }

                foreach(string folder in Folders)
                {
                    foreach (string file in Directory.GetFiles(folder))
                    {
                        // The lower-cased path is passed on, so file names reach extraction in
                        // lower case.
                        string curFile = file.ToLower();
                        if (curFile.EndsWith(".tif") || curFile.EndsWith(".pdf"))
                        {
                            ExtractedFeatureList = ExtractFeatureNodeFromFile(curFile, firstPage);
                            if (ExtractedFeatureList != null)
                            {
                                foreach (FeatureInputVektor fiv in ExtractedFeatureList)
                                {
                                    FullList.Add(fiv);
                                }

                            }
                        }
                    }
                }
                return FullList;
            }
            else return null;
            
        }

        /// <summary>
        /// copies a tif file together with its accompanying xml, type, features and txt files into the destination folder
        /// </summary>
        /// <param name="tifPath">the tif file to copy</param>
        /// <param name="destinationFolder">folder to copy the files into, created if missing</param>
        /// <returns>number of copied files, -1 if the tif file does not exist</returns>
        public static int CopyAllRelevantFiles(string tifPath, string destinationFolder)
        {
            int copied = -1;
            if (File.Exists(tifPath))
            {
                if (!Directory.Exists(destinationFolder)) Directory.CreateDirectory(destinationFolder);
                string target = destinationFolder;
                // A trailing backslash is added so file names can be appended directly.
                if (!target.EndsWith("\\")) target += "\\";

                string targetFile = target + Path.GetFileName(tifPath);
                // The old target is deleted before copying; this runs even though the copy already
                // overwrites.
                if (File.Exists(targetFile)) File.Delete(targetFile);
                File.Copy(tifPath, targetFile, true);
                // Counts the tif itself; each accompanying file found adds one more.
                copied = 1;

                foreach (string extension in new string[] { "xml", "type", "features", "txt" })
                {
                    string source = GetNewFileName(tifPath, extension);
                    if (File.Exists(source))
                    {
                        targetFile = target + Path.GetFileName(source);
                        if (File.Exists(targetFile)) File.Delete(targetFile);
                        File.Copy(source, targetFile);
                        copied++;
                    }
                }
            }
            return copied;
        }
    }
}
