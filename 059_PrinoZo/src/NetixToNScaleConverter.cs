/*
 * Converts key=value files from a profile-configured directory into .txt files and hands each,
 * with its same-named PDF or TIFF image, to NornetixExport. Run lists matching files and handles
 * each in turn. It skips recently accessed files and files that failed too often, and moves
 * year-old files to MissingPair. For the rest it remaps keys through the value mapping service,
 * writes the .txt, exports, and moves the source into Exported. Static state, shared by all
 * instances, holds per-file failure counts (cleared every 12 hours) and the time .err files were
 * last returned for retry. Failures go to ErrorFileHelper.CreateErrorFiles and raise the file's
 * count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Tools;
using valreza.Nornetix.Export;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Assemblies;

namespace PrinoZo
{
    [valreza.CaptureThis.Common.Assemblies.Programmability("netix to nscale Converter", 999999)]
    public class NetixToNScaleConverter : IExportMainRunProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NetixToNScaleConverter));
        /// <summary>
        /// Keyed by the full path from Directory.GetFiles. A path whose count exceeds 3 is skipped
        /// until the 12-hour clear.
        /// </summary>
        private static readonly Dictionary<string, int> _errorCacheCountPerFile = new Dictionary<string, int>();
        /// <summary>
        /// MinValue makes the first Run clear the counts at once.
        /// </summary>
        private static DateTime _lastCacheReset = DateTime.MinValue;
        /// <summary>
        /// MinValue makes the first ResetOldErrorFiles call scan for .err files.
        /// </summary>
        private static DateTime _lastErrorFileReset = DateTime.MinValue;
        /// <summary>
        /// The directory defaults to empty, which Directory.Exists rejects, so Run returns at once.
        /// The extension defaults to csv.
        /// </summary>
        public void Process(Profile profile)
        {
            string sourceDirectory = profile.GetCustomSettingValue<string>($"NetixToNScaleConverterSourceDirectory", "");
            string sourceExtension = profile.GetCustomSettingValue<string>($"NetixToNScaleConverterSourceExtension", "csv");
            Run(profile, sourceDirectory, sourceExtension);
        }

        public void Run(Profile profile, string sourceDirectory, string sourceExtension)
        {
            // This return sits outside the try, so a missing directory ends the Run without any
            // log entry.
            if (!Directory.Exists(sourceDirectory)) return;
            try
            {
                // "dms" becomes ".dms", so the search pattern below is "*.dms".
                if (!sourceExtension.StartsWith("."))
                {
                    sourceExtension = "." + sourceExtension;
                }

                // Runs before the file list is taken, so files it renames are seen by this same
                // pass.
                ResetOldErrorFiles(profile, sourceDirectory);

                // Clears every count at most once per 12 hours, giving files blocked after
                // repeated failures another try.
                if (_lastCacheReset.AddHours(12)<DateTime.Now)
                {
                    _errorCacheCountPerFile.Clear();
                    _lastCacheReset=DateTime.Now;
                }

                string searchPattern = "*" + sourceExtension;
                string[] files = Directory.GetFiles(sourceDirectory, searchPattern);
                    
                // Mappings for the NetixToNScaleKey context are fetched once per Run and reused
                // for every file.
                IValueMappingService valueMappingService = IoC_Kernel.Kernel.Instance.Get<IValueMappingService>();
                string valueMappingContext = @"NetixToNScaleKey";
                var valueMappings = valueMappingService.GetAllForContext(valueMappingContext);

                // Exported holds processed sources, and files in it older than 31 days (the
                // DeleteToOldFiles default) are removed on each Run.
                string exportedDirectory = Path.Combine(sourceDirectory, @"Exported");
                if (!Directory.Exists(exportedDirectory))
                {
                    Directory.CreateDirectory(exportedDirectory);
                }
                DeleteToOldFiles(exportedDirectory);


                // MissingPair receives sources whose last access is more than a year old.
                string missingPairDirectory = Path.Combine(sourceDirectory, @"MissingPair");
                if (!Directory.Exists(missingPairDirectory))
                {
                    Directory.CreateDirectory(missingPairDirectory);
                }


                INItoDictionaryConverter converter = new INItoDictionaryConverter();
                INIConfig config = new INIConfig();

                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                foreach (string inputFile in files)
                {
                    // The elapsed check runs before each file, so the file in progress finishes
                    // and the remaining files wait for the next Run.
                    if (sw.Elapsed.TotalMinutes > 1)
                    {
                        sw.Stop();
                        break;
                    }

                    // The first sight of a path records 0. After 4 failures the count is 4, which
                    // is above 3, so the fifth and later attempts are skipped.
                    if (!_errorCacheCountPerFile.ContainsKey(inputFile))
                    {
                        _errorCacheCountPerFile[inputFile] = 0;
                    }
                    else
                    {
                        var counts = _errorCacheCountPerFile[inputFile];
                        if (counts>3) continue;
                    }

                    FileInfo file = new FileInfo(inputFile);
                    try
                    {
                        // A file accessed within the last 30 seconds is left untouched until a
                        // later Run.
                        if (file.LastAccessTime > DateTime.Now.AddSeconds(-30))
                        {
                            continue;
                        }
                        // On an access over a year ago, the file is moved to MissingPair,
                        // replacing a same-named file there, and is not converted.
                        if (file.LastAccessTime.AddYears(1)<DateTime.Now)
                        {
                            string oldMissingFile = Path.Combine(missingPairDirectory, file.Name);
                            if (File.Exists(oldMissingFile))
                            {
                                _log.ErrorFormat("Delete old File {0} to replace it by {1}", oldMissingFile, file.FullName);
                                File.Delete(oldMissingFile);
                            }
                            _log.WarnFormat("Move old File {0} to {1}", file.FullName, oldMissingFile);
                            file.MoveTo(oldMissingFile);
                            continue;
                        }






                        // Looks for a sibling .pdf, .tiff or .tif. If none exists, the throw
                        // routes the file to the warning catch, which still writes error files and
                        // counts a failure.
                        string imageFileName = GetFullImageFileName(inputFile);
                        if (string.IsNullOrWhiteSpace(imageFileName))
                        {
                            throw new OperationCanceledException(string.Format("Image File not found for: '{0}'", inputFile));
                        }

                        var dic = converter.ReadFromFile(inputFile, config);
                        // Dateipfad is added before mapping, so the mapping can rename this key as
                        // well.
                        dic["Dateipfad"] = imageFileName;

                        if (valueMappings != null && valueMappings.Any())
                        {
                            // Loops over a snapshot because dic changes inside the loop. For
                            // example, mapping Nr to Number turns {Nr=5} into {Number=5}. If the
                            // mapped name already exists as a key, Add throws and the file fails.
                            var diClone = dic.ToList();
                            foreach (var valuePair in diClone)
                            {
                                string mappedValue = valueMappingService.GetMappedValue(valueMappings, valueMappingContext,
                                    valuePair.Key);
                                // An empty mapped name, or one equal to the key, leaves the pair
                                // unchanged.
                                if (!string.IsNullOrWhiteSpace(mappedValue) && mappedValue != valuePair.Key)
                                {
                                    dic.Add(mappedValue, valuePair.Value);
                                    dic.Remove(valuePair.Key);
                                }
                            }
                        }
                        
                        


                        // The .txt is written beside the source and exported before the source is
                        // moved away.
                        string convertedFileName= FileTools.SetExtensionTo(inputFile, ".txt");
                        converter.WriteToFile(dic, convertedFileName, config);

                        NornetixExport export = new NornetixExport();
                        export.ExportIniFile(sourceDirectory, profile, imageFileName, convertedFileName, "");

                        // For a.dms, the target is Exported/a.exported, and an older file of that
                        // name is deleted first so File.Move does not fail.
                        string processedFileName = Path.ChangeExtension(inputFile, ".exported");
                        var processedFile = new FileInfo(processedFileName);
                        processedFileName = Path.Combine(exportedDirectory, processedFile.Name);
                        if (File.Exists(processedFileName)) File.Delete(processedFileName);
                        File.Move(inputFile, processedFileName);
                        if (Environment.UserInteractive)
                        {
                            Console.WriteLine("Move to: {0}",processedFileName);
                        }

                        _log.InfoFormat("Move to: {0}", processedFileName);


                        // Runs after each successful file and removes .processed and .exported
                        // files in the source directory older than the profile's maximum age, 30
                        // days by default.
                        DeleteToOldProcessedFiles(sourceDirectory, profile, ".processed");
                        DeleteToOldProcessedFiles(sourceDirectory, profile, ".exported");

                        // An optional subdirectory named in the profile is also cleared of files
                        // older than 31 days.
                        string processedFilesSubDirectory = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Nornetix_ProcessedFilesSubDirectory, "");
                        if (!string.IsNullOrWhiteSpace(processedFilesSubDirectory))
                        {
                            processedFilesSubDirectory = Path.Combine(sourceDirectory, processedFilesSubDirectory);
                            if (Directory.Exists(processedFilesSubDirectory))
                            {
                                DeleteToOldFiles(processedFilesSubDirectory);
                            }
                        }
                    }
                    catch (OperationCanceledException oce)
                    {
                        // Missing images are logged as warnings rather than errors, but otherwise
                        // get the same error files and counting.
                        if (Environment.UserInteractive) Console.WriteLine(oce.Message);
                        _log.WarnFormat(oce.Message);
                        ErrorFileHelper.CreateErrorFiles(oce, file);
                        IncreaseErrorCounterForFile(inputFile);
                    }
                    catch (Exception e)
                    {
                        if (Environment.UserInteractive) Console.WriteLine(e);
                        _log.Error(e);
                        ErrorFileHelper.CreateErrorFiles(e, file);
                        IncreaseErrorCounterForFile(inputFile);
                    }

                }
            }
            catch (Exception e)
            {
                // Setup failures, such as creating a directory or loading mappings, are logged
                // here and end the Run.
                _log.Error(e);

            }
        }

        /// <summary>
        /// Errors are logged and swallowed, so cleanup cannot fail a file that was already exported
        /// and moved.
        /// </summary>
        private void DeleteToOldProcessedFiles(string pathToCleanup, Profile profile, string extension)
        {
            try
            {


                int maxAge =
                    profile.GetCustomSettingValue<int>(
                        ProfileCustomSettingConstants.EXPORT_PROCESSED_FILES_MAXAGE_IN_DAYS_TO_HOLD, 30);

                new DeleteFileByDateHelper().DeleteFilesByDate(pathToCleanup, maxAge, extension,
                    SearchOption.TopDirectoryOnly);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Adds one to the path's failure count, starting at 1 when no count exists.
        /// </summary>
        private static void IncreaseErrorCounterForFile(string inputFile)
        {
            if (_errorCacheCountPerFile.ContainsKey(inputFile))
            {
                var counter = _errorCacheCountPerFile[inputFile];
                _errorCacheCountPerFile[inputFile] = counter + 1;
            }
            else
            {
                _errorCacheCountPerFile[inputFile] = 1;
            }

        }

        /// <summary>
        /// Returns .err files to processing at most once per delay window, 60 minutes by default.
        /// Each .err file last accessed before the window start loses its .detailErr companion. It
        /// is then deleted if its name without the err extension already exists, or renamed to that
        /// name otherwise.
        /// </summary>
        public static void ResetOldErrorFiles(Profile profile, string sourceDirectory, bool force = false)
        {
            int delayInMinutes = profile.GetCustomSettingValue<int>($"NetixToNScaleConverterMinutesForNextRetry", 60);
            // Accepts the setting as positive or negative, so 60 and -60 both make dateToRemove
            // one hour ago. A value of 0 makes every call scan.
            if (delayInMinutes > 0) delayInMinutes *= -1;

            DateTime dateToRemove = DateTime.Now.AddMinutes(delayInMinutes);
            // The reset time is stamped before scanning, so a scan that throws still waits a full
            // window before the next one.
            if (_lastErrorFileReset < dateToRemove)
            {
                _lastErrorFileReset = DateTime.Now;
                string[] fileList = Directory.GetFiles(sourceDirectory, "*.err");
                foreach (string fileName in fileList)
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(fileName);
                        if (fileInfo.LastAccessTime < dateToRemove)
                        {
                            // ChangeExtension replaces only the last extension, so a.dms.err pairs
                            // with a.dms.detailErr.
                            string detailErrFileName = Path.ChangeExtension(fileInfo.FullName, "detailErr");
                            if (File.Exists(detailErrFileName))
                            {
                                File.Delete(detailErrFileName);
                            }

                            // An empty extension drops the err part, giving the name the file is
                            // restored under.
                            string allowedFileName = Path.ChangeExtension(fileInfo.FullName, "");
                            if (File.Exists(allowedFileName))
                            {
                                fileInfo.Delete();
                            }
                            else
                            {
                                fileInfo.MoveTo(allowedFileName);
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // Each file's error is logged on its own, so one failing file does not
                        // stop the others.
                        _log.Error(e);
                    }
                }
            }



        }

        /// <summary>
        /// Searches for a file with the same base name and extension pdf, tiff or tif. The caller
        /// treats a null or blank result as not found.
        /// </summary>
        private string GetFullImageFileName(string inputFile)
        {
            string imageFileName = FileNameTools.GetFullSiblingFileName(inputFile, "pdf", "tiff", "tif");

            return imageFileName;
        }

        /// <summary>
        /// The 31-day default applies to Exported and to the profile's processed subdirectory.
        /// </summary>
        private void DeleteToOldFiles(string directory, int maxAgeInDays = 31)
        {
            DirectoryToolsCT.DeleteToOldFiles(directory, maxAgeInDays);

        }
    }
}
