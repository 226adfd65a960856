using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using valreza.SplitThis.DocumentProcessing.Profile;
using log4net;

namespace valreza.SplitThis.DocumentProcessing.FileHandling
{

    /// <summary>
    /// Diese Klasse enthält alle Werkzeuge, um mit Verzeichnissen und Dateien umzugehen.
    /// Dazu gehört die Ermittlung der abzuarbeitenden Dateien, das Verschieben von Dateien ins Backup und das Bereinigen von Dateinamen.
    /// </summary>
    public class FileDirectoryHandler
    {
        private readonly ProfileSettings _profile;

        private static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public FileDirectoryHandler(ProfileSettings profile)
        {
            _profile = profile;
        }

        /// <summary>
        /// Überprüft auf Dateien im angegebenen Verzeichnis
        /// </summary>
        /// <returns>Pfade der gefundenen, verarbeitbaren Dateien</returns>
        public string[] GetFilesFromPath(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    throw new ArgumentNullException(@"Sie dürfen keinen leeren Pfad im Profil angeben.");
                }

                if (!Directory.Exists(path))
                {
                    throw new DirectoryNotFoundException("Sie haben einen ungültigen Pfad angegeben! " + path);
                }

                List<string> filesFound = new List<string>();

                var searchoption = SearchOption.TopDirectoryOnly;

                var tifFiles = Directory.GetFiles(path, "*.tif", searchoption);

                foreach (var tifFile in tifFiles)
                {
                    if (IsFileReadyForAccess(tifFile))
                    {
                        filesFound.Add(tifFile);
                    }
                }

                var pdfFiles = Directory.GetFiles(path, "*.pdf", searchoption);

                foreach (var pdfFile in pdfFiles)
                {
                    if (IsFileReadyForAccess(pdfFile))
                    {
                        filesFound.Add(pdfFile);
                    }
                }

                var jpgFiles = Directory.GetFiles(path, "*.jpg", searchoption);

                foreach (var jpgFile in jpgFiles)
                {
                    if (IsFileReadyForAccess(jpgFile))
                    {
                        filesFound.Add(jpgFile);
                    }
                }

                return filesFound.ToArray();
            }
            catch (Exception ex)
            {
                Log.Error(new Exception("Sie haben einen ungültigen Pfad angegeben! " + path + Environment.NewLine + "Fehlermeldung: " + ex.Message));
            }

