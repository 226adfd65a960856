/*
 * Loads a recognition script file and runs configured post validators over existing recognition
 * results. The constructor reads the script XML and works through a fixed sequence: it loads the
 * script configuration, copies and loads extra assemblies, sets up data providers and data
 * connections, merges field configuration files and builds the post validators. Any failure in
 * that sequence is passed to the exception handling and leaves Initialized false.
 * RunPostValidations then gives this runner's result set and OCR reader to each validator in turn.
 * Setting TraceFile sends trace output to a file while tracing is on.
 */
namespace valreza.Recognition
{
    using valreza.AF.Common.Attributes;
    using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.PageOcr;
    using valreza.AF.Common.Serialization;
    using valreza.CaptureThis.Common.Addresses;
    using valreza.CaptureThis.Common.ObjectBuilder;
    using valreza.Core.DataConnection;
    using valreza.Data.MasterData;
    using valreza.Data.ScriptDB;
    using valreza.Recognition.Configuration;
    using valreza.Recognition.Conditions;
    using valreza.Recognition.Exceptions;
    using valreza.Recognition.Logging;
    using valreza.Recognition.PostValidation;
    using valreza.Recognition.ScriptDataConnection;
    using valreza.Recognition.Static;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Xml;

    using TraceOptions = valreza.Recognition.Logging.TraceOptions;

    public class PostValidationRunner : RecognitionBase
    {
        /// <summary>
        /// Bare field file names read from the script, resolved later as
        /// "&lt;Scriptpath&gt;\&lt;name&gt;.fields".
        /// </summary>
        private string[] fieldFiles;
        private string configurationFile;
        private string databaseConfigurationFile;
        private string traceFile;
        private string[] keywordFiles;
        /// <summary>
        /// Each entry is either the full path of an existing file or a name resolved as
        /// "&lt;Scriptpath&gt;\&lt;name&gt;.validation".
        /// </summary>
        private string[] postValidationFiles;
        /// <summary>
        /// Stays null when no post validation files are given, and RunPostValidations then runs
        /// nothing.
        /// </summary>
        private List<PostValidator> postValidators;
        /// <summary>
        /// Filled by InitKeywords and replaced for each keyword file it reads.
        /// </summary>
        private ScriptKeywordContainer[] scriptKeywordContainer;
        /// <summary>
        /// Becomes true only after every step of initialize has completed without an exception.
        /// </summary>
        private bool initialized;
        private string scriptfile;
        /// <summary>
        /// Keyed by entity type. InitDataConnections adds Sender and Receiver providers only for
        /// keys that are missing, so entries already present are kept.
        /// </summary>
        private Dictionary<Type, object> dataProvider = new Dictionary<Type, object>();
        private string scriptname;
        /// <summary>
        /// Configuration loading, trace setup and assembly copying and loading all run only while
        /// this is false.
        /// </summary>
        private bool isSubScript = false;
        private bool useLcid = true;
        private bool initializeKeywords = true;

        public string[] FieldFiles
        {
            get
            {
                return this.fieldFiles;
            }

            set
            {
                this.fieldFiles = value;
            }
        }

        public Dictionary<Type, object> DataProvider
        {
            get
            {
                return this.dataProvider;
            }

            set
            {
                this.dataProvider = value;
            }
        }

        public bool UseLcid
        {
            get
            {
                return this.useLcid;
            }

            set
            {
                this.useLcid = value;
            }
        }

        public string ConfigurationFile
        {
            get
            {
                return this.configurationFile;
            }

            set
            {
                this.configurationFile = value;
            }
        }

        public string DatabaseConfigurationFile
        {
            get
            {
                return this.databaseConfigurationFile;
            }

            set
            {
                this.databaseConfigurationFile = value;
            }
        }

        public string TraceFile
        {
            get
            {
                return this.traceFile;
            }

            // Storing the path reconfigures tracing at once, so Trace or a configuration with
            // Trace on must already be set for the file to be used.
            set
            {
                this.traceFile = value;
                this.InitializeTrace();
            }
        }

