using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.ValbeNor.Recognition.FieldValidator;
using valreza.Imaging.Tools;
using valreza.Syrinia.Config;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.OcrRecognition;
using valreza.OcrRecognition.QuickPdf;
using valreza.Recognition;
using valreza.Recognition.FieldValidator;
using Keyword = valreza.Recognition.Keyword;
using KeywordType = valreza.AF.Common.Fuzzy.KeywordType;
using RecognitionField = valreza.Syrinia.Config.RecognitionField;

namespace valreza.Syrinia
{
    [Programmability("ManufacturerPortalSplit - Beta Test - Nur für Textbasierte Dokumente", 999999)]
    public class ManufacturerPortalSplit : IPreInputBatchProcessing
    {
        /// <summary>
        /// Switches whether LogToInfo also writes to the logger. Process overwrites it from the
        /// profile on each accepted run, so it starts out true only until the first run.
        /// </summary>
        private bool _enableExtendedLogging = true;
        /// <summary>
        /// Shared by all instances, including the static GetFiles, which logs through it directly.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ManufacturerPortalSplit));

        /// <summary>
        /// Set by InitSplitConfiguration and read only through GetSplitConfiguration, which throws
        /// while it is still null.
        /// </summary>
        private SplitConfiguration _splitConfiguration;
        /// <summary>
        /// Static, so the 30-second throttle in Process applies across all instances in the
        /// process, not per object.
        /// </summary>
        private static DateTime _lastRun = DateTime.MinValue;

        public void Process(String captureThisImportPath, Profile profile)
        {
            // Skips the whole run if the last accepted run began less than 30 seconds ago.
            // Example: a run at 10:00:00 blocks a call at 10:00:20, but a call at 10:00:31
            // proceeds. The timestamp is taken before any work is done, so a run that throws still
            // counts.
            if (_lastRun.AddSeconds(30) > DateTime.Now)
                return;
            
            _lastRun = DateTime.Now;

            // Each folder comes from a profile custom setting with a fixed fallback. The target
            // folder falls back to the import path this hook was called with.
            string SPLIT_BY_PAGE_INFO_INPUT_DIRECTORY = profile.GetCustomSettingValue("SPLIT_BY_PAGE_INFO_INPUT_DIRECTORY", @"C:\VALREZA\INPUT_TO_SPLITT");
            string SPLIT_BY_PAGE_INFO_MANUELL_OUTPUT_DIRECTORY = profile.GetCustomSettingValue("SPLIT_BY_PAGE_INFO_MANUELL_OUTPUT_DIRECTORY", @"C:\VALREZA\MANUELL_TO_SPLITT");
            string SPLIT_BY_PAGE_INFO_PROCESSED_DIRECTORY = profile.GetCustomSettingValue("SPLIT_BY_PAGE_INFO_PROCESSED_DIRECTORY", @"C:\VALREZA\PROCESSED");
            string SPLIT_BY_PAGE_INFO_TARGET_DIRECTORY = profile.GetCustomSettingValue("SPLIT_BY_PAGE_INFO_TARGET_DIRECTORY", captureThisImportPath);
            _enableExtendedLogging = profile.GetCustomSettingValue("SPLIT_BY_PAGE_INFO_ENABLE_EXTENDED_LOGGING", true);

            // Reuses the general remote-import setting, so when it is on, PDFs lying directly in
            // the input folder root are left alone and only subfolders are split.
            bool onlySubDir = profile.GetCustomSettingValue(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_SEARCH_SUBDIRECTORIES_ONLY, false);

            SplitPdfs(SPLIT_BY_PAGE_INFO_INPUT_DIRECTORY, SPLIT_BY_PAGE_INFO_TARGET_DIRECTORY, SPLIT_BY_PAGE_INFO_MANUELL_OUTPUT_DIRECTORY, SPLIT_BY_PAGE_INFO_PROCESSED_DIRECTORY, onlySubDir);
        }

