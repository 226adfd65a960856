using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using valreza.SplitThis.DocumentProcessing.BarcodeComponentExternal.GdPicture;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Struct;
using valreza.SplitThis.DocumentProcessing.ExportNameComposing;
using valreza.SplitThis.DocumentProcessing.FileHandling;
using valreza.SplitThis.DocumentProcessing.Profile;
using valreza.SplitThis.DocumentProcessing.Profiles;
using valreza.SplitThis.DocumentProcessing.Utilities;
using valreza.SplitThis.Imaging;
using log4net;

namespace valreza.SplitThis.DocumentProcessing
{
    public class DocumentProcessingCore
    {
        private ProfileSettings _profile;
        private InvalidFileHandler _invalidFileHandler;
        private FileDirectoryHandler _fileDirectoryHandler;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private RunType runType;

        /// <summary>The profile of the last run, null before a run.</summary>
        public ProfileSettings Profile => _profile;

        public void RunService()
        {
            runType = RunType.Service;
            _profile = new SettingsController().LoadProfile();
            // Only the service run creates the lock file. Run then checks for the separate
            // CaptureThis lock file in every run type.
            LockFileHandler.CreateLockFile(_profile.ImportPath);
            Run();
        }

        public void RunUi()
        {
            runType = RunType.Ui;
            _profile = new SettingsController().LoadProfile();
            Log.Info("Das minimale Dateialter wird ignoriert, da manuell ueber die UI getrennt wird.");
            _profile.MinimalFileAgeInSeconds = 0;
            Run();
        }

        /// <summary>
        /// Innitializes the document processing with external settings
        /// </summary>
        /// <param name="importSettings"></param>
        public void RunUnitTest(ProfileSettings importSettings)
        {
            runType = RunType.UnitTest;
            _profile = importSettings;
            Run();
        }

        private void Run()
        {
            if (_profile == null)
            {
                Log.Error("Vorgang kann nicht gestartet werden, da kein Profil vorhanden");
                throw new ArgumentNullException("splitThisProfileSettings == null");
            }

            _invalidFileHandler = new InvalidFileHandler(_profile);
            _fileDirectoryHandler = new FileDirectoryHandler(_profile);

            // Without name parts no export name can be built, so the run stops before any file is
            // touched.
            if (!IsAtLeastOneNamePartPresent())
                return;

            // On this one host, outside service mode, the minimum file age is ignored so files can
            // be processed at once.
            if (Environment.MachineName.ToLower() == "devhost.example" && runType != RunType.Service)
            {
                Log.Info("_profile.MinimalFileAgeInSeconds = 0 gesetzt");
                _profile.MinimalFileAgeInSeconds = 0;
            }

            LockFileHandler.CheckForCaptureThisLockFile(_profile.ImportPath);

            // A failed license is only logged, and processing goes on.
            if (!GdPictureLicenseHelper.InitializeGdPictureLicenseSuccess())
            {
                Log.Fatal("GdPicture kann nicht lizensiert werden");
            }

            if (_fileDirectoryHandler.WorkingDirectoriesExist(_profile))
            {
                var files = GetFiles();
                if (files != null && files.Any())
                {
                    ProcessFiles(files);
                }
            }
        }

        private bool IsAtLeastOneNamePartPresent()
        {
            if (_profile.NameConfiguration.NameParts.Any())
            {
                return true;
            }
            else
            {
                Log.Error("Keine Dateiverarbeitung möglich, da keine Elemente für die Zusammensetzung des Exportnamens vorhanden sind");
                return false;
            }
        }