        public string[] KeywordFiles
        {
            get
            {
                return this.keywordFiles;
            }
            set
            {
                this.keywordFiles = value;
            }
        }

        public string[] PostValidationFiles
        {
            get
            {
                return this.postValidationFiles;
            }
            set
            {
                this.postValidationFiles = value;
            }
        }

        public List<PostValidator> PostValidators
        {
            get
            {
                return this.postValidators;
            }
            set
            {
                this.postValidators = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool InitializeKeywords
        {
            get
            {
                return this.initializeKeywords;
            }
            set
            {
                this.initializeKeywords = value;
            }
        }

        [SerializeToScript]
        public ScriptKeywordContainer[] ScriptKeywordContainer
        {
            get
            {
                return scriptKeywordContainer;
            }
            set
            {
                scriptKeywordContainer = value;
            }
        }

        /// <summary>
        /// The validation file list is stored before initialize runs because
        /// InitializePostValidations reads it. A null, empty or missing script file throws from
        /// here, while later failures are only handled and leave Initialized false.
        /// </summary>
        public PostValidationRunner(string scriptfile, string[] postValidationFiles)
        {
            this.postValidationFiles = postValidationFiles;
            
            this.initialize(scriptfile);
        }

        public bool Initialized
        {
            get
            {
                return this.initialized;
            }
        }

        public string Scriptfile
        {
            get
            {
                return this.scriptfile;
            }
            set
            {
                // Rejects null or empty values. Assigning this only stores the path and does not
                // reload the script.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("Scriptfile");

                this.scriptfile = value;
            }
        }

        public string ScriptName
        {
            get
            {
                return this.scriptname;
            }
            set
            {
                this.scriptname = value;
            }
        }

        /// <summary>
        /// Does nothing for a sub script, or when neither Trace nor the configuration's Trace flag
        /// is set. Otherwise it turns on Trace and Testmode and adds the Trace option. It then
        /// closes and removes every existing System.Diagnostics trace listener and adds one
        /// timestamped listener that appends to a file, with AutoFlush on. From then on, trace
        /// output for the whole process goes only to that file.
        /// </summary>
        private void InitializeTrace()
        {
            if (!this.isSubScript)
            {
                if (this.Trace || (this.Configuration != null && this.Configuration.Trace))
                {
                    this.Trace = true;
                    this.Testmode = true;
                    this.TraceOptions |= TraceOptions.Trace;
                    if (!string.IsNullOrEmpty(this.traceFile))
                    {
                        foreach (TraceListener trace in System.Diagnostics.Trace.Listeners)
                        {
                            trace.Close();
                        }
                        System.Diagnostics.Trace.Listeners.Clear();
                        // The directory of an explicit trace file is created if it is missing. A
                        // bare file name has no directory part, so it is written relative to the
                        // current directory.
                        var dir = System.IO.Path.GetDirectoryName(traceFile);
                        if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }
                        var writer = new StreamWriter(traceFile, true);
                        var traceListener = new TextWriterTraceListener(writer);
                        traceListener.TraceOutputOptions = System.Diagnostics.TraceOptions.Timestamp;
                        System.Diagnostics.Trace.Listeners.Add(traceListener);
                        System.Diagnostics.Trace.AutoFlush = true;
                    }
                    else
                    {

                        // Default file under the script folder: for example, script
                        // "invoice.script" gives "<Scriptpath>\Logging\valreza_invoice_trace.txt".
                        var filename = this.Scriptpath + @"\Logging\valreza_" + System.IO.Path.GetFileNameWithoutExtension(this.scriptfile) + "_trace.txt";
                        var dir = System.IO.Path.GetDirectoryName(filename);
                        if (!Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }

                        foreach (TraceListener trace in System.Diagnostics.Trace.Listeners)
                        {
                            trace.Close();
                        }
                        StreamWriter writer = new StreamWriter(filename, true);
                        System.Diagnostics.Trace.Listeners.Clear();
                        var traceListener = new TextWriterTraceListener(writer);
                        traceListener.TraceOutputOptions = System.Diagnostics.TraceOptions.Timestamp;
                        System.Diagnostics.Trace.Listeners.Add(traceListener);
                        System.Diagnostics.Trace.AutoFlush = true;
                    }
                }
            }

        }

        /// <summary>
        /// Has to run after InitializeConfiguration, because the data providers and connections are
        /// built with the loaded Configuration.
        /// </summary>
        private void InitDataConnections(XmlDocument doc)
        {
            // A DatabaseConfigurationFile set in the script overrides the property value; it stays
            // relative and is joined to Scriptpath below.
            var node = doc.SelectSingleNode("Valreza.RecognitionScript/Script/Property[@Name='ScriptProcessor']/Value/Property[@Name='DatabaseConfigurationFile']");
            if (node != null)
            {
                this.databaseConfigurationFile = node.Attributes["Value"].Value;
            }

            if (this.dataProvider == null)
                this.dataProvider = new Dictionary<Type, object>();

            if (!this.dataProvider.ContainsKey(typeof(Sender)))
            {
                this.dataProvider.Add(typeof(Sender), new SupplierDataProvider(this.Scriptpath, this.Configuration));
            }
            if (!this.dataProvider.ContainsKey(typeof(Receiver)))
            {
                this.dataProvider.Add(typeof(Receiver), new ClientDataProvider(this.Scriptpath, this.Configuration));
            }

            // Connections are rebuilt only when both the file name and Scriptpath are set. If
            // BuildUp returns null, DataConnections keeps its previous value.
            if (!string.IsNullOrEmpty(this.databaseConfigurationFile) && !string.IsNullOrEmpty(this.Scriptpath))
            {
                var dataConnectionContainer = ObjectBuilderBaseFactory.BuildUp<DataConnectionContainer>(this.Scriptpath + @"\" + this.databaseConfigurationFile, "DataConnections/Property");
                if (dataConnectionContainer != null)
                {
                    this.DataConnections = dataConnectionContainer.DataConnections;
                }
            }

            if (this.DataConnections != null)
            {
                // Every IScriptDataConnection receives the script path, but only enabled ones get
                // the configuration, exception delegate and providers and are initialized; items
                // of other types are skipped.
                foreach (var item in (object[])this.DataConnections)
                {
                    if (item is IScriptDataConnection)
                    {
                        (item as IScriptDataConnection).ScriptPath = this.Scriptpath;
                        if ((item as IScriptDataConnection).Enabled)
                        {
                            (item as IScriptDataConnection).Configuration = this.Configuration;
                            (item as IScriptDataConnection).ExceptionDelegate = this.ExeptionDelegate;
                            (item as IScriptDataConnection).DataProvider = this.dataProvider;
                            (item as IScriptDataConnection).Initialize();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The argument checks throw directly. Anything thrown inside the try is caught, marks the
        /// runner uninitialized and goes to ExceptionHandling with the script file name, so the
        /// constructor can return a runner that is not usable.
        /// </summary>
        private void initialize(string scriptFile)
        {
            if (string.IsNullOrEmpty(scriptFile))
                throw new ArgumentException("scriptFile");

            if (!File.Exists(scriptFile))
                throw new FileNotFoundException(scriptFile);

            try
            {
                this.scriptfile = scriptFile;
                // Scriptpath is set first because every later step builds its file names from it.
                this.Scriptpath = Path.GetDirectoryName(scriptFile);
                var doc = new XmlDocument();

                doc.Load(scriptFile);

                // The configuration is loaded before the data connections because
                // InitDataConnections passes it to the providers and connections.
                InitializeConfiguration(doc);

                InitializeAssemblies(doc);

                InitDataConnections(doc);

                this.InitializeFieldConfiguration(doc);

                this.InitializePostValidations(doc);

                this.initialized = true;
            }
            catch (Exception ex)
            {
                this.initialized = false;

                ExceptionHandling.HandleException(ex, "", this.Scriptfile);
            }


        }

        /// <summary>
        /// This runner supports only RunPostValidations; Process always throws.
        /// </summary>
        public override int Process(ScriptTimeResult timeResults)
        {
            throw new NotImplementedException("Process");
        }

        /// <summary>
        /// Any entry that is not an existing path is tried as
        /// "&lt;Scriptpath&gt;\&lt;name&gt;.validation", e.g. "Totals" becomes
        /// "&lt;Scriptpath&gt;\Totals.validation". Entries that exist in neither form, or that
        /// build to null, are skipped without an error.
        /// </summary>
        private void InitializePostValidations(XmlDocument doc)
        {
            if (this.postValidationFiles != null)
            {
                this.postValidators = new List<PostValidator>();
                foreach (var item in this.postValidationFiles)
                {
                    string pvFile = item;
                    if (!File.Exists(item))
                    {
                        pvFile = this.Scriptpath + @"\" + item + ".validation";
                    }
                    if (File.Exists(pvFile))
                    {
                        var posticon = ObjectBuilderBaseFactory.BuildUp<PostValidator>(pvFile, "Valreza.Validation/Property");
                        if (posticon != null)
                        {
                            this.postValidators.Add(posticon);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The given result set and reader are stored on this runner, and validators see them
        /// through PreSetRecognitionObjects. Validators run in list order. The first exception ends
        /// the loop and is logged under "Log Only Policy" without being rethrown, so the remaining
        /// validators never run Validate.
        /// </summary>
        public void RunPostValidations(RecognitionResultSet resultSet, MultiPageResultReader reader)
        {
            if (resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            this._results = resultSet;
            this.ocrResults = reader;

            try
            {
                if (this.postValidators != null)
                {
                    foreach (var validator in this.postValidators)
                    {
                        validator.PreSetRecognitionObjects(this);
                        validator.Validate();
                    }
                }
            }
            catch(Exception ex)
            {
                base.HandleException(ex, "Log Only Policy", false);
            }
            finally
            {
                // PostSetRecognitionObjects is called on every validator, even after an exception
                // and whether or not that validator ran Validate.
                if (this.postValidators != null)
                {
                    foreach (var validator in this.postValidators)
                    {
                        validator.PostSetRecognitionObjects(this);
                    }
                }
            }
        }

        /// <summary>
        /// An empty string is also reported as ArgumentNullException. Both files must hold
        /// binary-serialized objects; they are deserialized before the call is passed on.
        /// </summary>
        public void RunPostValidations(string ocrFile, string resultSetFile)
        {
            if (string.IsNullOrEmpty(ocrFile))
            {
                throw new ArgumentNullException(nameof(ocrFile));
            }

            if (string.IsNullOrEmpty(resultSetFile))
            {
                throw new ArgumentNullException(nameof(resultSetFile));
            }

            if (!File.Exists(ocrFile))
            {
                throw new FileNotFoundException(ocrFile);
            }

            if (!File.Exists(resultSetFile))
            {
                throw new FileNotFoundException(resultSetFile);
            }


            var resultSet = BinarySerializer.Deserialize<RecognitionResultSet>(resultSetFile);
            var reader = BinarySerializer.Deserialize<MultiPageResultReader>(ocrFile);

            RunPostValidations(resultSet, reader);
        }

        /// <summary>
        /// Rebuilds the KeywordAnalyzer map from the keyword files. A file without a keyword
        /// manager stops the whole run with an InitializeScriptException that carries the Cancel
        /// action. scriptKeywordContainer is replaced for each file, so afterwards it holds only
        /// the last file's containers. Analyzers, by contrast, accumulate across files keyed by
        /// short name, and the first analyzer for a name is the one kept. Returns true whenever it
        /// does not throw.
        /// </summary>
        private bool InitKeywords()
        {
            this.KeywordAnalyzer = new Dictionary<string, KeywordAnalyzer>();
            if (this.keywordFiles != null)
            {
                foreach (var item in this.keywordFiles)
                {
                    if (!KeywordDBManagerFactory.ManagerExists(item, this.Scriptpath))
                    {
                        throw new InitializeScriptException(
                            "Cannot load Keywords. Keywordmanager does not exist " +
                            KeywordDBManagerFactory.GetFilename(item, this.Scriptpath), null,
                            ExceptionHandlingDefaultActions.Cancel);
                    }
                    var mgr = KeywordDBManagerFactory.GetManager(item, this.Scriptpath);
                    this.scriptKeywordContainer = mgr.GetKeywordContainer().ToArray();

                    foreach (var shortcut in scriptKeywordContainer)
                    {
                        if (!this.KeywordAnalyzer.ContainsKey(shortcut.ShortName))
                        {
                            var keyword = mgr.GetKeywordList(shortcut.ShortName);
                            var container = new KeywordContainer(keyword, shortcut.Prefix, this.ExeptionDelegate);
                            var analyzer = new KeywordAnalyzer(container, shortcut.ShortName);

                            this.KeywordAnalyzer.Add(shortcut.ShortName, analyzer);
                        }
                    }


                }
            }
            return true;
        }

        /// <summary>
        /// Uses the configuration file named in the script, relative to Scriptpath. Otherwise it
        /// falls back to "&lt;Scriptpath&gt;\&lt;script name&gt;.config", e.g. "invoice.script"
        /// gives "invoice.config". If that file is missing, Configuration keeps its previous value
        /// and Lcids.Initialize is not called.
        /// </summary>
        private void InitializeConfiguration(XmlDocument doc)
        {
            var node = doc.SelectSingleNode("Valreza.RecognitionScript/Script/Property[@Name='ScriptProcessor']/Value/Property[@Name='ConfigurationFile']");
            if (node != null)
            {
                this.configurationFile = this.Scriptpath + @"\" + node.Attributes["Value"].Value;
            }

            if (!this.isSubScript)
            {

                if (string.IsNullOrEmpty(this.configurationFile))
                    this.configurationFile = this.Scriptpath + @"\" + Path.GetFileNameWithoutExtension(this.scriptfile) + ".config";

                if (string.IsNullOrEmpty(this.Scriptpath))
                    throw new InitializeScriptException("Scriptpath is empty.");

                if (!Directory.Exists(this.Scriptpath))
                    throw new InitializeScriptException("Scriptpath does not exist.", new DirectoryNotFoundException(this.Scriptpath));

                if (File.Exists(this.configurationFile))
                {
                    // Reassigning this parameter does not affect the caller, so the later steps
                    // still read the script document.
                    doc = new XmlDocument();
                    doc.Load(this.configurationFile);
                    var XmlObject = doc.SelectSingleNode("Valreza.Configuration/Property") as XmlElement;
                    this.Configuration = ObjectBuilderBaseFactory.BuildUp<ScriptConfiguration>(XmlObject);
                    Lcids.Initialize(this.Configuration);
                }
            }
        }

        /// <summary>
        /// FieldConfiguration is cleared and rebuilt from the script's FieldFiles values. The first
        /// existing "&lt;Scriptpath&gt;\&lt;name&gt;.fields" file becomes the base, later ones are
        /// joined into it in list order, and missing files are skipped. It stays null if none of
        /// the files exist. Without a FieldFiles node, both fieldFiles and FieldConfiguration keep
        /// their previous values.
        /// </summary>
        private void InitializeFieldConfiguration(XmlDocument doc)
        {
            var node = doc.SelectSingleNode("Valreza.RecognitionScript/Script/Property[@Name='ScriptProcessor']/Value/Property[@Name='FieldFiles']");
            if (node != null)
            {
                var nodeList = node.SelectNodes("Value");
                if (nodeList != null)
                {
                    var list = new List<string>();
                    foreach (XmlNode item in nodeList)
                    {
                        list.Add(item.Attributes["Value"].Value);
                    }

                    this.fieldFiles = list.ToArray();

                    this.FieldConfiguration = null;

                    if (this.fieldFiles != null)
                    {
                        foreach (var item in this.fieldFiles)
                        {
                            var fullPathFileName = this.Scriptpath + @"\" + item + ".fields";
                            if (File.Exists(fullPathFileName))
                            {
                                var fieldconfig = ObjectBuilderBaseFactory.BuildUp<FieldConfigurationSet>(fullPathFileName, "Valreza.Configuration/Property");
                                if (this.FieldConfiguration != null)
                                {
                                    this.FieldConfiguration.Join(fieldconfig);
                                }
                                else
                                {
                                    this.FieldConfiguration = fieldconfig;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies every file from "&lt;Scriptpath&gt;\assemblies" into the current directory, then
        /// loads from there the assemblies listed under AssemblyFiles in the script. Returns true
        /// whenever it does not throw.
        /// </summary>
        private bool InitializeAssemblies(XmlDocument Script)
        {
            if (!this.isSubScript)
            {
                // The calling assembly's own dll is left out of both copying and loading; the file
                // names are compared case-insensitively.
                var exeAssembly = Assembly.GetCallingAssembly().GetName().Name + ".dll";

                if (!string.IsNullOrEmpty(this.Scriptpath) && Directory.Exists(this.Scriptpath) && Directory.Exists(this.Scriptpath + @"\assemblies"))
                {
                    var files = Directory.GetFiles(this.Scriptpath + @"\assemblies");
                    if (files != null)
                    {
                        foreach (var item in files)
                        {
                            if (Path.GetFileName(item.ToLower()) != exeAssembly.ToLower())
                            {
                                var newDestinationFile = Environment.CurrentDirectory + @"\" + Path.GetFileName(item);
                                bool copyFile = true;
                                if (File.Exists(newDestinationFile))
                                {
                                    FileInfo fi = new FileInfo(item);
                                    FileInfo fi2 = new FileInfo(newDestinationFile);

                                    // A file is copied only when the destination is missing or the
                                    // source is strictly newer, so equal write times mean no copy.
                                    if (fi.LastWriteTime <= fi2.LastWriteTime)
                                    {
                                        copyFile = false;
                                    }

                                }
                                if (copyFile)
                                {
                                    try
                                    {
                                        File.Copy(item, newDestinationFile, true);
                                    }
                                    catch
                                    {
                                        // im Zweifelsfall ok. Nur bei Importierten DLLS ist es so vorgesehen, dass sie ersetzt werden können.
                                    }
                                }
                            }
                        }
                    }
                }

                if (!this.isSubScript)
                {
                    // A script without an AssemblyFiles node has nothing to load.
                    var assemblyNode = Script.SelectSingleNode("Valreza.RecognitionScript/AssemblyFiles");
                    if (assemblyNode == null)
                        return true;

                    var fileNodeList = assemblyNode.SelectNodes("add");
                    if (fileNodeList != null)
                    {
                        foreach (XmlNode item in fileNodeList)
                        {
                            // Every add entry needs a fileName attribute, and Scriptpath must be
                            // set, or initialization fails.
                            if (item.Attributes["fileName"] == null)
                            {
                                throw new System.Xml.XmlException("fileName");
                            }

                            var fileName = item.Attributes["fileName"].Value;
                            var filepath = "";

                            if (filepath == "")
                            {
                                if (string.IsNullOrEmpty(this.Scriptpath))
                                    throw new InitializeScriptException("script path not configured");
                                filepath = this.Scriptpath;
                            }

                            if (fileName.ToLower() != exeAssembly.ToLower())
                            {
                                // Listed assemblies are loaded from the current directory, not the
                                // script folder, so each must already be there, for example from
                                // the copy step above.
                                if (!File.Exists(Environment.CurrentDirectory + @"\" + fileName))
                                {
                                    throw new FileNotFoundException(Environment.CurrentDirectory + @"\" + fileName);
                                }

                                Assembly.LoadFile(Environment.CurrentDirectory + @"\" + fileName);
                            }
                        }
                    }
                }

            }
            return true;
        }
    }
}