        /// <summary>
        /// Handles one pass over sourceDirectory. Every file's relative subfolder is mirrored under
        /// the target, manual and processed folders, so a file in IN\A ends up in TARGET\A,
        /// MANUAL\A or PROCESSED\A.
        /// </summary>
        public void SplitPdfs(string sourceDirectory, string targetDirectoryName, string manuellToDo, string processedDirectory, bool onlySubDir = false)
        {
            // A missing input folder ends the pass silently, before the configuration is read or
            // any output folders are created.
            if (Directory.Exists(sourceDirectory)== false)
                return;

            // Must run before GetTemplate and CheckForPages, which get the configuration through
            // GetSplitConfiguration and throw if it was never loaded.
            InitSplitConfiguration(sourceDirectory);

            // On a developer machine, earlier results are undone so the same samples can be
            // processed again: marker extensions go back to .pdf, and note and OCR side files are
            // removed.
            if (DebugTools.IsDeveloperPC())
            {
                ResetFiles(sourceDirectory, ".pdf-failed", ".pdf");
                ResetFiles(sourceDirectory, ".pdf-processed", ".pdf");
            
                DeleteFiles(sourceDirectory, ".error");
                DeleteFiles(sourceDirectory, ".todo");

                DeleteFiles(sourceDirectory, ".ocr");
                DeleteFiles(sourceDirectory, ".ocrtxt");
            }

            if (!Directory.Exists(targetDirectoryName))
                Directory.CreateDirectory(targetDirectoryName);

            if (!Directory.Exists(manuellToDo))
                Directory.CreateDirectory(manuellToDo);

            if (!Directory.Exists(processedDirectory))
                Directory.CreateDirectory(processedDirectory);

            LogToInfo("Get Files from " + sourceDirectory);

            var searchOption = System.IO.SearchOption.AllDirectories; 
            // Picks only .pdf files whose last access and last write are both more than 30 seconds
            // old, which skips files still being copied in. A size limit of 1 switches the size
            // filter off, and at most the 100 least recently accessed files are returned.
            var files = GetFiles(sourceDirectory, 30, 1, onlySubDir, searchOption, ".pdf");
            if (files.Any())
            {
                LogToInfo($"Found {files.Count} Files in {sourceDirectory}");
                // One OCR engine instance is created per pass and reused for every file in the
                // loop.
                var ocrRecognition = QuickPdfOcrRecognitionFactory.Create();
                
                foreach (var fileInfo in files)
                {
                    
                    var inputFile = fileInfo.FullName;
                    var targetDirectoryNameWithSubDir = GetTargetDirectoryNameForFile(sourceDirectory, targetDirectoryName, inputFile);
                    var processedDirectoryWithSubDir = GetTargetDirectoryNameForFile(sourceDirectory, processedDirectory, inputFile);
                    var manuellToDoWithSubDir = GetTargetDirectoryNameForFile(sourceDirectory, manuellToDo, inputFile);
                    
                    // SplitPdf catches its own exceptions, so one bad file does not stop the loop
                    // over the rest.
                    SplitPdf(targetDirectoryNameWithSubDir, ocrRecognition, inputFile, manuellToDoWithSubDir, processedDirectoryWithSubDir);
                };
                
                LogToInfo($"Processed {files.Count} Files from {sourceDirectory}");
            }
            else
            {
                LogToInfo(sourceDirectory + " is empty");
            }


            // Clears OCR side files again after the loop. GetMultiPageResultReaderForPDF keeps its
            // .ocr file on a developer machine while a debugger is attached.
            DeleteFiles(sourceDirectory, ".ocr");
            DeleteFiles(sourceDirectory, ".ocrtxt");
            
            // Prunes the processed archive by file age, using the helper with 31 over all
            // subdirectories. Subfolders that end up empty in the archive and manual trees are
            // then removed.
            DirectoryToolsCT.DeleteToOldFiles(processedDirectory, 31, SearchOption.AllDirectories);
            DirectoryToolsCT.DeleteEmptyDirectories(processedDirectory);
            DirectoryToolsCT.DeleteEmptyDirectories(manuellToDo);
        }
        
        /// <summary>
        /// Returns files from remoteDirectory whose lowercased extension matches one of
        /// searchPattern. Every entry must start with a dot, otherwise it throws before anything is
        /// enumerated. A time or size limit of 0 or less turns that check off. A size limit of 1 is
        /// treated the same way, because only limits above 1 filter by size.
        /// </summary>
        public static List<FileInfo> GetFiles(string remoteDirectory, int lastAccessTimeInSeconds, int minFileSizeToImportInBytes, bool onlySubdir, SearchOption searchOption, params string[] searchPattern)
        {
            foreach (var s in searchPattern)
            {
                if(s.StartsWith(".") == false)
                {
                    throw new ArgumentOutOfRangeException(nameof(searchPattern), $"leading . for FileExtension is missing");
                }
            }
            //BASICS: hole alle SearchPattern *.pdf
            DirectoryInfo di = new DirectoryInfo(remoteDirectory);
            // Files are ordered by last access time, oldest first, before Take(100), so a large
            // backlog is worked off from the oldest files across passes.
            var files =
                di.EnumerateFiles("*.*", searchOption)
                    .Where(fileInfo =>
                        searchPattern.Contains(fileInfo.Extension.ToLower())
                        &&
                        (lastAccessTimeInSeconds <= 0 || fileInfo.LastAccessTime.AddSeconds(lastAccessTimeInSeconds) < DateTime.Now)
                        &&
                        (lastAccessTimeInSeconds <= 0 || fileInfo.LastWriteTime.AddSeconds(lastAccessTimeInSeconds) < DateTime.Now)
                        &&
                        (minFileSizeToImportInBytes <= 1 || fileInfo.Length > minFileSizeToImportInBytes)
                        &&
                        (!onlySubdir || string.IsNullOrWhiteSpace(fileInfo.DirectoryName) || fileInfo.DirectoryName.Equals(di.FullName) == false))
                    .OrderBy(fileInfo => fileInfo.LastAccessTime)
                    .Take(100)
                    .ToList();

            List<FileInfo> output = new List<FileInfo>(files);
            // Goes over the already filtered list once more under the same subfolder rule, logging
            // for each file whether it is accepted or ignored and why.
            if (onlySubdir)
            {
                List<FileInfo> backup = new List<FileInfo>();
                foreach (var file in output)
                {
                    if (string.IsNullOrWhiteSpace(file.DirectoryName))
                    {
                            _log.Info("Add " + file.FullName + " for Import");
                            backup.Add(file);
                    }
                    else if (file.DirectoryName.Equals(di.FullName) == false)
                    {
                        _log.Info("Add " + file.FullName + " for Import from " + file.DirectoryName + " as Subfolder from " + di.FullName);
                        backup.Add(file);
                    }
                    else
                    {
                        _log.Warn($"Ignore " + file.FullName + " for Import from " + file.DirectoryName + " vs " + di.FullName + " by '" + ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_SEARCH_SUBDIRECTORIES_ONLY + "'");
                    }
                }
                output = backup;
            }
            return output;
        }


#region Delete & Reset

