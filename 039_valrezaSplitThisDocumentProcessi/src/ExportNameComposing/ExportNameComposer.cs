using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using valreza.SplitThis.DocumentProcessing.Profile;
using valreza.SplitThis.DocumentProcessing.Profiles;
using log4net;

namespace valreza.SplitThis.DocumentProcessing.ExportNameComposing
{

    /// <summary>
    /// class ExportNameComposer - creates a file/export name with information by the settings of ProfileSettings
    /// </summary>
    public static class ExportNameComposer
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string TifBarcodeCounterPlaceholder = "%s";

        private const string TifDateCounterPlaceholder = "%d";

        /// <summary>
        /// GenerateDocumentFileName - returns a string for an unused file-name
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static string GenerateDocumentFileName(string barcode, bool isXml, string filePath, ProfileSettings profile)
        {
            string fileName = "";

            int numberOfValidComponents = 0;

            foreach (var component in profile.NameConfiguration.NameParts)
            {
                if (component.Type == PartType.Keine)
                {
                    continue;
                }

                var builtName = GetBarcodeValueByPartType(component.Type, component.Value, !isXml, barcode, filePath, profile);

                if (builtName != null)
                {
                    if (numberOfValidComponents != 0)
                    {
                        fileName += profile.NameConfiguration.FileNameSeparator;
                    }
                    fileName += builtName;

                    numberOfValidComponents++;
                }
            }
            return fileName;
        }

        public static string GetBarcodeValueByPartType(PartType type, string partTypeValue, bool tif, string barcode,
            string filePath, ProfileSettings profile)
        {
            string value = null;
            switch (type)
            {
                case PartType.Barcode:
                    if (tif)
                    {
                        value = TifBarcodeCounterPlaceholder;
                    }
                    else
                        value = barcode;
                    break;

                case PartType.ErsteXZeichenVomBarcode:

                    var newName1 = barcode;
                    if (!string.IsNullOrWhiteSpace(partTypeValue))
                    {
                        if (int.TryParse(partTypeValue, out var maxLength))
                        {
                            if (newName1.Length > maxLength)
                            {
                                newName1 = newName1.Substring(0, maxLength);
                            }
                        }
                    }

                    value = newName1;
                    break;

                case PartType.LetzteXZeichenVomBarcode:
                    var newName2 = barcode;
                    if (!string.IsNullOrWhiteSpace(partTypeValue))
                    {
                        if (int.TryParse(partTypeValue, out var maxLength))
                        {
                            if (newName2.Length > maxLength)
                            {
                                newName2 = newName2.Substring(newName2.Length - maxLength, maxLength);
                            }
                        }
                    }

                    value = newName2;
                    break;

                case PartType.OrdnernameInput:
                    value = new DirectoryInfo(Path.GetDirectoryName(filePath)).Name;
                    break;

                case PartType.OrdnernameOutput:
                    value = new DirectoryInfo(profile.ExportPath).Name;
                    break;

                case PartType.OriginalName:
                    value = Path.GetFileNameWithoutExtension(filePath);
                    break;

                case PartType.Zähler:
                    value = CounterManager.GetAndIncrementCounter(profile.ExportPath);
                    break;

                case PartType.BarcodeZähler:
                {
                    if (!String.IsNullOrEmpty(barcode))
                        value = CounterManager.GetAndIncrementBarcodeCounter(barcode);
                    else
                    {
                            Log.Error("Keinen Barcode gefunden, bei der Zusammenstellung des Namens");
                        }
                    }
                    break;

                    case PartType.Datum:
                    value = TifDateCounterPlaceholder;
                    break;

                    case PartType.Freitext:
                        value =  partTypeValue;
                        break;
                        
                default:
                    value = string.Empty;
                    break;
            }
        return value;
        }

        public static bool GenerateExportFilePaths(string fileName, BarcodeImportDocPageOccurrence barcodeDocument, List<string> fileNames, List<string> redundantFileNames, string filePath, ProfileSettings profileSettings)
        {
            try
            {
                string fileNameGeneratedString = "Dateiname: {0} wurde generiert";

                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = GenerateDocumentFileName(barcodeDocument.Barcode, false, filePath, profileSettings);
                }
                else
                { fileNameGeneratedString = "FileName: {0} set"; }

                if (fileName.Contains("%c")) //Counter statt barcode
                {
                    barcodeDocument.FileName = profileSettings.ExportPath + @"\" + fileName.Replace("%c", CounterManager.GetAndIncrementCounter(barcodeDocument.Barcode)) + ".pdf";
                }
                else
                {
                    barcodeDocument.FileName = profileSettings.ExportPath + @"\" + fileName + ".pdf";
                }

                if (!IsInsideExportPath(barcodeDocument.FileName, profileSettings.ExportPath))
                {
                    Log.ErrorFormat("Dateiname {0} liegt außerhalb des Exportverzeichnisses {1}", barcodeDocument.FileName, profileSettings.ExportPath);
                    return false;
                }

                CreateSubDirectories(barcodeDocument.FileName, profileSettings.ExportPath);

                string fileNameGenerated = String.Format(fileNameGeneratedString, Path.GetFileName(barcodeDocument.FileName));

                if (filePath.ToLower().Contains(".pdf") && fileNameGenerated.ToLower().Contains(".tif"))
                {
                    fileNameGenerated = fileNameGenerated.Replace(".tif", ".pdf");
                }

                Log.Debug(fileNameGenerated);

                if (!fileNames.Contains(barcodeDocument.FileName))
                {
                    fileNames.Add(barcodeDocument.FileName);
                }
                else
                {
                    redundantFileNames.Add(barcodeDocument.FileName);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
            }
            return true;
        }

        private static bool IsInsideExportPath(string filePath, string exportPath)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(exportPath) ? @"\" : exportPath)
                               .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// erzeugt die gewünschte Unterordner-Struktur, speziell für das Scanergebnis
        /// </summary>
        /// <param name="filePath">der Pfad der Exportdatei, deren Unterordner angelegt werden</param>
        /// <param name="profilePath">das Ausgangsverzeichnis des Profils</param>
        private static void CreateSubDirectories(string filePath, string profilePath)
        {
            try
            {
                string fileDirectoy = Path.GetDirectoryName(filePath);
                //nur das was im Ausgangsverzeichnis dahinter folgt relavant

                fileDirectoy = fileDirectoy.Replace(profilePath, "");

                string[] directoryArray = fileDirectoy.Split('\\');

                var parentPath = profilePath;

                foreach (var directory in directoryArray)
                {
                    if (string.IsNullOrWhiteSpace(directory))
                    {
                        continue;
                    }

                    var path = Path.Combine(parentPath, directory);
                    parentPath = path;

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);

                        Log.Debug("Unterordner " + path + " wurde erzeugt");
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error("Problem beim erzeugen der Unterordner");
                Log.Error(ex);
            }
        }
    }
}
