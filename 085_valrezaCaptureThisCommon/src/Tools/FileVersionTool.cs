using System;
using System.Linq;
using valreza.CaptureThis.Common;

using System.IO;

namespace valreza.CaptureThis.Common.Tools
{
    public class FileVersionTool
    {
        /// <summary>
        /// Verschiebt eine Datei und gibt dieser wenn nötig eine 
        /// eindeutige Versionsnummer
        /// </summary>
        /// <param name="sourceFilename">zu verschiebende Datei</param>
        /// <param name="targetFilename">Vollqualifiziierte Zieldatei</param>
        public void MoveFileWithVersionCheck(string sourceFilename, string targetFilename)
        {
            // The existing target is renamed to a free _Vn name before the move, so the move below
            // finds the target name unused.
            VersionCheck(targetFilename);
            // Version OK wird nun die Datei verschoben            
            File.Move(sourceFilename, targetFilename);

        }

        /// <summary>
        /// Same version rule as the move: an existing file at the target is kept as the next free
        /// _Vn version, then the bytes are written.
        /// </summary>
        public void WriteFileWithVersionCheck(byte[] data, string fullTargetFilename)
        {
            VersionCheck(fullTargetFilename);

            createFileFormByteArray(data, fullTargetFilename);
        }

        public void WriteFileWithVersionCheck(string data, string fullTargetFilename)
        {
            VersionCheck(fullTargetFilename);

            createFileFormString(data, fullTargetFilename);
        }

        #region private Methods
        /// <summary>
        /// Takes the text after the last separator; a path ending in a separator yields an empty
        /// name, which VersionCheck rejects.
        /// </summary>
        private string GetFileName(string fullTargetFilename)
        {
            string[] filepath = fullTargetFilename.Split(Path.DirectorySeparatorChar);
            return filepath.Last();
        }

        private string GetDirectory(string fullTargetFilename, string filename)
        {
            // Only the trailing file name is cut off; the directory part stays as it is.
            string currentDirectory = fullTargetFilename.Substring(0, fullTargetFilename.Length - filename.Length);
            return (currentDirectory.TrimEnd(Path.DirectorySeparatorChar));
        }

        private void VersionCheck(string fullTargetFilename)
        {
            // Extrahiere Dateiname von vollqualifiziertem Dateinamen
            string filename = GetFileName(fullTargetFilename);

            if (string.IsNullOrEmpty(filename))
            {
                throw new Exception("Der Dateiname wurde nicht gefunden!");
            }

            // Gestztes Arbeitsverzeichnis übernehmen
            string currentDirectory = GetDirectory(fullTargetFilename, filename);

            UpdateFileVersionWhenNeeded(currentDirectory, filename);

        }

        private void UpdateFileVersionWhenNeeded(string currentDirectory, string currentFile)
        {
            // wenn die angeforderte Datei bereits im Arbeitsverzeichnis existiert, muss die schon vorhandene Datei umbenannt werden
            if (File.Exists(Path.Combine(currentDirectory, currentFile)))
            {
                // Dateinamen und Extention von der bestehenden Datei extrahieren
                string[] name = currentFile.Split('.');
                // Exactly one dot is required only when the target already exists, e.g. "scan.tif"
                // passes, "scan.v2.tif" and "scan" throw.
                if (name.Count() != 2)
                {
                    throw new Exception("Der Dateiname muss eine Endung enthalten");

                }
                // bestehende Datei recursiv umbennnen. Am Schluss muss der angeforderten Datei
                // wieder Dateiname.Extention verwendet werden können.
                AddVersion(currentDirectory, name[0], name[1], 0);
            }
        }

        /// <summary>
        /// Counts up from 1 until a free name is found, e.g. with scan_V1.tif and scan_V2.tif
        /// present, scan.tif becomes scan_V3.tif. One recursion level per existing version.
        /// </summary>
        private void AddVersion(string currentDirectory, string filename, string extention, int versionCounter)
        {
            versionCounter++;
            // die bestehende Datei wird unter der ersten freien Version _V1, _V2, _V3 ... abgelegt.
            string newVersionFile = string.Format("{0}_V{1}.{2}", filename, versionCounter, extention);
            // Datei mit der neuen Version existiert schon?
            if (File.Exists(Path.Combine(currentDirectory, newVersionFile)))
            {
                // rekursion
                AddVersion(currentDirectory, filename, extention, versionCounter);
            }
            else
            {
                string currentFile = string.Format("{0}.{1}", filename, extention);
                File.Move(Path.Combine(currentDirectory, currentFile), Path.Combine(currentDirectory, newVersionFile));
            }
        }

        private void createFileFormString(string inputData, string fileName)
        {
            // StreamWriter overwrites any file left at this name; WriteLine appends a line break
            // after the data.
            System.IO.StreamWriter file = new System.IO.StreamWriter(fileName);
            file.WriteLine(inputData);
            file.Close();
        }

        private void createFileFormByteArray(byte[] arrBytes, string fileName) 
        {
            File.WriteAllBytes(fileName, arrBytes);
        }

      

        #endregion
    }
}