        /// <param name="sourceExtension">with . </param>
        private void DeleteFiles(string sourceDirectory, string sourceExtension)
        {
            // Searches all subdirectories, not only the top folder. sourceExtension has to include
            // the dot, because it is appended directly to "*".
            LogToInfo("Delete " + sourceExtension + " in " + sourceDirectory);
            var fileToDelete = Directory.GetFiles(sourceDirectory, "*" + sourceExtension, System.IO.SearchOption.AllDirectories);
            foreach (var filename in fileToDelete)
            {
                File.Delete(filename);
            }
        }
        
        /// <summary>
        /// Renames every file ending in sourceExtension to targetExtension. Example: a.pdf-failed
        /// becomes a.pdf. If a.pdf already exists, the marker file is deleted instead, so no
        /// existing PDF is overwritten.
        /// </summary>
        private void ResetFiles(string sourceDirectory, string sourceExtension, string targetExtension)
        {
            LogToInfo("Reset " + sourceExtension + " to " + targetExtension + " in " + sourceDirectory);
            var filesToDelete = Directory.GetFiles(sourceDirectory, "*" + sourceExtension, System.IO.SearchOption.AllDirectories);
            foreach (var filename in filesToDelete)
            {
                var newFilename = Path.ChangeExtension(filename, targetExtension);
                if (File.Exists(newFilename))
                {
                    File.Delete(filename);
                }
                else
                    File.Move(filename, newFilename);
            }
        }

#endregion


#region Configuration

        /// <summary>
        /// The configuration file is expected inside the input folder itself and is re-read on
        /// every pass, so edits take effect on the next run. Its reader decides what happens if the
        /// file is missing.
        /// </summary>
        private void InitSplitConfiguration(string sourceDirectory)
        {
            LogToInfo("InitSplitConfiguration");

            var config = Path.Combine(sourceDirectory, "SplitConfig.xml");
            var configReader = new ConfigReader();
            _splitConfiguration = configReader.ReadFile(config);
        }

        /// <summary>
        /// Guards against use before SplitPdfs has loaded the configuration, by throwing
        /// OperationCanceledException.
        /// </summary>
        private SplitConfiguration GetSplitConfiguration()
        {
            if(_splitConfiguration == null)
                throw new OperationCanceledException("InitSplitConfiguration first");
            
            return _splitConfiguration;
        }

#endregion


        /// <summary>
        /// Maps a file's folder under sourceDirectory onto targetDirectoryName and creates that
        /// folder. Example: source C:\IN, file C:\IN\A\B\x.pdf, target C:\OUT gives "\A\B", trimmed
        /// to "A\B", so the result is C:\OUT\A\B. A file in the root gives an empty remainder and
        /// the plain target folder.
        /// </summary>
        private static string GetTargetDirectoryNameForFile(string sourceDirectory, string targetDirectoryName, string inputFile)
        {
            // The remainder is found by exact, case-sensitive text replacement of sourceDirectory,
            // not by a path comparison.
            var subDirectory = Path.GetDirectoryName(inputFile).Replace(sourceDirectory, "").Trim('/', '\\');

            string targetDirectoryWithSubDir;
            if (!string.IsNullOrWhiteSpace(subDirectory))
                targetDirectoryWithSubDir = Path.Combine(targetDirectoryName, subDirectory);
            else
                targetDirectoryWithSubDir = targetDirectoryName;
            
            if (!Directory.Exists(targetDirectoryWithSubDir))
                Directory.CreateDirectory(targetDirectoryWithSubDir);
            return targetDirectoryWithSubDir;
        }

#region PDF Processing
        