            return null;
        }

        public bool IsFileReadyForAccess(string filePath)
        {
            bool filesReady = false;

            // If the file can be opened for exclusive access it means that the file
            // is no longer locked by another process.
            FileInfo assertFile = new FileInfo(filePath);
            var dateTimeNow = DateTime.Now;

            var creationTimeInSeconds = dateTimeNow.Subtract(assertFile.CreationTime).TotalSeconds;
            var lastAccessTimeInSeconds = dateTimeNow.Subtract(assertFile.LastAccessTime).TotalSeconds;
            var lastWriteTimeInSeconds = dateTimeNow.Subtract(assertFile.LastWriteTime).TotalSeconds;

            if ((creationTimeInSeconds >= _profile.MinimalFileAgeInSeconds) &&
                    (lastAccessTimeInSeconds >= _profile.MinimalFileAgeInSeconds) &&
                    (lastWriteTimeInSeconds >= _profile.MinimalFileAgeInSeconds))
            {
                filesReady = true;

                if (IsFileLocked(assertFile))
                {
                    filesReady = false;
                }

                if (_profile.MinFileSizeInBytes > 0)
                {
                    var minSizeValue = _profile.MinFileSizeInBytes;
                    if (assertFile.Length < minSizeValue)
                    {
                        Log.WarnFormat(
                            $"{Path.GetFileName(filePath)} ist {assertFile.Length} Byte gross und wird darum (noch) nicht verarbeitet. Es wird eine Datei mit mindestens {minSizeValue} Byte Groesse erwartet. Befindet sich die Datei nicht im Scanvorgang, so deutet dies auf eine korrupte Datei hin.");
                        filesReady = false;
                    }
                }
                else if (assertFile.Length == 0)
                {
                    Log.WarnFormat(
                        Path.GetFileName(filePath) +
                        " ist 0 Byte gross und wird darum (noch) nicht verarbeitet. Befindet sich die Datei nicht im Scanvorgang, so deutet dies auf eine korrupte Datei hin.");
                    filesReady = false;
                }
            }
            else
            {
                Log.InfoFormat($"{filePath} wird noch nicht verarbeitet, da das minimale Alter {_profile.MinimalFileAgeInSeconds} Sekunden der Datei nicht erreicht ist.");
                Log.InfoFormat($"Datei Erstellt vor {creationTimeInSeconds} Sekunden || Letzter Zugriff vor {lastAccessTimeInSeconds} Sekunden || Letzte Bearbeitung vor {lastWriteTimeInSeconds} Sekunden");
            }

            return filesReady;
        }

        /// <summary>
        /// DisplayFoundFiles - displays file-count and their names
        /// </summary>
        /// <param name="files"></param>
        public void DisplayFoundFiles(List<string> files)
        {
            try
            {
                var names = files.Select(Path.GetFileName);
                var fileOrFiles = @"Datei";
                if (names.Count() > 1)
                {
                    fileOrFiles += "n";
                }

                Log.InfoFormat($"{names.Count()} {fileOrFiles} wurden gefunden: {string.Join(",", names)}");
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    
        /// <summary>
        /// validate if all working directories exist
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public bool WorkingDirectoriesExist(ProfileSettings profile)
        {
            if (!string.IsNullOrEmpty(profile.ImportPath) && Directory.Exists(profile.ImportPath) &&
                    !string.IsNullOrEmpty(profile.ExportPath) && Directory.Exists(profile.ExportPath) &&
                    !string.IsNullOrEmpty(profile.BackupPath) && Directory.Exists(profile.BackupPath))
            {
                return true;
            }
            else
            {
                Log.WarnFormat(
                    "Die Verzeichnisse import {0} , export {1} und backup {2} sind nicht eingestellt oder nicht angelegt",
                    _profile.ImportPath, _profile.ExportPath, _profile.BackupPath);
                return false;
            }
        }

        public void MoveToBackup(string fileName, string cleanedFilePath)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_profile.BackupPath))
                {
                    string backupFile = Path.Combine(_profile.BackupPath, fileName);

                    if (!string.IsNullOrEmpty(backupFile))
                    {
                        if (File.Exists(backupFile)) 
                        {
                            if (!_profile.ReplaceDuplicateFiles)
                            {
                                string path = Path.Combine(_profile.BackupPath, Path.GetFileNameWithoutExtension(backupFile));

                                string ext = Path.GetExtension(backupFile);

                                for (int i = 2; i < 9999; i++)
                                {
                                    string backupFileTest = $"{path} ({i}){ext}";

                                    //fand kein bereits existierenden Namen!?
                                    if (!File.Exists(backupFileTest))
                                    {
                                        Log.DebugFormat("Backup-Datei wird verschoben: {0} for {1}", backupFile, cleanedFilePath);
                                        File.Move(cleanedFilePath, backupFileTest);
                                        break;
                                    }

                                }
                            }
                            else
                            {
                                Log.WarnFormat("Datei im BackupOrdner wird überschrieben", backupFile, cleanedFilePath);
                                File.Delete(backupFile);
                                File.Move(cleanedFilePath, backupFile);
                            }
                        }
                        else
                        {
                            Log.DebugFormat("Backup-Datei wird verschoben: {0} for {1}", backupFile, cleanedFilePath);
                            File.Move(cleanedFilePath, backupFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }




        /// <summary>
        ///     Method to check file write access
        /// </summary>
        /// <param name="selectedFileToImport"></param>
        /// <returns>bool </returns>
        public static bool IsFileLocked(FileInfo selectedFileToImport)
        {
            bool result = false;

            try
            {
                var filePath = selectedFileToImport.FullName;

                try
                {
                    using (File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        return false;
                    }
                }
                catch (IOException eIO)
                {
                    try
                    {
                        int errorCode = Marshal.GetHRForException(eIO) & ((1 << 16) - 1);
                        result = (errorCode == 32 || errorCode == 33);
                        if (result)
                        {
                            Log.WarnFormat($"Die Datei {filePath} wird von einem anderen Prozess verwendet und kann darum nicht verarbeitet werden. Error-Code: {errorCode}");
                        }
                    }
                    catch (IOException)
                    {
                        if (!result)
                        {
                            Log.Warn(eIO);
                            result = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Biestiger Fehler! Klassen-LibTiff wirft FindResourceEx-Exceptions wenn im Dateiname Zeichen enthalten sind die der verwendete System.Text.Encoding 
        /// nicht darstellen kann. Um dieses zu umgehen werden hier alle Nicht-ASCII-Zeichen aus dem Dateinamen entfernt und die Datei umbenannt.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string RemoveIllegalCharsFromFileName(string filePath)
        {
            var cleanedFilePath = string.Empty;

            try
            {
                string fileName = Path.GetFileName(filePath);
                string directory = Path.GetDirectoryName(filePath);

                string cleanedFileName =  Encoding.ASCII.GetString(Encoding.Convert(
                    Encoding.UTF8,
                    Encoding.GetEncoding(
                        Encoding.ASCII.EncodingName,
                        new EncoderReplacementFallback(string.Empty),
                        new DecoderExceptionFallback()
                        ),
                    Encoding.UTF8.GetBytes(fileName))
                );

                cleanedFilePath = Path.Combine(directory, cleanedFileName);
                
                if (filePath != cleanedFilePath)
                {
                    File.Move(filePath, cleanedFilePath); //Rename im gleichen Verzeichnis!

                    Log.InfoFormat("Dateiename bereinigt: Von " + filePath + " in " + cleanedFilePath);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return cleanedFilePath;
        }
    }
}