        private List<string> GetFiles()
        {
            // Counters are set up once per run. ProcessFile loads and saves them again for each
            // file.
            CounterManager.Initialise();

            //Try to get all relevant file separation jobs
            var filePaths = new List<string>();
            try
            {
                filePaths = _fileDirectoryHandler.GetFilesFromPath(_profile.ImportPath).ToList();
                if (filePaths == null || filePaths.Count == 0)
                {
                    if (!_profile.HideNoFilesForImportPresentInLog)
                    {
                        Log.InfoFormat("Keine Dateien (innerhalb des Verarbeitungszeitraums) zum Einlesen gefunden");
                    }
                    return filePaths;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Probleme beim Einlesen der Dateien aus dem Pfad: {0}", _profile.ImportPath);
                Log.Error(ex);
                return filePaths;
            }

            _fileDirectoryHandler.DisplayFoundFiles(filePaths);

            return filePaths;
        }


        /// <summary>
        /// Handles the creation of export-documents for each found files with validen import-document barcodes
        /// </summary>
        /// <param name="files">List of import files pathes</param>
        private void ProcessFiles(List<string> files)
        {
            try
            {
                // An exception escaping ProcessFile ends the loop, and the remaining files wait
                // for the next run.
                for (int i = 0; i < files.Count; i++)
                {
                    var file = files[i];
                    Log.InfoFormat(string.Format("Verarbeite {0} {1}/{2}", Path.GetFileName(file), i + 1, files.Count));
                    ProcessFile(file);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }


        private void ProcessFile(string filePath)
        {
            string fileName = string.Empty;
            string importDocFilePath = string.Empty;

            try
            {
                if (_fileDirectoryHandler.IsFileReadyForAccess(filePath))
                {
                    //If illegal symbols are present in the import filename, remove them
                    importDocFilePath = _fileDirectoryHandler.RemoveIllegalCharsFromFileName(filePath);
                    // The StringBuilder round trip only copies the string and leaves its value
                    // unchanged.
                    importDocFilePath = new StringBuilder(importDocFilePath).ToString();
                    fileName = Path.GetFileName(importDocFilePath) ?? "";
                    CounterManager.LoadCounters();
                    // The original moves to backup only after a successful split. A failed file
                    // stays where it is, or the handler sets it aside.
                    if (ReadBarcodeFromFileSuccess(importDocFilePath))
                    {
                        _fileDirectoryHandler.MoveToBackup(fileName, importDocFilePath);
                    }
                }
            }
            catch (IOException e)
            {
                _invalidFileHandler.Handle(importDocFilePath, "Probleme beim Zugriff auf die Datei", e);
                Log.Error(e);
            }
            catch (Exception ex)
            {
                _invalidFileHandler.Handle(importDocFilePath, "", ex);
                Log.Error(ex);
            }
            finally
            {
                // Counters are loaded per file and saved in finally, so values used for naming are
                // stored even when processing fails.
                CounterManager.SaveCounters();
            }
        }


        /// <summary>
        /// Reads the barcode from a file and extracts files like specified in the split settings
        /// </summary>
        /// <param name="filePath">Name of the input file including path</param>
        /// <returns></returns>
        public bool ReadBarcodeFromFileSuccess(string filePath)
        {
            try
            {

                if (!File.Exists(filePath))
                {
                    Log.Error(new FileNotFoundException("Datei nicht gefunden"));
                    return false;
                }

                // Only split modes 0 to 3 exist. IsSplittingPossible checks the same set again.
                if (_profile.GetSplitMode > 3 || _profile.GetSplitMode < 0)
                {
                    Log.Error(new ArgumentException("Ungültiger Modus"));
                    return false;
                }

                if (!Directory.Exists(_profile.ExportPath))
                {
                    Directory.CreateDirectory(_profile.ExportPath);
                }

                DocumentInfoContainer documentInfoContainer = null;

                documentInfoContainer = new GdBarcodeReader().GetImportDocumentContainer(filePath);
                // Validation sets ValidState on each barcode, and every later step reads it. It
                // must run before IsSplittingPossible.
                new BarcodeValidator(_profile.ProfileBarcodesAll).ValidateList(documentInfoContainer.Barcodes);

                if (!IsSplittingPossible(documentInfoContainer))
                {
                    return false;
                }


                var splitSuccess = SplitByBarcodeSuccess(documentInfoContainer, filePath);
                if (splitSuccess)
                {
                    Log.Info("Datei-Export erfolgreich");
                }

                return splitSuccess;
            }
            catch (Exception ex)
            {
                _invalidFileHandler.Handle(filePath, "", ex);
                Log.Error(ex);
                return false;
            }
        }

        private bool IsSplittingPossible(DocumentInfoContainer documentInfoContainer)
        {
            // In separator-sheet mode any barcode state is accepted here. Splitting then relies on
            // the valid ones alone.
            if (_profile.SeparatorSheet)
            {
                return true;
            }

            List<int> supportedModes = new List<int> { 0, 1, 2, 3 };

            if (supportedModes.Any(x => x == _profile.GetSplitMode))
            {
                if (!documentInfoContainer.Barcodes.Any())
                {
                    var mgs = documentInfoContainer.FilePath + " kann nicht verarbeitet werden, da keine Barcodes gefunden worden sind.";
                    Log.Error(mgs);
                    _invalidFileHandler.Handle(documentInfoContainer.FilePath, mgs, null);
                    return false;
                }

                if (!documentInfoContainer.Barcodes.Any(x => x.ValidState == BarcodeValidState.Valid))
                {
                    List<string> mgs = new List<string>();

                    mgs.Add(documentInfoContainer.FilePath + " kann nicht verarbeitet werden, da keine VALIDEN Barcodes gefunden worden sind.");
                    mgs.Add("Folgende Barcodes wurden gefunden");
                    mgs.AddRange(
                        documentInfoContainer.Barcodes.Select(
                            valrezaBarcode =>
                                $"Seite:{valrezaBarcode.PageNumber}  Barcode Inhalt: {valrezaBarcode.Value}  Barcode Type: {valrezaBarcode.Type}"));
                    mgs.ForEach(x => Log.Error(x));
                    _invalidFileHandler.Handle(documentInfoContainer.FilePath, mgs, null);
                    return false;
                }
            }
            else
            {
                Log.Error(string.Format("Der ausgewählte SplitMods: '{0}' wird nicht unterstützt", _profile.GetSplitMode));
                return false;
            }

            return true;
        }


        /// <summary>
        /// Exprts pdfs with new generated names which will be splitted from the import documents at barcode positions
        /// </summary>
        /// <param name="filePath">The path incuding filename of the import document</param>
        private bool SplitByBarcodeSuccess(DocumentInfoContainer documentInfoContainer, string filePath)
        {
            // Each entry becomes one export document. Its position in the list matches the
            // position of its generated path, and TransformBarcodeOccurrenceToPagesSuccess relies
            // on that.
            var exportDocumentBarcodesAbsolutePageOccurrence = GetPagesToSplitFromValrezaBarcodes(documentInfoContainer);
            if (!CheckIfPagesForExportPresent(exportDocumentBarcodesAbsolutePageOccurrence, documentInfoContainer.FilePath))
                return false;

            var generatedFilePaths = new List<string>();
            var generatedFilePahsForDebug = new List<string>();
            try
            {
                foreach (var barcodeOccurrence in exportDocumentBarcodesAbsolutePageOccurrence)
                {
                    string exportFileNameWithOutExtension = "";
                    // With AppendFiles, an existing export whose name starts with the barcode
                    // value is reused, so the pages are added to that file instead of a new one.
                    // Files made earlier in this run count only when they have the import file's
                    // extension.
                    if (_profile.AppendFiles)
                    {
                        var files = Directory.GetFiles(_profile.ExportPath);
                        foreach (var file in files)
                        {
                            if (Path.GetFileNameWithoutExtension(file).StartsWith(barcodeOccurrence.Barcode))
                            {
                                exportFileNameWithOutExtension = Path.GetFileNameWithoutExtension(file);
                                break;
                            }
                        }
                        if (string.IsNullOrEmpty(exportFileNameWithOutExtension))
                        {
                            foreach (var file in generatedFilePaths)
                            {

                                if (Path.GetExtension(file).ToLower() == Path.GetExtension(filePath).ToLower())
                                {
                                    if (Path.GetFileNameWithoutExtension(file).StartsWith(barcodeOccurrence.Barcode))
                                    {
                                        exportFileNameWithOutExtension = Path.GetFileNameWithoutExtension(file);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (!ExportNameComposer.GenerateExportFilePaths(exportFileNameWithOutExtension, barcodeOccurrence, generatedFilePaths, generatedFilePahsForDebug, filePath, _profile))
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                _invalidFileHandler.Handle(documentInfoContainer.FilePath, ex.Message, ex);
                return false;
            }

            // generatedFilePahsForDebug collects names that already exist. One hit sets the whole
            // import file aside, and nothing is split.
            if (generatedFilePahsForDebug.Any())
            {
                var mgs = string.Format("Fehler beim Export: Die Datei {0} existiert bereits und wird nicht von einer neuen Datei überschrieben." +
                                        " Der Aufbau des Dateienames sollte individualisierende Elemente verwenden." +
                                        " Der Aufbau des Dateienamens muss verändert werden", generatedFilePahsForDebug.First());
                Log.Error(mgs);
                _invalidFileHandler.Handle(documentInfoContainer.FilePath, mgs, null);
                return false;
            }

            var pages = new Dictionary<string, int[]>();
            if (!TransformBarcodeOccurrenceToPagesSuccess(documentInfoContainer, exportDocumentBarcodesAbsolutePageOccurrence, pages, generatedFilePaths))
                return false;


            if (!GiveSplitComponentPagesToSplit(documentInfoContainer, pages, filePath))
                return false;

            return true;
        }


        private bool GiveSplitComponentPagesToSplit(DocumentInfoContainer documentInfoContainer,
            Dictionary<string, int[]> pages, string filePath)
        {
            // The splitter is created apart from the split so that a failure to open the file is
            // logged without a call to the invalid-file handler.
            ImageSplitter splitter = null;

            try
            {
                splitter = new ImageSplitter(filePath);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            if (splitter == null)
            {
                Log.Error("ImageSplitter konnte nicht erstellt werden");
                return false;
            }

            try
            {
                string logMsg;
                splitter.SplitFile(pages, _profile.AppendFiles, out logMsg);
                if (!string.IsNullOrWhiteSpace(logMsg))
                {
                    // A non-empty logMsg counts as a failure. It is rethrown so the catch below
                    // hands the file to the invalid-file handler.
                    throw new Exception(logMsg);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                _invalidFileHandler.Handle(documentInfoContainer.FilePath, e.Message, e);
                splitter.Dispose();
                return false;
            }

            //Handles the logmessages of the splitting process
            var logMessage = splitter.GetLogMessage();
            if (!string.IsNullOrEmpty(logMessage))
            {
                Log.Error(logMessage);
                _invalidFileHandler.Handle(documentInfoContainer.FilePath, logMessage, null);
                splitter.Dispose();
                return false;
            }
            // Every path after the splitter is created disposes it before returning.
            splitter.Dispose();
            return true;
        }

        private bool TransformBarcodeOccurrenceToPagesSuccess(DocumentInfoContainer documentInfoContainer, List<BarcodeImportDocPageOccurrence> exportDocumentBarcodesAbsolutePageOccurrence, Dictionary<string, int[]> pages, List<string> fileNames)
        {
            try
            {
                for (int i = 0; i < exportDocumentBarcodesAbsolutePageOccurrence.Count; i++)
                {
                    BarcodeImportDocPageOccurrence barcodeOccurrence = exportDocumentBarcodesAbsolutePageOccurrence[i];
                    // pages.Add throws on a duplicate path, for example two occurrences given the
                    // same name. The catch then turns the whole file invalid.
                    pages.Add(fileNames[i], barcodeOccurrence.AbsolutePageOccurrences.ToArray());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                _invalidFileHandler.Handle(documentInfoContainer.FilePath, ex.Message, ex);
                return false;
            }
            return true;
        }

        private static bool CheckIfPagesForExportPresent(List<BarcodeImportDocPageOccurrence> exportDocumentBarcodesAbsolutePageOccurrence, string filePath)
        {
            if (exportDocumentBarcodesAbsolutePageOccurrence == null)
            {
                Log.Error($"Es konnten keine Seiten auf dem Import-Dokument {Path.GetFileName(filePath)} gefunden werden die sich zum Export eignen.");
                return false;
            }
            bool hasExportPages = false;
            foreach (BarcodeImportDocPageOccurrence barcodeImportDocPageOccurrence in exportDocumentBarcodesAbsolutePageOccurrence)
            {
                if (barcodeImportDocPageOccurrence.AbsolutePageOccurrences.Any())
                {
                    hasExportPages = true;
                }
            }

            if (!hasExportPages)
            {
                Log.Error($"Es konnten keine Seitenauf dem Import-Dokument {Path.GetFileName(filePath)} gefunden werden die sich zum Export eignen.");
                return false;
            }
            return true;
        }

        private List<BarcodeImportDocPageOccurrence> GetPagesToSplitFromValrezaBarcodes(DocumentInfoContainer documentInfoContainer)
        {
            List<BarcodeImportDocPageOccurrence> barcodeOccurrence = new List<BarcodeImportDocPageOccurrence>();
            int currentStartPage = 0;
            List<int> emptyPages = new List<int>();
            // When the file has no valid barcode, everything goes into one document and the mode
            // loop below is skipped. Otherwise barcodeOccurrence stays empty and the loop fills
            // it.
            if (IsSeparatorSheetMethodSingleDocNoSheet(barcodeOccurrence, documentInfoContainer))
            {
                if (barcodeOccurrence.Any())
                {
                    return barcodeOccurrence;
                }
            }
            // Each page is checked for emptiness first, because the removal steps below only strip
            // pages already seen in emptyPages.
            for (int pageIndex = 0; pageIndex < documentInfoContainer.PageCount; pageIndex++)
            {
                if (IsEmptyPage(documentInfoContainer.FilePath, pageIndex))
                {
                    emptyPages.Add(pageIndex);
                }

                if (_profile.SeparatorSheet)
                {
                    try
                    {
                        var validBarcodesOnPage = documentInfoContainer.Barcodes.Where(x => x.PageIndex == pageIndex && x.ValidState == BarcodeValidState.Valid).ToList();
                        // The last page is handled in the branch below, so a barcode there never
                        // opens a new document.
                        if (validBarcodesOnPage.Any() && pageIndex != documentInfoContainer.PageCount - 1)
                        {
                            // A barcode on the first page closes no document, so the loop moves on
                            // and currentStartPage stays 0.
                            if (pageIndex == 0)
                            {
                                Log.Info("Als erste Seite ist kein Trennblatt notwendig");
                                continue;
                            }
                            // The range runs from currentStartPage up to but not including the
                            // barcode page, so the separator sheet itself is never exported.
                            // Example: start 0 and a barcode on page 3 give pages 0, 1, 2.
                            var pageIndexes = Enumerable.Range(currentStartPage, pageIndex - currentStartPage).ToList();

                            if (pageIndexes.Any())
                            {
                                RemoveEmptyPagesFromPageIndexes(emptyPages, pageIndexes);
                                barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, validBarcodesOnPage.First().Value));
                            }
                            // The next document begins after the separator sheet, which is why
                            // this mode adds one where mode 0 does not.
                            currentStartPage = pageIndex + 1;
                        }
                        else if (pageIndex == documentInfoContainer.PageCount - 1)
                        {
                            List<int> pageIndexes;
                            if (validBarcodesOnPage.Any())
                            {
                                // A barcode on the last page drops that page. Example: start 4 and
                                // last page 6 give pages 4 and 5.
                                pageIndexes = Enumerable.Range(currentStartPage, pageIndex - currentStartPage).ToList();
                                Log.Info("Auf der letzten Seite wird kein Trennblatt benötigt");
                            }
                            else
                            {
                                // Without a barcode the last page counts too. Example: start 4 and
                                // last page 6 give pages 4, 5 and 6.
                                pageIndexes = Enumerable.Range(currentStartPage, pageIndex - currentStartPage + 1).ToList();
                            }
                            RemoveEmptyPagesFromPageIndexes(emptyPages, pageIndexes);
                            barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, "Trennblattbarcode"));
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e);
                    }
                }
                else if (_profile.GetSplitMode == 0) //SeparatorSheetIsFirst
                {
                    try
                    {
                        // This test looks only at valid barcodes, because the name below takes a
                        // valid barcode from the start page.
                        if (!documentInfoContainer.Barcodes.Any(x => x.PageIndex == 0 && x.ValidState == BarcodeValidState.Valid))
                        {
                            var mgs = "Auf der ersten Seite des Importdokumentes wird ein Barcode erwartet.";
                            Log.Error(mgs);
                            _invalidFileHandler.Handle(documentInfoContainer.FilePath, mgs, null);
                            return null;
                        }
                        var validBarcodesOnCurrentStartPage = documentInfoContainer.Barcodes.Where(x => x.PageIndex == currentStartPage && x.ValidState == BarcodeValidState.Valid).ToList();
                        var validBarcodesOnPage = documentInfoContainer.Barcodes.Where(x => x.PageIndex == pageIndex && x.ValidState == BarcodeValidState.Valid).ToList();

                        if (validBarcodesOnPage.Any() && pageIndex != 0)
                        {
                            // In mode 0 the barcode page opens the next document and keeps it. The
                            // finished document is named after the barcode on its own start page,
                            // not the one just found.
                            var pageIndexes = Enumerable.Range(currentStartPage, pageIndex - currentStartPage).ToList();
                            currentStartPage = pageIndex;
                            RemoveEmptyPagesFromPageIndexes(emptyPages, pageIndexes);
                            barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, validBarcodesOnCurrentStartPage.First().Value));
                            // A barcode on the last page closes the previous document and also
                            // forms a one-page document of its own.
                            if (pageIndex == documentInfoContainer.PageCount - 1)
                            {
                                // This is the count from currentStartPage to the last page
                                // inclusive. Example: start 5 and last page 5 give count 1, so
                                // page 5.
                                pageIndexes = Enumerable.Range(currentStartPage, pageIndex + 1 - currentStartPage).ToList();
                                RemoveEmptyPagesFromPageIndexes(emptyPages, pageIndexes);
                                barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, validBarcodesOnPage.First().Value));
                            }
                        }
                        else if (pageIndex == documentInfoContainer.PageCount - 1)
                        {
                            var pageIndexes = Enumerable.Range(currentStartPage, pageIndex + 1 - currentStartPage).ToList();
                            RemoveEmptyPagesFromPageIndexes(emptyPages, pageIndexes);
                            barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, validBarcodesOnCurrentStartPage.First().Value));
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e);
                    }
                }
                else if (_profile.GetSplitMode == 1) //SeparatorSheetIsLast
                {
                    try
                    {
                        var validBarcodesOnPage = documentInfoContainer.Barcodes.Where(x => x.PageIndex == pageIndex && x.ValidState == BarcodeValidState.Valid).ToList();
                        // pageIndex never reaches PageCount inside the loop, so this test always
                        // holds. A valid barcode always closes the document with the barcode page
                        // included, and the branch below is entered only for a last page without
                        // a valid barcode.
                        if (validBarcodesOnPage.Any() && pageIndex != documentInfoContainer.PageCount)
                        {
                            // The +1 keeps the barcode page in the document it closes. Example:
                            // start 2 and a barcode on page 4 give pages 2, 3, 4.
                            var pageIndexes = Enumerable.Range(currentStartPage, pageIndex - currentStartPage + 1).ToList();

                            RemoveEmptyPagesFromPageIndexes(emptyPages, pageIndexes);

                            barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, validBarcodesOnPage.First().Value));
                            currentStartPage = pageIndex + 1;
                        }
                        else if (pageIndex == documentInfoContainer.PageCount - 1)
                        {
                            if (validBarcodesOnPage.Any())
                            {
                                var pageIndexes = Enumerable.Range(currentStartPage, pageIndex - currentStartPage - 1).ToList();
                                RemoveEmptyPagesFromPageIndexes(emptyPages, pageIndexes);
                                barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, "Trennblattbarcode"));
                            }
                            else
                            {
                                Log.Error("Auf der letzten Seite wird ein Barcode erwartet");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }
                else if (_profile.GetSplitMode == 2) // SeparatorSheetOnFirstAndLastPage
                {
                    try
                    {
                        if (!documentInfoContainer.Barcodes.Any(x => x.PageIndex == 0 && x.ValidState == BarcodeValidState.Valid))
                        {
                            Log.Error("Auf der ersten Seite des Importdokumentes wird ein Barcode erwartet.");
                            return null;
                        }

                        var validBarcodesOnCurrentStartPage = documentInfoContainer.Barcodes.Where(x => x.PageIndex == currentStartPage && x.ValidState == BarcodeValidState.Valid).ToList();
                        var validBarcodesOnPage = documentInfoContainer.Barcodes.Where(x => x.PageIndex == pageIndex && x.ValidState == BarcodeValidState.Valid).ToList();

                        // In mode 2 the barcode pages mark both the start and the end of a
                        // document. RemoveIndexesWithBarcode takes them out of the exported range.
                        if (validBarcodesOnPage.Any() && pageIndex != 0)
                        {
                            var pageIndexes = Enumerable.Range(currentStartPage, pageIndex - currentStartPage).ToList();
                            RemoveIndexesWithBarcode(pageIndexes, documentInfoContainer);
                            // If only barcode pages were in the range, the current page is
                            // exported alone so the entry still has pages.
                            if (!pageIndexes.Any())
                            {
                                Log.Warn("Nur eine Seite mit Barcode gefunden. Eigentlich keine Seite zum Export. Verbliebene Seite wird exportiert");
                                pageIndexes.Add(pageIndex);
                            }
                            currentStartPage = pageIndex;
                            barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, validBarcodesOnCurrentStartPage.First().Value));
                            if (pageIndex == documentInfoContainer.PageCount - 1)
                            {
                                pageIndexes = Enumerable.Range(currentStartPage, pageIndex + 1 - currentStartPage).ToList();
                                barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, validBarcodesOnPage.First().Value));
                            }
                        }
                        else if (pageIndex == documentInfoContainer.PageCount - 1)
                        {
                            var pageIndexes = Enumerable.Range(currentStartPage, pageIndex + 1 - currentStartPage).ToList();
                            RemoveIndexesWithBarcode(pageIndexes, documentInfoContainer);
                            if (!pageIndexes.Any())
                            {
                                Log.Warn("Nur eine Seite mit Barcode gefunden. Eigentlich keine Seite zum Export. Verbliebene Seite wird exportiert");
                                pageIndexes.Add(pageIndex);
                            }
                            barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, validBarcodesOnCurrentStartPage.First().Value));
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e);
                    }
                }
                else if (_profile.GetSplitMode == 3) //JobSeparator
                {
                    try
                    {
                        var validBarcodesOnPage = documentInfoContainer.Barcodes.Where(x => x.PageIndex == pageIndex && x.ValidState == BarcodeValidState.Valid).ToList();
                        // Mode 3 handles this branch the same way as separator-sheet mode. The
                        // job-separator page is dropped, and the name comes from the barcode that
                        // ends the document.
                        if (validBarcodesOnPage.Any() && pageIndex != documentInfoContainer.PageCount - 1)
                        {
                            if (pageIndex == 0)
                            {
                                Log.Info("Auf der ersten Seite wird kein Barcode erwartet");
                                continue;
                            }
                            var pageIndexes = Enumerable.Range(currentStartPage, pageIndex - currentStartPage).ToList();
                            RemoveEmptyPagesFromPageIndexes(emptyPages, pageIndexes);
                            barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, validBarcodesOnPage.First().Value));
                            currentStartPage = pageIndex + 1;
                        }
                        else if (pageIndex == documentInfoContainer.PageCount - 1)
                        {
                            // The last job needs a barcode on the last page. Without one only an
                            // error is logged, and the pages from currentStartPage on are not
                            // exported.
                            if (validBarcodesOnPage.Any())
                            {

                                var pageIndexes = Enumerable.Range(currentStartPage, pageIndex - currentStartPage).ToList();
                                RemoveEmptyPagesFromPageIndexes(emptyPages, pageIndexes);
                                barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, "Trennblattbarcode"));
                            }
                            else
                            {
                                Log.Error("Auf der letzten Seite wird ein Barcode erwartet");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e);
                    }
                }
            }

            return barcodeOccurrence;
        }

        /// <summary>
        /// Fills barcodeOccurrence and returns true only when the file has pages but no valid
        /// barcode. Returns false and leaves the list untouched in every other case.
        /// </summary>
        private bool IsSeparatorSheetMethodSingleDocNoSheet(List<BarcodeImportDocPageOccurrence> barcodeOccurrence, DocumentInfoContainer documentInfoContainer)
        {
            if (!documentInfoContainer.Barcodes.Any(x => x.ValidState == BarcodeValidState.Valid))
            {
                var pageIndexes = Enumerable.Range(0, documentInfoContainer.PageCount).ToList();
                if (!pageIndexes.Any())
                {
                    Log.Error("Keine Seiten zum hinzufügen gefunden");
                    return false;
                }
                // With no valid barcode, the fixed name value "KeineBarcode" is handed on in place
                // of a barcode value.
                barcodeOccurrence.Add(new BarcodeImportDocPageOccurrence(documentInfoContainer.FilePath, pageIndexes, "KeineBarcode"));
                return true;
            }
            return false;
        }

        private void RemoveIndexesWithBarcode(List<int> pageIndexes, DocumentInfoContainer documentInfoContainer)
        {
            for (int i = pageIndexes.Count - 1; i >= 0; i--)
            {
                // ReSharper disable once UnusedVariable
                if (documentInfoContainer.Barcodes.Any(valrezaBarcode => valrezaBarcode.PageIndex == pageIndexes[i] && valrezaBarcode.ValidState == BarcodeValidState.Valid))
                {
                    // A page is removed once, even when it carries more than one valid barcode.
                    pageIndexes.RemoveAt(i);
                }
            }
        }

        private void RemoveEmptyPagesFromPageIndexes(List<int> emptyPageIndexes, List<int> pageIndexes)
        {
            if (_profile.DeleteEmptyPages && emptyPageIndexes.Any())
            {
                // The loop runs backwards, so RemoveAt only shifts entries that were already
                // checked.
                for (int i = pageIndexes.Count - 1; i >= 0; i--)
                {
                    foreach (var emptyPageIndex in emptyPageIndexes)
                    {
                        if (emptyPageIndex == pageIndexes[i])
                        {
                            pageIndexes.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when empty-page deletion is off, or when the check throws, so such pages
        /// are always kept.
        /// </summary>
        private bool IsEmptyPage(string fileName, int pageIndex)
        {
            bool isEmptyPage = false;
            if (_profile.DeleteEmptyPages)
            {
                try
                {
                    isEmptyPage = EmptyPageChecker.IsEmptyPage(fileName, pageIndex, _profile.WhitePageTolerance);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
            return isEmptyPage;
        }
    }
}