        /// <summary>
        /// Chooses one outcome per file. With no OCR words, the file goes to manual. With several
        /// pages, it is split by template. With one page, it is archived and passed through
        /// unchanged. With zero pages, it goes to manual. Any exception sends the file to manual
        /// with the exception's message.
        /// </summary>
        private void SplitPdf(string targetDirectoryName, IOcrRecognition ocrRecognition, string inputFile, string manuellToDo, string processedDirectory)
        {
            try
            {
                var multiPageResultReader = GetMultiPageResultReaderForPDF(ocrRecognition, inputFile);
                // The word check comes first, so a scanned image PDF without a text layer goes
                // straight to manual review, whatever its page count.
                if (!multiPageResultReader.HasAnyWords)
                {
                    var message = "Kein OCR-Text erkannt: " + inputFile;
                    MoveToManuellToDoDirectory(inputFile, manuellToDo, message);
                }
                else if (multiPageResultReader.PageCount > 1)
                {
                    //OCR-Text
                    var ocrText = OcrLinePrinter.Print(multiPageResultReader, true);
                    // The printed OCR text is written next to the input only on a developer
                    // machine, for inspection. Any existing file of that name is deleted first,
                    // and the new one is removed again after a successful split.
                    var ocrTextFilename = Path.ChangeExtension(inputFile, "OCRTXT");
                    if (File.Exists(ocrTextFilename))
                        File.Delete(ocrTextFilename);
                    
                    if (DebugTools.IsDeveloperPC())
                    {
                        File.WriteAllText(ocrTextFilename, ocrText);
                    }

                    var templateName = GetTemplate(multiPageResultReader);
                    if (string.IsNullOrWhiteSpace(templateName))
                    {
                        var text = "Portal/Template für " + inputFile + " nicht erkannt:";
                        text += Environment.NewLine + ocrText;
                        LogToInfo(text);
                        _log.Error(text);
                        MoveToManuellToDoDirectory(inputFile, manuellToDo, text);
                        return;
                    }
                        
                    
                    LogToInfo("Portal/Template erkannt: " + templateName);
                    // CheckForPages throws if a document start has no document number, and
                    // WriteOutPut throws if any part fails to write. Both cases end in the catch
                    // block and move the input to manual.
                    var pagesToMergeContainer = CheckForPages(multiPageResultReader, templateName);
                    WriteOutPut(targetDirectoryName, inputFile, processedDirectory, pagesToMergeContainer, multiPageResultReader);
                    
                    if(File.Exists(ocrTextFilename))
                        File.Delete(ocrTextFilename);
                }
                else if (multiPageResultReader.PageCount == 1)
                {
                    var message1 = "Nur eine Seite in der PDF gefunden: " + inputFile;
                    LogToInfo(message1);
                    _log.Info(message1);

                    var  fileNameWithExtension = Path.GetFileName(inputFile);

                    //Processed Eingangsdatei in gewählten Processordner 
                    if (!Directory.Exists(processedDirectory))
                        Directory.CreateDirectory(processedDirectory);

                    // A single page needs no splitting. A copy is archived in processed,
                    // overwriting any older copy, and the original is moved unchanged to the
                    // target folder.
                    File.Copy(inputFile, Path.Combine(processedDirectory, fileNameWithExtension), overwrite: true);

                    //Eingangsdatei nach Output schieben
                    var targetFilenameWithoutExtension = Path.Combine(targetDirectoryName, fileNameWithExtension);

                    // File.Move throws if a file of that name is already in the target folder. The
                    // catch block then moves the still present input to manual.
                    File.Move(inputFile, targetFilenameWithoutExtension);
                }
                else
                {
                    var message = "Keine OCR-Seiten erkannt: " + inputFile;
                    MoveToManuellToDoDirectory(inputFile, manuellToDo, message);
                }
            }
            catch (Exception e)
            {
                try
                {
                    // If even this move fails, the error is only logged and the file stays in the
                    // input folder, so a later pass picks it up again.
                    MoveToManuellToDoDirectory(inputFile, manuellToDo, e.Message);
                }
                catch (Exception moveException)
                {
                    _log.Error("Move to " + manuellToDo + " failed for " + inputFile + ": " + moveException.Message);
                }
            }
        }

        private void MoveToManuellToDoDirectory(string inputFile, string manuellToDo, string message)
        {
            LogToInfo(message);
            _log.Error(message);

            var inputFileTodo = Path.ChangeExtension(inputFile, ".pdf" );

            //Eingangsdatei nach Output schieben
            if (!string.IsNullOrWhiteSpace(manuellToDo))
            {
                if (!Directory.Exists(manuellToDo))
                    Directory.CreateDirectory(manuellToDo);
                
                inputFileTodo = Path.Combine(manuellToDo, Path.GetFileName(inputFileTodo));
            }
            
            // File.Move throws if the manual folder already holds a file of that name. The
            // caller's catch block handles that case.
            File.Move(inputFile, inputFileTodo);
                
            //Error & Meldung Schreiben
            File.WriteAllText(Path.ChangeExtension(inputFileTodo, ".todo"), message);
        }

        /// <summary>
        /// Runs OCR into x.ocr next to the input and loads it into a reader. A stale x.ocr is
        /// deleted first, so that a file left over from an earlier run is never read as the new
        /// result.
        /// </summary>
        private static MultiPageResultReader GetMultiPageResultReaderForPDF(IOcrRecognition ocrRecognition, string inputFile)
        {
            var ocrPDFFile = Path.ChangeExtension(inputFile, "ocr");

            if (File.Exists(ocrPDFFile))
            {
                File.Delete(ocrPDFFile);
            }

            ocrRecognition.Recognize(inputFile, ocrPDFFile);

            // If the engine produced no output file, FileNotFoundException is thrown, and SplitPdf
            // sends the input to manual.
            if (!File.Exists(ocrPDFFile))
            {
                throw new FileNotFoundException("OCR-File not found", ocrPDFFile);
            }

            var multiPageResultReader = new MultiPageResultReader(ocrPDFFile);

            // The OCR file is deleted once it has been read, except on a developer machine with a
            // debugger attached, where it is kept for inspection.
            if (!DebugTools.IsDeveloperPC())
            {
                File.Delete(ocrPDFFile);
            }
            else if (!Debugger.IsAttached)
            {
                File.Delete(ocrPDFFile);
            }

            return multiPageResultReader;
        }

