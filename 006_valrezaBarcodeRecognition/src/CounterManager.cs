/*
 * Counts occurrences per path and per barcode in two in-memory tables shared process-wide, and
 * persists each table to its own binary file in the application data folder. Calls have to follow
 * an order: Initialise fixes the two file paths, LoadCounters fills the tables, the increment
 * methods then work on them, and SaveCounters writes them back. Until LoadCounters or a reset has
 * run, both tables are null and the increment methods throw NullReferenceException. Each
 * successful load copies the file to a sibling with the extension .bak, which is read instead when
 * the main file cannot be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using log4net;

namespace valreza.BarcodeRecognition
{
    public static class CounterManager
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CounterManager));

        /// <summary>
        /// Per-path counters; null until LoadCounters or ResetCounters assigns a dictionary.
        /// </summary>
        private static Dictionary<string, int> _counters;
        private static Dictionary<string, int> _barcodeCounters;

        /// <summary>
        /// Both paths stay empty until Initialise succeeds, so save, load and reset calls made
        /// earlier do not touch the real counter files.
        /// </summary>
        private static string _documentCounterPath = "";
        private static string _barcodeCounterPath = "";

        /// <summary>
        /// Once true, Initialise returns early, so the file paths are fixed for the rest of the
        /// process.
        /// </summary>
        private static bool _initialised = false;

        /// <summary>
        /// The first call for a key returns "1", the next "2", and so on. Keys use the default
        /// case-sensitive string comparison, so paths differing only in letter case get separate
        /// counters.
        /// </summary>
        public static string GetAndIncrementCounter(string path)
        {
            if (_counters.ContainsKey(path))
            {
                _counters[path]++;
            }
            else
            {
                _counters.Add(path, 1);
            }

            var tempCounter = _counters[path];
            return tempCounter.ToString();
        }

        /// <summary>
        /// Works like GetAndIncrementCounter, but on the per-barcode table.
        /// </summary>
        public static string GetAndIncrementBarcodeCounter(string barcode)
        {
            if (_barcodeCounters.ContainsKey(barcode))
            {
                _barcodeCounters[barcode]++;
            }
            else
            {
                _barcodeCounters.Add(barcode, 1);
            }

            var tempCounter = _barcodeCounters[barcode];
            return tempCounter.ToString();
        }

        /// <summary>
        /// Clears the path counters in memory and deletes their file and its backup; the barcode
        /// counters are untouched. Returns true only when neither file exists afterwards.
        /// </summary>
        public static bool ResetCounters()
        {
            _counters = new Dictionary<string, int>();
            if (File.Exists(_documentCounterPath))
            {
                File.Delete(_documentCounterPath);
            }

            // The backup sits beside the counter file with its extension replaced by .bak,
            // matching the name used by the load methods.
            var _backupPath = Path.ChangeExtension(_documentCounterPath, "bak");
            if (File.Exists(_backupPath))
            {   
                File.Delete(_backupPath);
            }

            var ret = !File.Exists(_documentCounterPath) && !File.Exists(_backupPath);
            return ret;
        }

        /// <summary>
        /// Same as ResetCounters, but for the barcode counters and their files.
        /// </summary>
        public static bool ResetBarcodeCounters()
        {
            _barcodeCounters = new Dictionary<string, int>();

            if (File.Exists(_barcodeCounterPath))
            {
                File.Delete(_barcodeCounterPath);
            }

            var backupPath = Path.ChangeExtension(_barcodeCounterPath, "bak");
            if (backupPath != null && File.Exists(backupPath))
            {
                File.Delete(backupPath);
            }

            var ret = !File.Exists(_barcodeCounterPath) && !File.Exists(Path.ChangeExtension(_barcodeCounterPath, "bak"));
            return ret;
        }

        /// <summary>
        /// Creates the data folder if needed and derives both counter file paths from it. Returns
        /// false, leaving the paths empty, if the folder still does not exist afterwards.
        /// </summary>
        public static bool Initialise()
        {
            if (_initialised)
                return true;

            var dataPath = SplitThisStatics.GetAppDataPath();

            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }

            if (Directory.Exists(dataPath))
            {
                _documentCounterPath = Path.Combine(dataPath, SplitThisStatics.DocumentCounterFileName);
                _barcodeCounterPath = Path.Combine(dataPath, SplitThisStatics.BarcodeCounterFileName);

                _initialised = true;
            }

            return _initialised;
        }

        /// <summary>
        /// File layout: an Int32 entry count, then for each entry a length-prefixed UTF-8 key
        /// string followed by an Int32 value. ReadCounters must read the fields in the same order.
        /// </summary>
        private static void WriteCounters(Stream stream, Dictionary<string, int> counters)
        {
            var writer = new BinaryWriter(stream, Encoding.UTF8);
            writer.Write(counters.Count);
            foreach (var entry in counters)
            {
                writer.Write(entry.Key);
                writer.Write(entry.Value);
            }
            // The BinaryWriter is flushed but not disposed; the caller's StreamWriter owns and
            // closes the underlying stream.
            writer.Flush();
        }

        /// <summary>
        /// A file that ends early makes the reader throw EndOfStreamException, which the load
        /// methods catch. If a key appears twice, its later value wins.
        /// </summary>
        private static Dictionary<string, int> ReadCounters(Stream stream)
        {
            var reader = new BinaryReader(stream, Encoding.UTF8);
            var count = reader.ReadInt32();
            var counters = new Dictionary<string, int>();
            for (var i = 0; i < count; i++)
            {
                var key = reader.ReadString();
                counters[key] = reader.ReadInt32();
            }
            return counters;
        }

        #region Save Counters

        /// <summary>
        /// Needs LoadCounters to have run, because each save reads the Count of its table.
        /// </summary>
        public static void SaveCounters()
        {
            SaveDocumentCounter();
            SaveBarcodeCounter();
        }

        private static void SaveBarcodeCounter()
        {
            // An empty table writes nothing, so a counter file left from an earlier run stays on
            // disk unchanged.
            if (_barcodeCounters.Count > 0)
            {
                _log.DebugFormat("Save {0}", _barcodeCounterPath);
                CheckDataDirectory();
                try
                {
                    // Opening the path with StreamWriter replaces the file's contents; only its
                    // underlying stream is used for the binary data.
                    using (var tempWriter = new StreamWriter(_barcodeCounterPath))
                    {
                        WriteCounters(tempWriter.BaseStream, _barcodeCounters);
                    }
                }
                catch (Exception ex)
                {
                    // A failed write is only logged; the counters remain in memory and the
                    // previous file contents may be lost.
                    _log.Warn(ex);
                }
            }
        }

        /// <summary>
        /// The data folder is created again here in case it was removed after Initialise.
        /// </summary>
        private static void CheckDataDirectory()
        {
            var dataPath = SplitThisStatics.GetAppDataPath();
            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }
        }

        private static void SaveDocumentCounter()
        {
            if (_counters.Count > 0)
            {
                _log.DebugFormat("Save {0}", _documentCounterPath);
                CheckDataDirectory();
                try
                {
                    using (var tempWriter = new StreamWriter(_documentCounterPath))
                    {
                        WriteCounters(tempWriter.BaseStream, _counters);
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }
            }
        }

        #endregion

        #region Load Counters

        public static void LoadCounters()
        {
            LoadDocumentCounter();
            LoadBarcodeCounter();
        }

        /// <summary>
        /// When the main file reads cleanly, it is copied over the backup. When reading fails, the
        /// backup is read instead, or an empty table is used if there is no backup, and a failure
        /// on the backup throws OperationCanceledException. With no main file at all, the table
        /// starts empty even if a backup exists.
        /// </summary>
        private static void LoadBarcodeCounter()
        {
            if (File.Exists(_barcodeCounterPath))
            {
                _log.DebugFormat("Load {0}", _barcodeCounterPath);
                try
                {
                    using (var tempReader = new StreamReader(_barcodeCounterPath))
                    {
                        _barcodeCounters = ReadCounters(tempReader.BaseStream);
                    }

                    try
                    {
                        // The backup is overwritten only after a successful read, so it always
                        // holds data that was readable; a failed copy is only logged.
                        File.Copy(_barcodeCounterPath, Path.ChangeExtension(_barcodeCounterPath, "bak"), true);
                    }
                    catch (Exception ex)
                    {
                        _log.Warn(ex);
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                    try
                    {
                        var backupPath = Path.ChangeExtension(_barcodeCounterPath, "bak");
                        if (File.Exists(backupPath))
                        {
                            using (var tempReader = new StreamReader(backupPath))
                            {
                                _barcodeCounters = ReadCounters(tempReader.BaseStream);
                            }
                        }
                        else
                        {
                            _barcodeCounters = new Dictionary<string, int>();
                        }
                    }
                    catch (Exception ex1)
                    {
                        _log.Error(ex1);
                        throw new OperationCanceledException(string.Format("Barcode Zähler Datei {0} konnte nicht geladen werden.", _barcodeCounterPath));
                    }
                }
            }
            else
            {
                _barcodeCounters = new Dictionary<string, int>();
            }
        }

        /// <summary>
        /// Follows the same load, backup and fallback steps as LoadBarcodeCounter, for the per-path
        /// table.
        /// </summary>
        private static void LoadDocumentCounter()
        {
            if (File.Exists(_documentCounterPath))
            {
                _log.DebugFormat("Load {0}", _documentCounterPath);
                
                try
                {
                    using (var tempReader = new StreamReader(_documentCounterPath))
                    {
                        _counters = ReadCounters(tempReader.BaseStream);
                    }

                    try 
                    {
                        File.Copy(_documentCounterPath,Path.ChangeExtension(_documentCounterPath, "bak"),true);
                    }
                    catch (Exception ex)
                    {
                        _log.Warn(ex);
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                    try
                    {
                        var backuppath = Path.ChangeExtension(_documentCounterPath, "bak");
                        if (File.Exists(backuppath))
                        {
                            using (var tempReader = new StreamReader(backuppath))
                            {
                                _counters = ReadCounters(tempReader.BaseStream);
                            }
                        }
                        else
                        {
                            _counters = new Dictionary<string, int>();
                        }
                    }
                    catch (Exception ex1)
                    {
                        _log.Error(ex1);
                        throw new OperationCanceledException(string.Format("Zähler Datei {0} konnte nicht geladen werden.", _documentCounterPath));
                    }
                }
            } 
            else
            {
                _counters = new Dictionary<string, int>();
            }
        }
        #endregion
    }
}
