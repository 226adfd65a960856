/*
 * Initialize must run before ProcessScript. It first fills this object's properties from the
 * script XML, then builds the configuration, field configuration, keyword analyzers and data
 * connections that the steps use. ProcessScript sets Page before each pass through
 * RecognitionSteps, and moves each step's results into finalResult and Results as soon as that
 * step ends, so later steps can read them. After that it runs the line-item steps once, then the
 * post-script actions, raising the page and line-item events around these phases. Results is kept
 * across runs until CleanUp replaces it.
 */
namespace valreza.Recognition
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
    using valreza.AF.Common.PageOcr;
    using valreza.CaptureThis.Common.Addresses;
    using valreza.CaptureThis.Common.ObjectBuilder;
    using valreza.Data.MasterData;
    using valreza.Data.ScriptDB;
    using valreza.Learning.Core.IServices.Events;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Recognition.Conditions;
    using valreza.Recognition.Configuration;
    using valreza.Recognition.Exceptions;
    using valreza.Recognition.PostScriptActions;
    using valreza.Recognition.Recognition.RecognitionMain;
    using valreza.Recognition.ScriptDataConnection;
    using valreza.Recognition.Static;

    /// <summary>
    /// The root of a recognition script: loads the script file (its configuration, field files, keyword files and
    /// data connections, then its steps), and runs it over an OCR result, page by page through the recognition
    /// steps, then the line-item steps, then the post-script actions. A script used as a step of another script
    /// (IsSubScript) runs its steps on the page of its parent.
    /// </summary>
    [Serializable]
    public class ScriptProcessor : RecognitionBase
    {
        /// <summary>
        /// XPath of the element that holds this object's serialized properties; GetFieldFiles and
        /// Initialize both read it.
        /// </summary>
        private const string ScriptNode = "Valreza.RecognitionScript/Script/Property[@Name='ScriptProcessor']/Value";

        /// <summary>
        /// Set when the scripts run without the learning database (e.g. in a test tool).
        /// </summary>
        public static bool RunOffline;

        private string scriptfile;
        private string configurationFile;
        private string databaseConfigurationFile;
        private string[] fieldFiles;
        private string[] keywordFiles;
        private bool isSubScript;
        private bool enableClassification = true;
        private bool initializeKeywords = true;
        private bool initializeDataConnections = true;
        private object[] postScriptActions;

        /// <summary>
        /// Keyed by the entity type (Sender, Receiver). The same dictionary instance is handed to
        /// every enabled data connection.
        /// </summary>
        [NonSerialized]
        private Dictionary<Type, object> dataProvider = new Dictionary<Type, object>();

        public event PageRecognitionStartedEventHandler PageRecognitionStarted;
        public event PageRecognitionCompletedEventHandler PageRecognitionCompleted;
        /// <summary>
        /// Raised once after all line-item steps, with the last page number as its page.
        /// </summary>
        public event PageRecognitionCompletedEventHandler LineItemPageRecognitionCompleted;
        public event LineItemsStartedEventHandler LineItemsStarted;
        public event LineItemsCompletedEventHandler LineItemsCompleted;

        public string Scriptfile
        {
            get { return scriptfile; }
            set { scriptfile = value; }
        }

        public string ConfigurationFile
        {
            get { return configurationFile; }
            set { configurationFile = value; }
        }

        public string DatabaseConfigurationFile
        {
            get { return databaseConfigurationFile; }
            set { databaseConfigurationFile = value; }
        }

        public string[] FieldFiles
        {
            get { return fieldFiles; }
            set { fieldFiles = value; }
        }

        public string[] KeywordFiles
        {
            get { return keywordFiles; }
            set { keywordFiles = value; }
        }

        public string FuzzyConfigurationFile { get; set; }

        public bool IsSubScript
        {
            get { return isSubScript; }
            set { isSubScript = value; }
        }

        public bool EnableClassification
        {
            get { return enableClassification; }
            set { enableClassification = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public bool InitializeKeywords
        {
            get { return initializeKeywords; }
            set { initializeKeywords = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public bool InitializeDataConnections
        {
            get { return initializeDataConnections; }
            set { initializeDataConnections = value; }
        }

        /// <summary>
        /// Actions (IPostScriptAction) that run once after all pages and line items.
        /// </summary>
        public object[] PostScriptActions
        {
            get { return postScriptActions; }
            set { postScriptActions = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public RecognitionSettings RecognitionSettings { get; set; }

        /// <summary>
        /// The document being recognized, for steps that look at its classification and profile.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public RecognitionContainer RecognitionContainer { get; set; }

        [System.ComponentModel.Browsable(false)]
        public IOcrPlugin OcrPlugin
        {
            // Null until OcrResults has been set.
            get { return OcrResults == null ? null : OcrResults.OcrPlugin; }
        }

        /// <summary>
        /// The field files (without ".fields") that the script file names.
        /// </summary>
        public static List<string> GetFieldFiles(string scriptFile)
        {
            var doc = new XmlDocument();
            // With no resolver, loading fetches no external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(scriptFile);
            var files = new List<string>();
            XmlNode node = doc.SelectSingleNode(ScriptNode + "/Property[@Name='FieldFiles']");
            if (node != null)
            {
                foreach (XmlNode item in node.SelectNodes("Value"))
                {
                    // Each Value child carries the name in its Value attribute; a child without
                    // that attribute throws here.
                    files.Add(item.Attributes["Value"].Value);
                }
            }
            return files;
        }

        /// <summary>
        /// Loads the script file: configuration, field configuration, keywords and data connections, then the
        /// steps. The entry assembly and doc type file are not used by the script itself.
        /// </summary>
        public void Initialize(string scriptFile, string entryDll, string docTypeFile)
        {
            if (string.IsNullOrEmpty(scriptFile))
                throw new ArgumentException("scriptFile");
            if (!File.Exists(scriptFile))
                throw new FileNotFoundException(scriptFile);

            scriptfile = scriptFile;
            // Scriptpath is the base folder for the configuration, field, keyword and database
            // configuration files.
            Scriptpath = Path.GetDirectoryName(scriptFile);
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(scriptFile);

            var scriptElement = doc.SelectSingleNode(ScriptNode) as XmlElement;
            if (scriptElement == null)
                throw new InitializeScriptException("No ScriptProcessor in " + scriptFile, null, ExceptionHandlingDefaultActions.Cancel);
            // This fills FieldFiles, KeywordFiles, IsSubScript, ConfigurationFile and the other
            // properties from the script, so it must come before the Initialize… calls that read
            // them.
            ObjectBuilderBaseFactory.BuildUp<ScriptProcessor>(scriptElement, typeof(ScriptProcessor), this);

            if (string.IsNullOrEmpty(ScriptName))
                ScriptName = Path.GetFileNameWithoutExtension(scriptFile);

            // Configuration must exist before InitDataConnections, because the data providers and
            // connections receive it.
            InitializeConfiguration();
            InitializeFieldConfiguration();
            if (initializeKeywords)
                InitKeywords();
            if (initializeDataConnections)
                InitDataConnections();
        }

        private void InitializeConfiguration()
        {
            // A sub-script loads no configuration file and keeps whatever Configuration it already
            // has.
            if (isSubScript)
                return;
            // Example: "Invoice.script" defaults to "Invoice.config" in the script folder. If
            // ConfigurationFile is an absolute path, Path.Combine returns it unchanged.
            string file = Path.Combine(Scriptpath, string.IsNullOrEmpty(configurationFile)
                ? Path.GetFileNameWithoutExtension(scriptfile) + ".config"
                : configurationFile);
            if (File.Exists(file))
            {
                Configuration = ScriptConfiguration.Load(file);
                Lcids.Initialize(Configuration);
            }
            else if (Configuration == null)
            {
                Configuration = new ScriptConfiguration();
            }
        }

        private void InitializeFieldConfiguration()
        {
            if (fieldFiles != null)
                FieldConfiguration = FieldConfigurationSet.GetFieldConfiguration(Scriptpath, new List<string>(fieldFiles));
        }

        private void InitKeywords()
        {
            // A fresh dictionary on every call replaces analyzers from an earlier Initialize.
            KeywordAnalyzer = new Dictionary<string, KeywordAnalyzer>();
            if (keywordFiles == null)
                return;
            foreach (var item in keywordFiles)
            {
                // A missing keyword manager aborts initialization with the Cancel default action.
                if (!KeywordDBManagerFactory.ManagerExists(item, Scriptpath))
                {
                    throw new InitializeScriptException("Cannot load Keywords. Keywordmanager does not exist " + KeywordDBManagerFactory.GetFilename(item, Scriptpath), null, ExceptionHandlingDefaultActions.Cancel);
                }
                var mgr = KeywordDBManagerFactory.GetManager(item, Scriptpath);
                foreach (var shortcut in mgr.GetKeywordContainer())
                {
                    // When several keyword files define the same short name, the first file wins.
                    if (!KeywordAnalyzer.ContainsKey(shortcut.ShortName))
                    {
                        var container = new KeywordContainer(mgr.GetKeywordList(shortcut.ShortName), shortcut.Prefix, ExeptionDelegate);
                        KeywordAnalyzer.Add(shortcut.ShortName, new KeywordAnalyzer(container, shortcut.ShortName));
                    }
                }
            }
        }

        private void InitDataConnections()
        {
            // The providers are created only once per instance, so a repeated Initialize keeps the
            // first providers and the Configuration they were built with.
            if (!dataProvider.ContainsKey(typeof(Sender)))
                dataProvider.Add(typeof(Sender), new SupplierDataProvider(Scriptpath, Configuration));
            if (!dataProvider.ContainsKey(typeof(Receiver)))
                dataProvider.Add(typeof(Receiver), new ClientDataProvider(Scriptpath, Configuration));

            // A database configuration file replaces the DataConnections read from the script; if
            // it yields no container, the existing ones stay.
            if (!string.IsNullOrEmpty(databaseConfigurationFile))
            {
                var container = ObjectBuilderBaseFactory.BuildUp<DataConnectionContainer>(Path.Combine(Scriptpath, databaseConfigurationFile), "DataConnections/Property");
                if (container != null)
                    DataConnections = container.DataConnections;
            }

            if (DataConnections == null)
                return;
            foreach (var item in DataConnections)
            {
                // Items that are not IScriptDataConnection are ignored. ScriptPath is set on
                // disabled connections too, but only enabled ones get the configuration, the
                // shared providers and Initialize.
                var connection = item as valreza.Core.DataConnection.IScriptDataConnection;
                if (connection != null)
                {
                    connection.ScriptPath = Scriptpath;
                    if (connection.Enabled)
                    {
                        connection.Configuration = Configuration;
                        connection.ExceptionDelegate = ExeptionDelegate;
                        connection.DataProvider = dataProvider;
                        connection.Initialize();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the script over the OCR file (or the OcrResults set before): every page through the recognition
        /// steps, then the line-item steps and the post-script actions. The results are in Results. With a
        /// timeout (milliseconds, 0 for none) no further page is started once it has passed.
        /// </summary>
        public void ProcessScript(string ocrFileName, valreza.TestControls.ScriptTimeResults timeResults, int timeout, bool testRun)
        {
            Stopwatch total = Stopwatch.StartNew();
            Testmode = testRun;
            OcrFile = ocrFileName;
            // A preset OcrResults is used as is; the file name is then only recorded in OcrFile.
            if (OcrResults == null)
                OcrResults = new MultiPageResultReaderFactory().Create(ocrFileName);
            // An existing Results is reused, so results of an earlier run stay unless CleanUp ran.
            // finalResult, in contrast, is reset on every run.
            if (Results == null)
                Results = new RecognitionResultSet();
            if (Results.Variables == null)
                Results.Variables = new Dictionary<string, object>();
            finalResult = new List<valreza.CaptureThis.Common.Recognition.RecognitionResult[]>();
            if (Results.FieldConfigurationSet == null)
                Results.FieldConfigurationSet = FieldConfiguration;

            // Per-step times are nested under this script's entry.
            var scriptTime = new ScriptTimeResult { ResultName = ScriptName, ResultType = GetType() };
            if (timeResults != null)
                timeResults.GroupTimeResults.Add(scriptTime);

            int pageCount = OcrResults.PageCount;
            for (int page = 1; page <= pageCount; page++)
            {
                // The timeout is checked only before a page starts. With 5000 ms, a page that
                // starts at 4900 ms runs to its end and the next one is skipped. Line items and
                // post-script actions still run after the break.
                if (timeout > 0 && total.ElapsedMilliseconds > timeout)
                    break;
                Stopwatch pageTime = Stopwatch.StartNew();
                // Steps read Page to know which page they work on.
                Page = page;
                PageRecognitionStarted?.Invoke(this, new PageRecognitionStartedEventArgs(page, ocrFileName, pageCount));
                ProcessSteps(RecognitionSteps, scriptTime);
                PageRecognitionCompleted?.Invoke(this, new PageRecognitionCompletedEventArgs(page, ocrFileName, pageCount, pageTime.ElapsedMilliseconds));
            }

            if (LineitemSteps != null && LineitemSteps.Count > 0)
            {
                Stopwatch lineItemTime = Stopwatch.StartNew();
                LineItemsStarted?.Invoke(this, new LineItemsStartedEventArgs(ocrFileName, pageCount));
                foreach (IRecognitionStep step in LineitemSteps)
                {
                    // Page is reset to 1 before each line-item step, whatever page the last
                    // recognition pass ended on.
                    Page = 1;
                    var stepTime = new ScriptTimeResult();
                    scriptTime.GroupTimeResults.Add(stepTime);
                    LineItemStepProcessor.Process(step, Results, this, stepTime, OcrResults, Configuration);
                }
                LineItemPageRecognitionCompleted?.Invoke(this, new PageRecognitionCompletedEventArgs(pageCount, ocrFileName, pageCount, lineItemTime.ElapsedMilliseconds));
                LineItemsCompleted?.Invoke(this, new LineItemsCompletedEventArgs(ocrFileName, lineItemTime.ElapsedMilliseconds, pageCount));
            }

            // Post-script actions run on every run, with or without line items and after a
            // timeout.
            RunPostScriptActions();
            scriptTime.ProcessingTime = total.ElapsedMilliseconds;
            if (timeResults != null)
                timeResults.ScriptProcessTime = total.ElapsedMilliseconds;
        }

        /// <summary>
        /// As a step of another script: runs the steps on the parent's current page.
        /// </summary>
        public override int Process(ScriptTimeResult timeResults)
        {
            try
            {
                // Uses the Page already set on this instance, so no page loop runs here.
                ProcessSteps(RecognitionSteps, timeResults);
            }
            catch (Exception ex)
            {
                // Exceptions go to HandleException instead of propagating, and 0 is always
                // returned.
                HandleException(ex, "", true);
            }
            return 0;
        }

        private void ProcessSteps(List<IRecognitionStep> steps, ScriptTimeResult timeResults)
        {
            if (steps == null)
                return;
            // The index counts every step, including those whose condition fails, and is passed to
            // CheckCondition.
            int index = 0;
            foreach (IRecognitionStep step in steps)
            {
                // PostSetRecognitionObjects runs in finally, so it is called even when
                // CheckCondition or Process throws; the exception still leaves ProcessSteps.
                step.PreSetRecognitionObjects(this);
                try
                {
                    if (step.CheckCondition(index))
                    {
                        var stepTime = new ScriptTimeResult();
                        timeResults.GroupTimeResults.Add(stepTime);
                        step.Process(stepTime);
                        // Results are taken right after each step, so the next step can already
                        // see them.
                        TakeResults(step.FinalResults);
                    }
                }
                finally
                {
                    step.PostSetRecognitionObjects(this);
                }
                index++;
            }
        }

        /// <summary>
        /// The results of a step become results of the script: they are kept in FinalResults, marked as
        /// recognized and written into the result set (one per field and page), where later steps read them.
        /// A set may hold several candidates of one field (a RecognitionField's set); as the steps and
        /// improvements read a set, its first result of each field is the one written.
        /// </summary>
        private void TakeResults(List<valreza.CaptureThis.Common.Recognition.RecognitionResult[]> stepResults)
        {
            if (stepResults == null)
                return;
            if (finalResult == null)
                finalResult = new List<valreza.CaptureThis.Common.Recognition.RecognitionResult[]>();
            finalResult.AddRange(stepResults);
            SetToRecognized(stepResults);
            foreach (var results in stepResults)
            {
                if (results == null)
                    continue;
                // Example: a set [Net a, Net b, VAT c] writes Net a and VAT c; Net b stays only in
                // finalResult.
                foreach (var result in results.GroupBy(r => r.FieldName).Select(g => g.First()))
                    Results.AddResult(result);
            }
        }

        private void RunPostScriptActions()
        {
            if (postScriptActions == null)
                return;
            foreach (var item in postScriptActions)
            {
                // Entries that are not IPostScriptAction are skipped.
                var action = item as IPostScriptAction;
                if (action == null)
                    continue;
                action.PreSetRecognitionObjects(this);
                try
                {
                    action.Process();
                }
                finally
                {
                    action.PostSetRecognitionObjects(this);
                }
            }
        }

        /// <summary>
        /// Drops the results and OCR of the last run so that a cached processor starts clean.
        /// </summary>
        public override void CleanUp()
        {
            base.CleanUp();
            // A new set rather than null: the next ProcessScript reuses it and gives it the field
            // configuration.
            Results = new RecognitionResultSet();
        }

        public override string ToString()
        {
            return "Script " + ScriptName;
        }
    }
}