        /// <summary>
        /// Walks the pages in order and builds one PagesToMergeEntry per detected document.
        /// lastEntry is the document still open for more pages. Example: page 1 has number A, page
        /// 2 has none and page 3 has number B, giving [1,2] and [3]. If page 2 contains a
        /// split-after keyword, page 3 opens a new document anyway.
        /// </summary>
        private PagesToMergeContainer CheckForPages(MultiPageResultReader multiPageResultReader, string templateName)
        {
            var container = new PagesToMergeContainer(multiPageResultReader.PageCount);
            PagesToMergeEntry lastEntry = null;

            var splitConfiguration = GetSplitConfiguration();
            // templateName comes from GetTemplate, which takes its names from this same template
            // list.
            var template = splitConfiguration.Templates.ListOfTemplates
                .FirstOrDefault(x => x.Name == templateName);
            
            bool hasDocumentBorders = false;
            
            foreach (var page in multiPageResultReader)
            {
                LogToInfo($"Prüfe Seite {page.Page}/{multiPageResultReader.PageCount}");
                
                GetDocumentValues(multiPageResultReader, page, template, out var fieldValues);
                // The key is present whenever the template defines a DocumentNumber field, even
                // with an empty value. A missing key leaves recognizedDocumentNumber null, and
                // null is treated like an empty number below.
                if (fieldValues.TryGetValue(nameof(PagesToMergeEntry.DocumentNumber), out var recognizedDocumentNumber))
                {
                    hasDocumentBorders = true;
                }
                
                bool isDocumentBorder = false;
                // Page text and keywords go through the same normalization, so spacing and case
                // differences in the OCR text do not hide a keyword.
                var normalisiedText = NormalzeForSplitWords(page.FullText);
                // Split-before keywords only count while a document is open. On the first page, or
                // right after a split-after page, a new document starts anyway.
                if(lastEntry != null)
                {
                    foreach (var singleSplitWord in splitConfiguration.SplitWords.SplitBeforeKeyword)
                    {
                        if (normalisiedText.Contains(NormalzeForSplitWords(singleSplitWord)))
                        {
                            isDocumentBorder = true;
                            LogToInfo(
                                $"Dokumentanfang über {singleSplitWord} auf Seite {page.Page} erkannt");
                            hasDocumentBorders = true;
                            break;
                        }
                    }
                }

                if (isDocumentBorder)
                {
                    lastEntry = null;
                }

                PagesToMergeEntry dataToUse = null;
                if (lastEntry != null)
                {
                    // A continuation page often has no number of its own, so an empty number keeps
                    // the page in the open document. Only a different, non-empty number starts a
                    // new one, because dataToUse stays null.
                    if(string.IsNullOrWhiteSpace(recognizedDocumentNumber))
                    {
                        LogToInfo($"Dokumentnummer ist leer! -> Gleiches Dokument? {page.Page}/{multiPageResultReader.PageCount}");   
                        dataToUse = lastEntry;
                    }
                    else if(!string.IsNullOrWhiteSpace(recognizedDocumentNumber) && lastEntry.DocumentNumber == recognizedDocumentNumber)
                    {
                        LogToInfo($"Gleiches Dokument erkannt {string.Join(",", lastEntry.PageNumbers)} + {page.Page}");
                        dataToUse = lastEntry;
                    }
                    else
                    {
                        LogToInfo(
                            $"Neues Dokument '{recognizedDocumentNumber}' erkannt? {lastEntry.DocumentNumber} vs {recognizedDocumentNumber} ({page.Page}/{multiPageResultReader.PageCount})");
                    }
                }
                
                bool isDocumentLastPage = false;
                // Checked for every page, including one that just started a new document, so a
                // single page can be both start and end of a document.
                foreach (var singleSplitWord in splitConfiguration.SplitWords.SplitAfterKeyword)
                {
                    if (normalisiedText.Contains(NormalzeForSplitWords(singleSplitWord)))
                    {
                        isDocumentLastPage = true;
                        hasDocumentBorders = true;
                        LogToInfo(
                            $"Dokumentende über {singleSplitWord} auf Seite {page.Page} erkannt");
                        break;
                    }
                }

                // A document that starts without a split-before keyword must carry a document
                // number. Otherwise the whole file is cancelled and ends up in manual review. A
                // start marked by a keyword is exempt.
                if (lastEntry == null && !isDocumentBorder)
                {
                    if (string.IsNullOrWhiteSpace(recognizedDocumentNumber))
                    {
                        var text =
                            $"Dokumentnummer ist nicht für {multiPageResultReader.Filename} als {templateName} auf der Seite {page.Page} erkannt worden! {page.Page}/{multiPageResultReader.PageCount}";
                        LogToInfo(text);
                        throw new OperationCanceledException(text);
                    }
                }

                if (dataToUse == null)
                {
                    LogToInfo($"Neues Dokument '{recognizedDocumentNumber}' erkannt {page.Page}/{multiPageResultReader.PageCount}");
                    dataToUse = new PagesToMergeEntry();
                    container.Data.Add(dataToUse);
                    lastEntry = dataToUse;
                }

                // Only non-empty values are copied, so a value found on an earlier page is not
                // cleared by a later page. A later non-empty value overwrites it.
                foreach (var valueSet in fieldValues)
                {
                    if (!string.IsNullOrWhiteSpace(valueSet.Value))
                    {
                        dataToUse.SetValue(valueSet.Key, valueSet.Value);
                    }
                        
                }
                
                LogToInfo($"Add Page {page.Page} to Document (Total:{dataToUse.PageNumbers.Count})");
                // Every new entry gets its page right away, so no entry in the container is
                // without pages.
                dataToUse.PageNumbers.Add(page.Page);

                if (isDocumentLastPage)
                {
                    lastEntry = null;
                }
            }

            // hasDocumentBorders only affects this log line. A file without any borders still
            // becomes one output document that holds all pages.
            if (!hasDocumentBorders)
            {
                LogToInfo("Nichts zum Trennen erkannt");
            }
            
            return container;
        }
        
        
        /// <summary>
        /// Removes only space characters and uppercases the rest. Example: "Seite 1 von" becomes
        /// "SEITE1VON". Tabs and line breaks stay as they are.
        /// </summary>
        private static string NormalzeForSplitWords(string text)
        {
            var normaliedText = text.Replace(" ", "").ToUpper();
            return normaliedText;
        }

