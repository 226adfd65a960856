/*
 * Keeps two sets of running counters in memory, one keyed by path and one keyed by barcode, and
 * stores them as binary-serialized dictionaries in the application data folder. Initialise must
 * run first to create that folder and fix both file paths. LoadCounters then reads both files and
 * falls back to a .bak copy when a file cannot be read, and SaveCounters writes them back. Each
 * increment call raises a key's count and returns the new value as text, and the reset methods
 * clear memory and delete the files with their backups. All state is static and shared by every
 * caller in the process.
 */
using log4net;
using valreza.BarcodeRecognition;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace valreza.SplitThis.DocumentProcessing
{
    /// <summary>
    /// Kapselt und verwaltet einen langlebigen serialisierbaren Zähler
    /// </summary>
    public static class CounterManager
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CounterManager));

        /// <summary>
        /// Empty until Initialise succeeds; the load, save and reset methods use these paths as
        /// they are at call time.
        /// </summary>
        private static string _documentCounterPath = "";
        private static string _barcodeCounterPath = "";

        private static bool _initialised = false;

        private static Dictionary<string, int> _counters = new Dictionary<string, int>();
        /// <summary>
        /// Stays null until LoadCounters, ResetBarcodeCounters or SaveCounters assigns it.
        /// </summary>
        private static Dictionary<string, int> _barcodeCounters;

        /// <summary>
        /// Lässt beim Laden nur die Typen eines Zähler-Dictionaries zu.
        /// </summary>
        private sealed class CounterSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves each type named in the serialized stream and throws for anything IsAllowed
            /// rejects, which makes Deserialize fail and sends the loader to its backup path.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                {
                    return type;
                }
                throw new SerializationException("Unerwarteter Typ in Zähler Datei: " + typeName);
            }

            /// <summary>
            /// Accepts string and int, arrays of accepted types, and the generic Dictionary,
            /// KeyValuePair and the two comparer definitions named below, but only when every
            /// generic argument is itself accepted, checked recursively. Example:
            /// Dictionary&lt;string,int&gt; passes because both arguments pass, while
            /// Dictionary&lt;string,long&gt; fails on long.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type == typeof(string) || type == typeof(int))
                    return true;

                if (type.IsArray)
                    return IsAllowed(type.GetElementType());

                if (!type.IsGenericType)
                    return false;

                Type definition = type.GetGenericTypeDefinition();
                bool allowedDefinition = definition == typeof(Dictionary<,>)
                    || definition == typeof(KeyValuePair<,>)
                    || definition.FullName == "System.Collections.Generic.GenericEqualityComparer`1"
                    || definition.FullName == "System.Collections.Generic.ObjectEqualityComparer`1";
                if (!allowedDefinition)
                    return false;

                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Erhöht den angegeben Zähler und liefert den neuen Wert.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetAndIncrementCounter(string path)
        {
            // Counts start at 1: the first call for a path returns "1", the second "2", and so on.
            // The new count lives only in memory until SaveCounters writes it.
            if (_counters.ContainsKey(path))
            {
                _counters[path]++;
            }
            else
            {
                _counters.Add(path, 1);
            }
            int value = _counters[path];
            return value.ToString();
        }

        public static string GetAndIncrementBarcodeCounter(string barcode)
        {
            try
            {
                // If the barcode counters were never loaded, the dictionary is null; the exception
                // is then written to the console and the method returns null instead of a number.
                if (_barcodeCounters.ContainsKey(barcode))
                {
                    _barcodeCounters[barcode]++;
                }
                else
                {
                    _barcodeCounters.Add(barcode, 1);
                }

                int value = _barcodeCounters[barcode];
                return value.ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return null;
        }

        public static bool ResetCounters()
        {
            // Memory is cleared before the files are deleted, so the counters restart at 1 even
            // when a deletion throws.
            _counters = new Dictionary<string, int>();

            if (File.Exists(_documentCounterPath))
            {
                File.Delete(_documentCounterPath);
            }

            // The backup sits beside the counter file with its extension replaced, e.g.
            // counters.dat becomes counters.bak; deleting it too means a later failed load cannot
            // fall back to the old values.
            string backup = Path.ChangeExtension(_documentCounterPath, "bak");
            if (File.Exists(backup))
            {
                File.Delete(backup);
            }

            // True only when neither the counter file nor its backup exists afterwards.
            bool deleted = !(File.Exists(_documentCounterPath) || File.Exists(backup));
            return deleted;
        }

        public static bool ResetBarcodeCounters()
        {
            _barcodeCounters = new Dictionary<string, int>();
            if (File.Exists(_barcodeCounterPath))
            {
                File.Delete(_barcodeCounterPath);
            }

            string backup = Path.ChangeExtension(_barcodeCounterPath, "bak");
            // Path.ChangeExtension returns null for a null path, hence the check before
            // File.Exists.
            if (backup != null && File.Exists(backup))
            {
                File.Delete(backup);
            }
            bool deleted = ! (File.Exists(_barcodeCounterPath) || File.Exists(Path.ChangeExtension(_barcodeCounterPath, "bak")));
            return deleted;
        }

        public static bool Initialise()
        {
            // Repeated calls return at once, so the paths are fixed by the first successful call.
            if (_initialised)
                return true;

            string appPath = SplitThisStatics.GetAppDataPath();
            if (!Directory.Exists(appPath))
            {
                Directory.CreateDirectory(appPath);
            }

            // The paths are set, and the manager is marked initialised, only when the folder
            // exists after the creation attempt.
            if (Directory.Exists(appPath))
            {
                _documentCounterPath = Path.Combine(appPath, SplitThisStatics.DocumentCounterFileName);
                _barcodeCounterPath = Path.Combine(appPath, SplitThisStatics.BarcodeCounterFileName);

                _initialised = true;
            }

            return _initialised;
        }

        public static void SaveCounters()
        {
            // Each save is skipped when its dictionary is empty, so clearing counters in memory
            // alone leaves the old file on disk; the reset methods are the ones that delete the
            // files.
            SaveDocumentCounter();
            SaveBarcodeCounter();
        }

        private static void SaveBarcodeCounter()
        {
            // Saving before any load creates an empty dictionary, and the count check below then
            // skips the write.
            if (_barcodeCounters == null)
            {
                _barcodeCounters = new Dictionary<string, int>();
            }

            if (_barcodeCounters.Count > 0)
            {
                _log.DebugFormat("Save {0}", _barcodeCounterPath);
                CheckDataDirectory();
                try
                {
                    BinaryFormatter formatter = new BinaryFormatter();

                    // StreamWriter opens the file for overwrite, and the formatter writes straight
                    // to its underlying stream, replacing the whole previous content.
                    using (StreamWriter writer = new StreamWriter(_barcodeCounterPath))
                    {
                        formatter.Serialize(writer.BaseStream, _barcodeCounters);
                    }
                }
                catch (Exception ex)
                {
                    // A failed write is only logged; the in-memory counts stay, and the next save
                    // tries again.
                    _log.Warn(ex);
                }
            }
        }

        private static void CheckDataDirectory()
        {
            string appPath = SplitThisStatics.GetAppDataPath();
            if (!Directory.Exists(appPath))
            {
                Directory.CreateDirectory(appPath);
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
                    BinaryFormatter formatter = new BinaryFormatter();

                    using (StreamWriter writer = new StreamWriter(_documentCounterPath))
                    {
                        formatter.Serialize(writer.BaseStream, _counters);
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }
            }
        }

        public static void LoadCounters()
        {
            // Document counters load before barcode counters; if the document load throws, the
            // barcode counters are not read.
            LoadDocumentCounter();
            LoadBarcodeCounter();
        }

        private static void LoadBarcodeCounter()
        {
            // A missing file starts an empty dictionary without consulting the backup.
            if (File.Exists(_barcodeCounterPath))
            {
                _log.DebugFormat("Load {0}", _barcodeCounterPath);
                try
                {
                    using (StreamReader reader = new StreamReader(_barcodeCounterPath))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new CounterSerializationBinder();

                        _barcodeCounters = (Dictionary<string, int>)formatter.Deserialize(reader.BaseStream);
                    }

                    try
                    {
                        // Each successful load refreshes the backup, so the .bak file holds the
                        // last counter file that both loaded and copied without error.
                        File.Copy(_barcodeCounterPath, Path.ChangeExtension(_barcodeCounterPath, "bak"), true);
                    }
                    catch (Exception ex)
                    {
                        _log.Warn(ex);
                    }
                }
                catch (Exception er)
                {
                    _log.Warn(er);

                    // The backup is read with the same type restrictions; when it is absent, the
                    // counters restart empty.
                    try
                    {
                        //Backuplesung
                        string backup = Path.ChangeExtension(_barcodeCounterPath, "bak");
                        if (File.Exists(backup))
                        {
                            using (StreamReader reader = new StreamReader(backup))
                            {
                                BinaryFormatter formatter = new BinaryFormatter();
                                formatter.Binder = new CounterSerializationBinder();

                                _barcodeCounters = (Dictionary<string, int>)formatter.Deserialize(reader.BaseStream);
                            }
                        }
                        else
                        {
                            _barcodeCounters = new Dictionary<string, int>();
                        }
                    }
                    catch (Exception es)
                    {
                        _log.Error(es);
                        // When the backup also cannot be read, loading stops with
                        // OperationCanceledException, which the caller must handle.
                        throw new OperationCanceledException(string.Format("Barcode Zähler Datei {0} konnte nicht geladen werden.", _barcodeCounterPath));
                    }
                }
            }
            else
            {
                _barcodeCounters = new Dictionary<string, int>();
            }
        }

        private static void LoadDocumentCounter()
        {
            if (File.Exists(_documentCounterPath))
            {
                _log.DebugFormat("Load {0}", _documentCounterPath);
                try
                {
                    using (StreamReader reader = new StreamReader(_documentCounterPath))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new CounterSerializationBinder();

                        _counters = (Dictionary<string, int>)formatter.Deserialize(reader.BaseStream);
                    }

                    try
                    {
                        File.Copy(_documentCounterPath, Path.ChangeExtension(_documentCounterPath, "bak"), true);
                    }
                    catch (Exception ex)
                    {
                        _log.Warn(ex);
                    }
                }
                catch (Exception er)
                {
                    _log.Warn(er);

                    try
                    {
                        //Backuplesung
                        string backup = Path.ChangeExtension(_documentCounterPath, "bak");
                        // There is no else branch here, unlike the barcode loader: when the main
                        // file fails and no backup exists, _counters keeps whatever it held before
                        // this call.
                        if (File.Exists(backup))
                        {
                            using (StreamReader reader = new StreamReader(backup))
                            {
                                BinaryFormatter formatter = new BinaryFormatter();
                                formatter.Binder = new CounterSerializationBinder();

                                _counters = (Dictionary<string, int>)formatter.Deserialize(reader.BaseStream);
                            }
                        }
                    }
                    catch (Exception es)
                    {
                        _log.Error(es);
                        throw new OperationCanceledException(string.Format("Zähler Datei {0} konnte nicht geladen werden.", _documentCounterPath));
                    }
                }
            }
            else
            {
                _counters = new Dictionary<string, int>();
            }
        }
    }
}