        /// <summary>
        /// Writes one PDF per entry in container order, then moves the input to processed. Every
        /// entry is attempted even after a failure, and the exception afterwards keeps the input
        /// out of the archive.
        /// </summary>
        private void WriteOutPut(string targetDirectoryName, string inputFile, string processedDirectory, PagesToMergeContainer pagesToMergeContainer, MultiPageResultReader multiPageResultReader)
        {
            int no = 1;
            bool allWritten = true;
            foreach (var ptm in pagesToMergeContainer.Data)
            {
                var pdfTools = new PdfTools();

                var orderedPageNumbers = ptm.PageNumbers.ToArray();
                var min = orderedPageNumbers.Min();
                var max = orderedPageNumbers.Max();
                // Page numbers are in the order they were added, which is ascending page order.
                // Min and max give the range shown in the name, and a single page shows just its
                // number.
                string from_to = min == max ? min.ToString() : $"{min}-{max}";

                // Example: input scan.pdf, second entry with pages 3 and 4 of 5 gives
                // scan_2_3-4of5_2_Pages.pdf. The running number keeps names unique within one
                // input, and an existing file of the same name is replaced.
                string targetFilename = Path.GetFileNameWithoutExtension(inputFile) + "_" + no.ToString() + "_" + from_to + "of" + multiPageResultReader.PageCount.ToString() + "_" + orderedPageNumbers.Length.ToString() + "_Pages.pdf";
                string targetFilePath = Path.Combine(targetDirectoryName, targetFilename);

                if (File.Exists(targetFilePath))
                    File.Delete(targetFilePath);

                string pageInfo = string.Join(",", orderedPageNumbers);

                LogToInfo($"Write {targetFilePath} with {orderedPageNumbers.Length} Page(s) {pageInfo}");

                bool result = pdfTools.SplittFile(inputFile, targetFilePath, orderedPageNumbers);

                // A failed page export is logged; the original then goes to manual review instead of
                // being archived.
                if (!result)
                {
                    allWritten = false;
                    string text = $"Write {targetFilePath} with {orderedPageNumbers.Length} Page(s) {pageInfo} FAILED";
                    _log.Error(text);
                    LogToInfo(text);
                }

                no++;
            }

            if (!allWritten)
                throw new OperationCanceledException($"Write of split files for {inputFile} FAILED");

            //Processed Eingangsdatei nach Output schieben
            if (!Directory.Exists(processedDirectory))
                Directory.CreateDirectory(processedDirectory);
                
            // An older archived file of the same name is deleted first, so File.Move does not
            // throw on reprocessing.
            var inputProcessedFile = Path.Combine(processedDirectory, Path.GetFileName(inputFile));
            if(File.Exists(inputProcessedFile))
                File.Delete(inputProcessedFile);

            File.Move(inputFile, inputProcessedFile);
        }

        /// <summary>
        /// Fills fieldValues with one entry per configured recognition field of the template, keyed
        /// by field name. A field that is not found gets an empty string, and a repeated name keeps
        /// the last value. A template without fields throws, which ends the file in manual review.
        /// </summary>
        private void GetDocumentValues(MultiPageResultReader multiPageResultReader, SinglePageResultReader page, Template template, out Dictionary<string, string> fieldValues)
        {
            fieldValues = new Dictionary<string, string>(5);
            if (template.RecognitionFields.RecognitionField.Any())
            {
                foreach (var recognitionField in template.RecognitionFields.RecognitionField)
                {
                    string documentValue;
                    var validatator = GetFieldValidation(recognitionField);
                    GetDocumentValue(multiPageResultReader, page, out documentValue, recognitionField.Keywords, validatator, recognitionField.Name);

                    var recognizedKeyword = string.Join(",", recognitionField.Keywords);
                    if (string.IsNullOrWhiteSpace(documentValue))
                    {
                        LogToInfo($"No Value for {recognitionField.Name} found by {recognizedKeyword} on Page {page.Page}/{multiPageResultReader.PageCount}");
                    }
                    else
                    {
                        LogToInfo($"Found Value: {documentValue} for {recognitionField.Name} with {recognizedKeyword} on Page {page.Page}/{multiPageResultReader.PageCount}");
                    }

                    fieldValues[recognitionField.Name] = documentValue;
                }
            }
            else
            {
                throw new OperationCanceledException("Erkennungs Konfiguration für " + template.Name +  " fehlt");
            }
        }

        /// <summary>
        /// Picks a validator by field name. DocumentNumber and any name containing NUMBER get the
        /// invoice-number validator, checked before the others, so "DateNumber" gets it too.
        /// Example: "OrderDate" gets the date validator, "NetAmount" the amount validator, and
        /// "Customer" falls back to the invoice-number validator.
        /// </summary>
        private static FieldValidationBase GetFieldValidation(RecognitionField recognitionField)
        {
            FieldValidationBase validatator;
            switch (recognitionField.Name)
            {
                case nameof(PagesToMergeEntry.DocumentNumber):
                    validatator = new ValidationInvoiceNo();
                    break;
                default:
                {
                    if(recognitionField.Name.ToUpper().Contains("NUMBER"))
                        validatator = new ValidationInvoiceNo();
                    else if(InternalNameFieldMapper.IsDate(recognitionField.Name) || recognitionField.Name == nameof(PagesToMergeEntry.DocumentDate) || recognitionField.Name.ToUpper().Contains("DATE"))
                        validatator = new ValidationDate();
                    else if(InternalNameFieldMapper.IsAmount(recognitionField.Name) || recognitionField.Name.ToUpper().Contains("AMOUNT"))
                        validatator = new ValidationAmount();
                    else 
                        validatator = new ValidationInvoiceNo();
                }
                    break;
            }

            return validatator;
        }

        /// <summary>
        /// Searches only the given page of the shared OCR results, using that page's image size as
        /// the finder's dimension. It returns true with the found value text, or false with an
        /// empty string when no value result has text.
        /// </summary>
        private bool GetDocumentValue(MultiPageResultReader multiPageResultReader, SinglePageResultReader page, out string documentValue, IEnumerable<string> keywords, FieldValidationBase fieldValidation, string internalFieldName)
        {
            KeywordFieldFinder keywordFinder = CreateKeywordFieldFinder(multiPageResultReader, keywords, fieldValidation, internalFieldName);
            keywordFinder.Page = page.Page;

            keywordFinder.Dimension = new ImageDimension();
            keywordFinder.Dimension.ImageHeight = page.ImageHeight;
            keywordFinder.Dimension.ImageWidth = page.ImageWidth;

            var scriptTimeResult = new ScriptTimeResult();
            keywordFinder.Process(scriptTimeResult);

            var resultsFound = GetResults(keywordFinder, out var keyResult, out var freeFormValueResult);
            if (resultsFound)
            {
                documentValue = freeFormValueResult.Text;
                LogToInfo($"Found: {documentValue} for {internalFieldName} with {keyResult?.Text} on Page {page.Page}");
                return true;
            }
            else
            {
                documentValue = string.Empty;
                return false;
            }
        }
        
        private void LogToInfo(string message)
        {
            DebugCTTools.WriteLine4Debug(message, true);
            // The debug output is always written. The logger only gets the message while extended
            // logging is on.
            if (_enableExtendedLogging)
            {
                _log.Info(message);
            }
        }


        #region Template Search
        /// <summary>
        /// Scores every template against all pages by checking whether the page text contains its
        /// sender keywords, after both are uppercased and their spaces removed. Each hit per page
        /// is recorded, so one keyword found on three pages counts three times. Templates with at
        /// least one hit are candidates, and none gives null.
        /// </summary>
        private string GetTemplate(MultiPageResultReader multiPageResultReader)
        {
            var splitConfiguration = GetSplitConfiguration();
            var requestedTemplates = new Dictionary<string, List<string>>();
            
            foreach (var template in splitConfiguration.Templates.ListOfTemplates)
            {
                // The indexer replaces an earlier list, so if two templates share a name, only the
                // hits of the later one are kept.
                requestedTemplates[template.Name] = new List<string>(5);
                foreach (var page in multiPageResultReader)
                {
                    var upperPageText = page.FullText.ToUpper().Replace(" ", "");
                    foreach (var keyword in template.SenderClassification.Keyword)
                    {
                        var found = upperPageText.Contains(keyword.Name.ToUpper().Replace(" ", ""));
                        if (found)
                        {
                            _log.Info($"Keyword {keyword.Name} für {template.Name} auf Seite {page.Page} erkannt");
                            requestedTemplates[template.Name].Add(keyword.Name);
                        }
                    }
                }
            }

            var templateByKeyword = requestedTemplates.Where(x => x.Value.Count > 0).ToList();
            string templateName;
            if (templateByKeyword.Count == 1)
            {
                var firstTemplate = templateByKeyword.FirstOrDefault();
                templateName = firstTemplate.Key;
            }
            else if (templateByKeyword.Count >= 1)
            {
                _log.Info("Mehrere Absender erkannt: " + string.Join(",", templateByKeyword.Select(x => x.Key) ));
                var firstTemplate = templateByKeyword.FirstOrDefault();
                templateName = firstTemplate.Key;
            }
            else
                    templateName = null;

            return templateName;
        }
        #endregion

        /// <summary>
        /// Builds a finder that searches for the value of internalFieldName next to one of the
        /// given label keywords. The label is registered under the field name "Label_" plus that
        /// name, which GetResults uses to tell the label result from the value result.
        /// </summary>
        private KeywordFieldFinder CreateKeywordFieldFinder(MultiPageResultReader ocrResults, IEnumerable<string> keywords, FieldValidationBase fieldValidator, string internalFieldName)
        {
          var keywordFinder = new KeywordFieldFinder();
          keywordFinder.ItemName = "Search with FreeFormValueByKeywordFinder for " + internalFieldName;
          keywordFinder.FieldDefinition = new KeywordFieldDefinition();
          keywordFinder.FieldDefinition.FieldValidator = fieldValidator;
          keywordFinder.FieldDefinition.FieldName = internalFieldName;
          keywordFinder.KeywordDefinition = new KeywordFieldDefinition();
          keywordFinder.KeywordDefinition.FieldName = "Label_" + internalFieldName;
          keywordFinder.KeywordAnalyzer = new Dictionary<string, KeywordAnalyzer>();
          var keywordList = CreateKeywordList(keywords);
          var keywordContainer = new KeywordContainer(keywordList, "", null);
          var keywordAnalyzer = new KeywordAnalyzer(keywordContainer, "keywords");
          // The finder refers to its analyzer by name, so the file name set here and the
          // dictionary key both use keywordAnalyzer.Name.
          keywordFinder.KeywordDefinition.KeywordFilename = keywordAnalyzer.Name;
          keywordFinder.KeywordAnalyzer.Add(keywordAnalyzer.Name, keywordAnalyzer);

          keywordFinder.UseLike = true;
          if (keywordFinder.UseLike)
          {
            // With UseLike on, the raw keyword texts are also added to the container's
            // SafeLikeKeywords list.
            keywordAnalyzer.Container.SafeLikeKeywords.AddRange(keywords);
          }

          keywordFinder.ToLeftMultiplicator = 1;
          keywordFinder.WidthMultiplicator = 20;
          keywordFinder.HeightMultiplicator = 4;
          keywordFinder.RightWidthMultiplicator = 40;
          keywordFinder.RightHeightMultiplicator = 1;
          keywordFinder.CheckOnLine = true;
          keywordFinder.CheckBelow = true;
          keywordFinder.UseCleanOcrWhenNoResult = false;
          keywordFinder.MaxWordsBetween = 0;
          keywordFinder.OcrResults = ocrResults;

          return keywordFinder;
        }

        /// <summary>
        /// Looks only at the first result of each non-empty group in FinalResults. A result with
        /// the label field name fills keywordResult, and any other fills recognitionResult, with
        /// later groups overwriting earlier ones until both are set. Success needs only a value
        /// result with non-blank text, so keywordResult may still be null.
        /// </summary>
        private static bool GetResults(KeywordFieldFinder keywordFieldFinder, out RecognitionResult keywordResult, out RecognitionResult recognitionResult)
        {
          keywordResult = null;
          recognitionResult = null;
          foreach (RecognitionResult[] source in keywordFieldFinder.FinalResults)
          {
            if (source.Any<RecognitionResult>())
            {
              RecognitionResult recognitionResult1 = source.ElementAt<RecognitionResult>(0);
              if (recognitionResult1.FieldName == keywordFieldFinder.KeywordDefinition.FieldName)
                keywordResult = recognitionResult1;
              else
                recognitionResult = recognitionResult1;
              if (keywordResult != null && recognitionResult != null)
                break;
            }
          }
          if (recognitionResult == null || string.IsNullOrWhiteSpace(recognitionResult.Text))
            return false;
          return true;
        }

        /// <summary>
        /// Drops repeated keywords by exact, case-sensitive text, so "Nr." and "NR." both stay in
        /// the list.
        /// </summary>
        private List<Keyword> CreateKeywordList(IEnumerable<string> possibleKeywords)
        {
          List<Keyword> keywordList = new List<Keyword>();
          foreach (string possibleKeyword in possibleKeywords)
          {
            if (!keywordList.Any<Keyword>(x => x.Text == possibleKeyword))
            {
              var keyword = CreateSimpleKeyword(possibleKeyword);
              keywordList.Add(keyword);
            }
          }
          return keywordList;
        }

        /// <summary>
        /// Each keyword is a plain Simple keyword whose corrected text equals its input text,
        /// together with a Soundex code of that text computed with 0 as the second argument.
        /// </summary>
        private static Keyword CreateSimpleKeyword(string possibleKeyword)
        {
          return new Keyword()
          {
            Text = possibleKeyword,
            Keywordtype = KeywordType.Simple,
            UseLcid = false,
            UseLike = false,
            CorrectedText = possibleKeyword,
            Soundex = SoundexCreator.ToSoundex(possibleKeyword, 0)
          };
        }

#endregion
    }
}
