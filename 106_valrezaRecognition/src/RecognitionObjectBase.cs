/*
 * Provides the shared base for objects in a parent/child recognition tree that run over OCR pages.
 * It holds the per-run context: OCR results, the result set, pre-recognized results, page, LCID,
 * configuration and keyword analyzers. PreSetRecognitionObjects takes this context over from a
 * parent before a run, and PostSetRecognitionObjects hands the LCID back and releases the
 * references afterwards. Result lookups read the pre-recognized arrays before the shared
 * RecognitionResultSet, and tree searches walk Parent upwards or steps and their children
 * downwards. In test mode without tracing, AddDetail calls build a per-page detail tree linked
 * into the parent's tree, plus a state snapshot that PrepareForAnalyze restores; with tracing,
 * messages go to System.Diagnostics.Trace instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.Core.DataConnection;
using valreza.CaptureThis.Common.Validation;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.Static;
using valreza.Recognition.Configuration;
using System.Diagnostics.Contracts;
using System.Diagnostics;
using valreza.Recognition.Logging;
using valreza.Recognition.Exceptions;

namespace valreza.Recognition
{
    /// <summary>
    /// The fields flagged [NonSerialized] hold per-run state (page, LCID, results, OCR data,
    /// parent, details, delegate) and come back with default values after runtime deserialization,
    /// so they need to be filled again, for example through PreSetRecognitionObjects or the
    /// setters, before use.
    /// </summary>
    [Serializable]
    public abstract class RecognitionObjectBase : IRecognitionObject
    {
        /// <summary>
        /// Cache for the culture. GetCulture overwrites it from LCID on every call, while the
        /// Culture setter stores a value directly without touching LCID.
        /// </summary>
        private CultureInfo culture;

        public CultureInfo Culture
        {
            get { return culture; }
            set { culture = value; }
        }

        /// <summary>
        /// Looks up the classification doc type name for a 1-based page number. With three page
        /// results, page 3 reads index 2, and page 4 returns null because Count &lt; page. Null
        /// also comes back when no classification result or page list is set.
        /// </summary>
        protected string GetClassificationDoctype(int page)
        {
            if(classificationResult != null && classificationResult.PageResults != null && !(classificationResult.PageResults.Count < page) )
            {
                return classificationResult.PageResults[page - 1].DocType.DocType;
            }
            return null;
        }
        
        /// <summary>
        /// Returns the doc type object of the first classified page, but the guard compares the
        /// page count with this object's current Page. With Page = 2 and a single page result the
        /// guard fails and null comes back.
        /// </summary>
        protected valreza.CaptureThis.Common.Classification.IClassificationDocType GetClassificationDoctype()
        {
            if(classificationResult != null && classificationResult.PageResults != null && !(classificationResult.PageResults.Count < page) )
            {
                return classificationResult.PageResults[0].DocType;
            }
            return null;
        }
        
        /// <summary>
        /// Resolves the culture from the current LCID through StaticFunctions.GetCulture and caches
        /// it in the Culture field, so a later LCID change shows up only after this is called
        /// again.
        /// </summary>
        public System.Globalization.CultureInfo GetCulture()
        {
            culture = StaticFunctions.GetCulture(LCID);
            return culture;
        }

        /// <summary>
        /// A field configuration set assigned to this object takes precedence; only when none is
        /// assigned is the result set's own FieldConfigurationSet asked. Null comes back when
        /// neither exists; what happens for an unknown field name is up to the set's indexer.
        /// </summary>
        public FieldConfiguration GetFieldConfiguration(string fieldName)
        {
            if (fieldConfiguration != null)
            {
                return fieldConfiguration[fieldName];
            }
            else
            {
                if(_results != null && _results.FieldConfigurationSet != null)
                {
                    return _results.FieldConfigurationSet[fieldName];
                }
            }
            return null;
        }

        /// <summary>
        /// These four overloads only forward to the FieldType's validator factories. The LineItems
        /// variants ask for the line-item validator, and usePrecorrection is passed through
        /// unchanged.
        /// </summary>
        public valreza.CaptureThis.Common.Validation.IFieldValidator GetFieldValidator(AF.Common.Recognition.FieldType fieldType)
        {
            return fieldType.GetFieldValidator();
        }

        public valreza.CaptureThis.Common.Validation.IFieldValidator GetFieldValidatorLineItems(AF.Common.Recognition.FieldType fieldType)
        {
            return fieldType.GetFieldValidatorLineItems();
        }

        public valreza.CaptureThis.Common.Validation.IFieldValidator GetFieldValidator(AF.Common.Recognition.FieldType fieldType, bool usePrecorrection)
        {
            return fieldType.GetFieldValidator(usePrecorrection);
        }
        
        public valreza.CaptureThis.Common.Validation.IFieldValidator GetFieldValidatorLineItems(AF.Common.Recognition.FieldType fieldType, bool usePrecorrection)
        {
            return fieldType.GetFieldValidatorLineItems(usePrecorrection);
        }

        #region Safe Queries
        /// <summary>
        /// A registered analyzer under analyzerName wins and is queried with QuerySafe. Otherwise
        /// the plain keyword list is matched with IsSimilar at threshold 85, where the other
        /// fallbacks below use 74 or the caller's points. An empty or unknown analyzerName falls
        /// through to the list, and null is returned when there is neither an analyzer nor a list.
        /// </summary>
        public List<OcrItem> GetSafeKeywords(string analyzerName, valreza.AF.Common.Fuzzy.KeywordType keywordType, OcrItem[] items, List<string> keywords)
        {
            if (this.KeywordAnalyzer != null && !string.IsNullOrEmpty(analyzerName) && this.KeywordAnalyzer.ContainsKey(analyzerName))
            {
                return this.KeywordAnalyzer[analyzerName].QuerySafe(items, null, keywordType);
            }
            else if (keywords != null)
            {
                // On this fallback path items must not be null, since the LINQ query enumerates
                // it; the keyword list is turned into an array once per OCR item.
                var temp = from v in items where v.Text.IsSimilar(keywords.ToArray(), 85, true) select v;
                return temp.ToList();
            }
            return null;
        }

        /// <summary>
        /// Two-stage fallback when no named analyzer exists. First it keeps OCR items where any of
        /// their three stored Soundex codes equals the code of some keyword. Then it keeps only
        /// those that are also similar at threshold 74. The Soundex stage narrows the candidates
        /// before the similarity check runs.
        /// </summary>
        public List<OcrItem> GetSoundexKeywords(string analyzerName, valreza.AF.Common.Fuzzy.KeywordType keywordType, OcrItem[] items, List<string> keywords)
        {
            if (this.KeywordAnalyzer != null && !string.IsNullOrEmpty(analyzerName) && this.KeywordAnalyzer.ContainsKey(analyzerName))
            {
                return this.KeywordAnalyzer[analyzerName].QuerySoundexLevensthein(items, keywordType);
            }
            if (keywords != null)
            {
                var soundexlist = new List<string>();
                foreach (var k in keywords)
                {
                    // Every keyword is encoded with the same second argument 0; an item matches
                    // only if OcrSoundex, OcrSoundex2 or OcrSoundex3 equals one of these codes
                    // exactly.
                    soundexlist.Add(AF.Common.Extensions.SoundexCreator.ToSoundex(k, 0));
                }
                var temp = from v in items 
                           where soundexlist.Contains(v.OcrSoundex) || soundexlist.Contains(v.OcrSoundex2) || soundexlist.Contains(v.OcrSoundex3) 
                           select v;

                temp = from v in temp
                       where v.Text.IsSimilar(keywords.ToArray(), 74, true) 
                       select v;
                return temp.ToList();
            }
            return null;
        }

        /// <summary>
        /// Same precedence as GetSafeKeywords: a named analyzer's QueryLevensthein is used when
        /// registered, else IsSimilar with threshold 74 against the keyword list, else null.
        /// </summary>
        public List<OcrItem> GetLevenstheinKeywords(string analyzerName, valreza.AF.Common.Fuzzy.KeywordType keywordType, OcrItem[] items, List<string> keywords)
        {
            if (this.KeywordAnalyzer != null && !string.IsNullOrEmpty(analyzerName) && this.KeywordAnalyzer.ContainsKey(analyzerName))
            {
                return this.KeywordAnalyzer[analyzerName].QueryLevensthein(items, keywordType);
            }
            if (keywords != null)
            {
                var temp = from v in items where v.Text.IsSimilar(keywords.ToArray(), 74, true) select v;
                return temp.ToList();
            }
            return null;
        }

        /// <summary>
        /// Variant with a caller-chosen threshold: points goes both to the analyzer query and to
        /// the IsSimilar fallback, in place of the fixed 74 used by the overload above.
        /// </summary>
        public List<OcrItem> GetLevenstheinKeywords(string analyzerName, valreza.AF.Common.Fuzzy.KeywordType keywordType, OcrItem[] items, int points, List<string> keywords)
        {
            if (this.KeywordAnalyzer != null && !string.IsNullOrEmpty(analyzerName) && this.KeywordAnalyzer.ContainsKey(analyzerName))
            {
                return this.KeywordAnalyzer[analyzerName].QueryLevensthein(items, keywordType,points);
            }
            if (keywords != null)
            {
                var temp = from v in items where v.Text.IsSimilar(keywords.ToArray(), points, true) select v;
                return temp.ToList();
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Delegate consulted by StartExceptionCallback. It is [NonSerialized], so after
        /// deserialization it is null until set again, and errors are then thrown rather than
        /// reported.
        /// </summary>
        public ExceptionDelegate ExeptionDelegate
        {
            get { return exceptionDelegate; }
            set { exceptionDelegate = value; }
        }

        [NonSerialized]
        private ExceptionDelegate exceptionDelegate = null;

        /// <summary>
        /// Only the message reaches the delegate, prefixed with "Valreza:", together with the OCR
        /// file and a class label. The original type and stack trace are not passed. Returns true
        /// only if the delegate ran without throwing. A throwing delegate is swallowed and reported
        /// as false, so HandleException then throws.
        /// </summary>
        public virtual bool StartExceptionCallback(System.Exception ex)
        {
            if (exceptionDelegate != null)
            {
                try
                {
                    Exception e;
                    e = new Exception("Valreza:" + ex.Message);

                    // The label is "Error in " followed by the runtime type's full name and a
                    // semicolon.
                    string classname = "Error in " + this.GetType().ToString() + ";";
                    exceptionDelegate.Invoke(e, ocrFile, classname);

                    return true;

                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Traces first, then cleans up, then calls the delegate. CleanUp leaves ocrFile in place,
        /// so the callback still gets the file name. If the callback handles the error, the method
        /// returns normally. Otherwise it always throws.
        /// </summary>
        /// <summary>
        /// As below without cleaning up.
        /// </summary>
        public void HandleException(System.Exception ex, string policy = "")
        {
            HandleException(ex, policy, false);
        }

        public virtual void HandleException(System.Exception ex, string policy, bool cleanUp)
        {
            // Message and stack trace are written to trace output unconditionally, before cleanup
            // and before the delegate, so the error is logged even when the delegate handles it.
            WriteTrace(ex.Message);
            WriteTrace(ex.StackTrace);
            // Cleanup runs before the callback and sets results, OCR data, pre-recognized results,
            // dimension and the parent link to null, so code running after a cleaning
            // HandleException finds those references empty.
            if (cleanUp)
                CleanUp();

            if (!StartExceptionCallback(ex))
            {
                // Without a policy, an exception whose exact type is ProcessScriptException is
                // rethrown as it is instead of being wrapped again. Subclasses of it fail the
                // exact type test and are wrapped.
                if (string.IsNullOrEmpty(policy))
                {
                    if (ex.GetType() == typeof(ProcessScriptException))
                    {
                        throw ex;
                    }

                    // The wrapper's message lists the runtime type, the original message and the
                    // original stack trace on separate lines. It keeps ex as the inner exception
                    // and passes the ThrowOriginal default action.
                    throw new ProcessScriptException("Type:" + this.GetType().ToString() + Environment.NewLine + " Message:" + ex.Message + Environment.NewLine + " Stack Trace:" + ex.StackTrace, ex, AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.ThrowOriginal);
                }

                // When a policy string is given, every exception is wrapped the same way,
                // ProcessScriptException included.
                throw new ProcessScriptException("Type:" + this.GetType().ToString() + Environment.NewLine + " Message:" + ex.Message + Environment.NewLine + " Stack Trace:" + ex.StackTrace, ex, AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.ThrowOriginal);
            }
        }

        /// <summary>
        /// Script configuration taken over from the parent in PreSetRecognitionObjects. Neither
        /// CleanUp nor PostSetRecognitionObjects clears it.
        /// </summary>
        private valreza.Recognition.Configuration.ScriptConfiguration configuration;
        public valreza.Recognition.Configuration.ScriptConfiguration Configuration
        {
            get
            {
                return configuration;
            }
            set
            {
                configuration = value;
            }
        }

        /// <summary>
        /// Flags tested with a bitwise AND in CreateDetailBase. Only the Details flag is checked
        /// here, and only while Trace is on.
        /// </summary>
        private valreza.Recognition.Logging.TraceOptions traceOptions;
        public valreza.Recognition.Logging.TraceOptions TraceOptions
        {
            get
            {
                return traceOptions;
            }
            set
            {
                traceOptions = value;
            }
        }

        /// <summary>
        /// Writes one tab-separated line: runtime type name, local time from DateTime.Now, then the
        /// message, with null treated as empty. It writes whether or not Trace is on; the Trace
        /// flag only decides whether detail messages are routed here.
        /// </summary>
        public void WriteTrace(string message)
        {
            if (message == null) message = "";
            message = this.GetType().Name + "\t" + DateTime.Now.ToString() + "\t" + message;
            System.Diagnostics.Trace.WriteLine(message);
        }

        /// <summary>
        /// When true, detail messages are written to trace output (if TraceOptions include Details)
        /// and no detail tree or state snapshot is built, even in test mode.
        /// PostSetRecognitionObjects also releases references when it is true.
        /// </summary>
        private bool trace = false;
        public virtual bool Trace
        {
            get
            {
                return trace;
            }
            set
            {
                this.trace = value;
            }
        }

        /// <summary>
        /// Cartesian product of two candidate lists as pairs, with items1 as the outer loop. For
        /// items1 {a1, a2} and items2 {b1, b2, b3} it yields six pairs in the order a1b1, a1b2,
        /// a1b3, a2b1, a2b2, a2b3. An empty list on either side gives an empty array.
        /// </summary>
        public AF.Common.PageOcr.OcrItem[][] BuildPossibleResults(AF.Common.PageOcr.OcrItem[] items1, AF.Common.PageOcr.OcrItem[] items2)
        {
            var results = from a in items1
                          from b in items2
                          select new AF.Common.PageOcr.OcrItem[] { a, b };
            return results.ToArray();
        }

        /// <summary>
        /// Three-way product; the sizes multiply, so 10, 10 and 10 candidates already give 1000
        /// triples, each a new three-element array.
        /// </summary>
        public AF.Common.PageOcr.OcrItem[][] BuildPossibleResults(AF.Common.PageOcr.OcrItem[] items1, AF.Common.PageOcr.OcrItem[] items2, AF.Common.PageOcr.OcrItem[] items3)
        {
            var results = from a in items1
                          from b in items2
                          from c in items3
                          select new AF.Common.PageOcr.OcrItem[] { a, b , c };
            return results.ToArray();
        }

        /// <summary>
        /// Created new for each instance. It tags every detail and every result this object
        /// creates, and GetRecognitionObject searches by its string form. The Identifier setter,
        /// which is marked for script serialization, replaces it.
        /// </summary>
        private System.Guid identifier = System.Guid.NewGuid();
        private Dictionary<string, KeywordAnalyzer> keywordAnalyzer;
        [Browsable(false)]
        public Dictionary<string, KeywordAnalyzer> KeywordAnalyzer
        {
            // Created lazily, so the getter never returns null, even after null has been assigned.
            // PreSetRecognitionObjects assigns the parent's dictionary, so analyzers added through
            // a child after that are visible to the parent and to its other children.
            get { return keywordAnalyzer ?? (keywordAnalyzer = new Dictionary<string, KeywordAnalyzer>()); }
            set { keywordAnalyzer = value; }
        }

        /// <summary>
        /// Restores the state that PreSetRecognitionObjects saved for the current page in test
        /// mode, and re-marks the OCR items that recognized results point to. The OCR reader is
        /// reinitialised first, so the marking afterwards starts from the reader's reset state.
        /// Without a state container or saved state, only that reset happens.
        /// </summary>
        public void PrepareForAnalyze(ScriptAnalyzeResult analyzeResult)
        {
            if (ocrResults != null)
                ocrResults.Reinit();
            if (stateContainer != null)
            {
                var state = stateContainer.GetState(page);
                if(state != null)
                {
                    // LCID, pre-recognized results and the result set are taken back from the
                    // snapshot, replacing whatever the object holds now.
                    lcid = state.Lcid;
                    preReconizedResults = state.PreReconizedResults;
                    _results = state.ResultSet;
                    
                    // Pages are 1-based in the result set and 0-based in OcrPages, hence page - 1:
                    // page 2 reads OcrPages[1].
                    if (_results.PageResults.ContainsKey(page))
                    {
                        foreach (var r in _results.PageResults[page].Values)
                        {
                            // Only results that are recognized and linked to an OCR item count. An
                            // item is marked when its Region equals the result's region exactly
                            // (same X, Y, Width and Height), so a region off by one pixel leaves
                            // it unmarked. Words, short groups and long groups are all scanned, so
                            // a match in any of them is marked.
                            if (r.LinkedOcrItem != null && r.Recognized)
                            {
                                foreach (var item in ocrResults.OcrPages[page - 1].Words)
                                {
                                    if (item.Region == r.Region)
                                        item.Recognized = true;
                                }

                                foreach (var item in ocrResults.OcrPages[page - 1].ShortGroups)
                                {
                                    if (item.Region == r.Region)
                                        item.Recognized = true;
                                }

                                foreach (var item in ocrResults.OcrPages[page - 1].LongGroups)
                                {
                                    if (item.Region == r.Region)
                                        item.Recognized = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Per-page snapshot store created in PreSetRecognitionObjects. It is [NonSerialized], and
        /// it stays null outside test mode or while tracing.
        /// </summary>
        public RecognitionObjectStateContainer StateContainer
        {
            get { return stateContainer; }
            set { stateContainer = value; }
        }

        [NonSerialized]
        private RecognitionObjectStateContainer stateContainer;
        /// <summary>
        /// Detail trees keyed by page. Each value is a root node whose Details list collects the
        /// entries AddDetail creates, and the root itself is added to the parent's root for the
        /// same page.
        /// </summary>
        [NonSerialized]
        private Dictionary<int, RecognitionObjectProcessingDetail> details;
        /// <summary>
        /// Unlike the run state around it, this field is serialized. GetFieldConfiguration prefers
        /// it over the result set's configuration.
        /// </summary>
        private FieldConfigurationSet fieldConfiguration;
        [NonSerialized]
        private IRecognitionObject parent;

        /// <summary>
        /// Every AddDetail overload returns null and records nothing unless test mode is on, so
        /// callers must accept a null detail, including when passing it on as attachTo.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, Rectangle region, RecognitionObjectProcessingDetail attachTo, int pageIndex)
        {
            return AddDetail(message, "", region, attachTo, pageIndex);
        }

        // The forms without attachTo (here and the defaults below) add the detail to this object's detail root of the current page.
        public RecognitionObjectProcessingDetail AddDetail(string message)
        {
            return AddDetail(message, (RecognitionObjectProcessingDetail)null);
        }

        public RecognitionObjectProcessingDetail AddDetail(string message, Rectangle region)
        {
            return AddDetail(message, region, (RecognitionObjectProcessingDetail)null);
        }

        public RecognitionObjectProcessingDetail AddDetail(string message, System.Drawing.Point point)
        {
            return AddDetail(message, point, (RecognitionObjectProcessingDetail)null);
        }

        /// <summary>
        /// Uses the object's current page; the five-argument form below lets a detail carry another
        /// page number.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, Rectangle region, RecognitionObjectProcessingDetail attachTo)
        {
            return AddDetail(message, "", region, attachTo, this.page);
        }

        /// <summary>
        /// The region is set only when CreateDetailBase returns a detail, which happens only in
        /// test mode with tracing off.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, string name, Rectangle region, RecognitionObjectProcessingDetail attachTo, int page)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, "", attachTo, page);
                if (detail != null)
                    detail.Region = region;
                return detail;
            }
            return null;
        }

        /// <summary>
        /// The outer and inner arrays are rebuilt and each non-null result is cloned via Clone,
        /// while null rows and null entries stay null at the same index. For example, {{r1, null},
        /// null} is stored as {{clone of r1, null}, null}. Later changes to the live results
        /// therefore do not reach the detail, to the extent that Clone copies them.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, valreza.CaptureThis.Common.Recognition.RecognitionResult[][] resultsArray, RecognitionObjectProcessingDetail attachTo = null)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, "", attachTo);
                if (detail != null)
                {
                    if (resultsArray != null)
                    {
                        var temp = new valreza.CaptureThis.Common.Recognition.RecognitionResult[resultsArray.Length][];
                        int i = 0;
                        foreach (var r1 in resultsArray)
                        {
                            if (r1 != null)
                            {
                                var temp2 = new valreza.CaptureThis.Common.Recognition.RecognitionResult[r1.Length];
                                for (int a = 0; a < r1.Length; a++)
                                {
                                    var r = r1[a];
                                    if (r != null)
                                        temp2[a] = (valreza.CaptureThis.Common.Recognition.RecognitionResult)r.Clone();
                                }
                                temp[i] = temp2;
                            }
                            // i also advances for null rows, keeping row positions aligned with
                            // the input.
                            i++;
                        }
                        detail.ResultsArray = temp;
                    }
                }
                return detail;
            }
            return null;
        }

        /// <summary>
        /// Stores the region dictionary itself, not a copy, so later edits to it show up in the
        /// detail.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, string name, Dictionary<string, Rectangle> regions, RecognitionObjectProcessingDetail attachTo = null)
        {
            return AddDetail(message, name, regions, attachTo, this.page);
        }

        public RecognitionObjectProcessingDetail AddDetail(string message, string name, Dictionary<string, Rectangle> regions, RecognitionObjectProcessingDetail attachTo, int page)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, name, attachTo, page);
                if (detail != null)
                    detail.Regions = regions;
                return detail;
            }
            return null;
        }

        /// <summary>
        /// Stores the dictionary reference without copying; the empty name lets PrepareDetail fall
        /// back to the step's ItemName.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, Dictionary<string, string[]> dict, RecognitionObjectProcessingDetail attachTo = null)
        {
            return AddDetail(message, dict, "", attachTo);
        }

        public RecognitionObjectProcessingDetail AddDetail(string message, Dictionary<string, string[]> dict, string name, RecognitionObjectProcessingDetail attachTo)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, name, attachTo);
                if (detail != null)
                    detail.Dict = dict;
                return detail;
            }
            return null;
        }

        /// <summary>
        /// Logs a line-item table together with the page's recognized words. The table is cloned
        /// and must not be null, and the reader must not be null either, though reader.Words may
        /// be, in which case no items are stored. A child detail titled "Recognized words" is
        /// attached under the new detail, while the filtered words are stored on the new detail
        /// itself.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, RecognitionObjectProcessingDetail attachTo, LineItemDataTable table, int page, AF.Common.PageOcr.SinglePageResultReader reader)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, "", attachTo, page);
                if (detail == null)
                    return null;
                detail.Table = (LineItemDataTable)table.Clone();
                var items = CreateDetailBase("Recognized words", "", detail, page);
                if (reader.Words != null)
                {
                    // Only words flagged Recognized are kept, for example those PrepareForAnalyze
                    // marked from earlier results.
                    detail.Items = reader.Words.Where(v => v.Recognized).ToArray();
                }
                return detail;
            }
            return null;
        }

        public RecognitionObjectProcessingDetail AddDetail(string message, RecognitionObjectProcessingDetail attachTo, int page)
        {
            return AddDetail(message, "", attachTo, page);
        }

        public RecognitionObjectProcessingDetail AddDetail(string message, RecognitionObjectProcessingDetail attachTo)
        {
            return AddDetail(message, "", attachTo);
        }

        /// <summary>
        /// Keeps the array reference as given; unlike the jagged-array and single-result overloads,
        /// it does not clone.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, valreza.CaptureThis.Common.Recognition.RecognitionResult[] results, RecognitionObjectProcessingDetail attachTo = null)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, "", attachTo);

                if (detail != null)
                    detail.Results = results;

                return detail;
            }
            return null;
        }

        public RecognitionObjectProcessingDetail AddDetail(string message, AF.Common.PageOcr.OcrItem[] items, RecognitionObjectProcessingDetail attachTo, int page)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, "", attachTo, page);
                if (detail != null)
                    detail.Items = items;
                return detail;
            }
            return null;
        }

        /// <summary>
        /// The sequence is materialised with ToArray at this moment. A deferred LINQ query is
        /// therefore evaluated once here, and later changes to its source are not reflected; items
        /// must not be null.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, System.Collections.Generic.IEnumerable<AF.Common.PageOcr.OcrItem> items, RecognitionObjectProcessingDetail attachTo = null)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, "", attachTo);
                if (detail != null)
                    detail.Items = items.ToArray();
                return detail;
            }
            return null;
        }

        public RecognitionObjectProcessingDetail AddDetail(string message, AF.Common.PageOcr.OcrItem[] items, RecognitionObjectProcessingDetail attachTo = null)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, "", attachTo);
                if (detail != null)
                    detail.Items = items;
                return detail;
            }
            return null;
        }

        /// <summary>
        /// The item is cloned with Clone(false), and a null item yields a detail without an Item.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, AF.Common.PageOcr.OcrItem item, RecognitionObjectProcessingDetail attachTo = null)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, "", attachTo);
                if (detail != null)
                {
                    if (item != null)
                    {
                        detail.Item = item.Clone(false);
                    }
                }
                return detail;
            }
            return null;
        }

        /// <summary>
        /// The result is cloned so that the detail records its state at this moment; a null result
        /// still produces a detail that carries only the message.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, valreza.CaptureThis.Common.Recognition.RecognitionResult result, RecognitionObjectProcessingDetail attachTo, int page)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, "", attachTo, page);
                if (detail != null)
                {
                    if (result != null)
                    {
                        detail.Result = (valreza.CaptureThis.Common.Recognition.RecognitionResult)result.Clone();
                    }
                }
                return detail;
            }
            return null;
        }

        public RecognitionObjectProcessingDetail AddDetail(string message, valreza.CaptureThis.Common.Recognition.RecognitionResult result, RecognitionObjectProcessingDetail attachTo = null)
        {
            return AddDetail(message, result, attachTo, this.page);
        }

        /// <summary>
        /// Records a single point; the page is the current one.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, System.Drawing.Point point, RecognitionObjectProcessingDetail attachTo)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, "", attachTo);
                if (detail != null)
                    detail.Point = point;
                return detail;
            }
            return null;
        }

        /// <summary>
        /// Bare detail with a name, which later calls can pass as attachTo to nest their own
        /// details under it.
        /// </summary>
        public RecognitionObjectProcessingDetail AddDetail(string message, string name, RecognitionObjectProcessingDetail attachTo, int page)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, name, attachTo, page);
                return detail;
            }
            return null;
        }

        public RecognitionObjectProcessingDetail AddDetail(string message, string name, RecognitionObjectProcessingDetail attachTo = null)
        {
            if (testmode)
            {
                var detail = CreateDetailBase(message, name, attachTo);
                return detail;
            }
            return null;
        }

        /// <summary>
        /// Fills the common fields of a new detail: this object's identifier as a string, its
        /// runtime type, the current time, the message and the page. When the name is empty and
        /// this object is an IRecognitionStep, the step's ItemName becomes the detail's name.
        /// </summary>
        private void PrepareDetail(RecognitionObjectProcessingDetail detail, string message, string name, int page)
        {
            if (detail == null)
                return;
            detail.Identifier = identifier.ToString();
            detail.ItemType = GetType();
            detail.Time = DateTime.Now;
            detail.Message = message;
            detail.Page = page;
            if (this is IRecognitionStep && string.IsNullOrEmpty(name))
            {
                detail.Name = (this as IRecognitionStep).ItemName;
            }
        }

        private RecognitionObjectProcessingDetail CreateDetailBase(string message, string name, RecognitionObjectProcessingDetail attachTo)
        {
            return this.CreateDetailBase(message, name, attachTo, this.page);
        }

        private RecognitionObjectProcessingDetail CreateDetailBase(string message, string name, RecognitionObjectProcessingDetail attachTo, int page)
        {
            // Tracing takes precedence. With Trace on, the message may be written out (if Details
            // is among the options), but no detail is created and null is returned.
            if (trace)
            {
                if ((this.traceOptions & valreza.Recognition.Logging.TraceOptions.Details) == valreza.Recognition.Logging.TraceOptions.Details)
                {
                    WriteTrace(message);
                }
            }
            // Details are only built in test mode with tracing off.
            if (Testmode && !trace)
            {
                // Page 0 stands for the current page.
                if (page == 0)
                    page = this.page;
                // On first use this creates the root for the current page and links it into the
                // parent's root for the same page. The parent's Details must already hold that
                // page key, because the dictionary indexer throws KeyNotFoundException otherwise;
                // PreSetRecognitionObjects creates that key.
                if (details == null)
                {
                    details = new Dictionary<int, RecognitionObjectProcessingDetail>();
                    details.Add(this.page, new RecognitionObjectProcessingDetail());
                    details[this.page].Page = this.page;
                    details[this.page].Time = DateTime.Now;
                    if (parent != null && parent.Details != null)
                    {
                        parent.Details[this.page].Details.Add(details[this.page]);
                    }
                }
                var detail = new RecognitionObjectProcessingDetail();
                detail.Page = page;
                PrepareDetail(detail, message, name, page);
                // With attachTo, the detail nests under that node; otherwise it goes under the
                // root of this.page, not under the root of the page argument. For example, with
                // Page = 1, an AddDetail call for page 3 without attachTo files a detail whose
                // Page is 3 under root 1.
                if (attachTo != null)
                {
                    attachTo.Details.Add(detail);
                }
                else
                {
                    // Creates a root when Page has changed since the dictionary was built. Unlike
                    // the first-use path, this new root is not linked into the parent.
                    if (!details.ContainsKey(this.page))
                    {
                        details.Add(this.page, new RecognitionObjectProcessingDetail());
                        details[this.page].Page = this.page;
                        details[this.page].Time = DateTime.Now;
                    }
                    details[this.page].Details.Add(detail);
                }
                return detail;

            }
            return null;
        }

        public Dictionary<int, RecognitionObjectProcessingDetail> Details
        {
            get
            {
                return details;
            }
            set
            {
                details = value;
            }
        }

        public FieldConfigurationSet FieldConfiguration
        {
            get { return fieldConfiguration; }
            set { fieldConfiguration = value; }
        }

        /// <summary>
        /// Tries the array names in order and returns at the first name that yields anything. For
        /// each name it takes the first matching result from every pre-recognized array, then adds
        /// the result set's multi results for the current page. For example, for {"A", "B"}, where
        /// A finds nothing and B finds two results, the two B results are returned. Null comes back
        /// for a null or empty name list, or when no name yields a result.
        /// </summary>
        public List<valreza.CaptureThis.Common.Recognition.RecognitionResult> GetMultiRecognitionResults(string[] arrayNames)
        {
            if (arrayNames == null || arrayNames.Length == 0)
                return null;

            var temp = new List<valreza.CaptureThis.Common.Recognition.RecognitionResult>();
            foreach (var arrayName in arrayNames)
            {
                if (PreReconizedResults != null && PreReconizedResults.Count > 0)
                {
                    foreach (var rs in PreReconizedResults)
                    {
                        if(rs.Where(c => c.ArrayName == arrayName).Any())
                        {
                            temp.Add(rs.Where(c => c.ArrayName == arrayName).ElementAt(0));
                        }
                    }
                }
                var temp2 = this._results.GetMultiResults(arrayName, this.page);
                if (temp2 != null)
                {
                    temp.AddRange(temp2);
                }
                // Because the method returns as soon as the list is non-empty, the list is still
                // empty whenever the next name is tried, so results of different names are never
                // mixed.
                if(temp.Count > 0)
                {
                    return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// Single-name form that always returns a list, possibly empty. Pre-recognized hits (at
        /// most one per array, the first match) come before the result set's hits for the current
        /// page.
        /// </summary>
        public List<valreza.CaptureThis.Common.Recognition.RecognitionResult> GetMultiRecognitionResults(string arrayName)
        {
            var results2 = new List<valreza.CaptureThis.Common.Recognition.RecognitionResult>();
            if (PreReconizedResults != null && PreReconizedResults.Count > 0)
            {
                foreach (var rs in PreReconizedResults)
                {
                    if(rs.Where(c => c.ArrayName == arrayName).Any())
                    {
                        results2.Add(rs.Where(c => c.ArrayName == arrayName).ElementAt(0));
                    }
                }
            }
            results2.AddRange(_results.GetMultiResults(arrayName, page));
            return results2;
        }

        /// <summary>
        /// Falls back to a page-by-page search when the usual lookup finds nothing. Pages 1 up to
        /// the number of OCR pages are asked in order, and the first hit wins. Without OCR results
        /// the fallback is skipped and null is returned.
        /// </summary>
        public valreza.CaptureThis.Common.Recognition.RecognitionResult GetRecognitionResultCheckEachPage(string name)
        {
            var result = GetRecognitionResult(name);
            if (result != null)
                return result;
            if (ocrResults != null && ocrResults.OcrPages != null)
            {
                for (int i = 0; i < ocrResults.OcrPages.Count; i++)
                {
                    result = _results.GetResult(name, i + 1);
                    if (result != null)
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Pre-recognized results win over the result set. The arrays are scanned in list order,
        /// and the first array that contains the name supplies its first matching entry. Only then
        /// is the result set asked for the current page. The method is virtual, so subclasses can
        /// change where results come from.
        /// </summary>
        public virtual valreza.CaptureThis.Common.Recognition.RecognitionResult GetRecognitionResult(string name)
        {
            valreza.CaptureThis.Common.Recognition.RecognitionResult result = null;
            if (PreReconizedResults != null && PreReconizedResults.Count > 0)
            {
                foreach (var rs in PreReconizedResults)
                {
                    if(rs.Where(c => c.ItemName == name).Any())
                    {
                        result = rs.Where(c => c.ItemName == name).ElementAt(0);
                        break;
                    }
                }
            }
            if (result == null)
            {
                result = Results.GetResult(name, this.Page);
            }
            return result;
        }

        /// <summary>
        /// Walks up the Parent chain starting at o and returns the first object whose runtime type
        /// is exactly ScriptProcessor; a subclass of it would not match. Null comes back when the
        /// chain ends first.
        /// </summary>
        private ScriptProcessor FindParentScriptProcessor(IRecognitionObject o)
        {
            if (o == null)
                return null;

            if (o.GetType() == typeof(ScriptProcessor))
                return o as ScriptProcessor;

            if (o.Parent == null)
                return null;

            return FindParentScriptProcessor(o.Parent);
        }

        /// <summary>
        /// Like FindParentScriptProcessor, but skips processors flagged IsSubScript and returns the
        /// nearest ancestor processor that is not a sub-script. For example, a chain of field, then
        /// sub-script processor, then main processor returns the main processor.
        /// </summary>
        private ScriptProcessor FindMainScriptProcessor(IRecognitionObject o)
        {
            if (o == null)
                return null;

            if (o.GetType() == typeof(ScriptProcessor))
                if (!((o as ScriptProcessor).IsSubScript))
                {
                    return o as ScriptProcessor;
                }

            if (o.Parent == null)
                return null;

            return FindMainScriptProcessor(o.Parent);
        }

        /// <summary>
        /// Both public finders start at the parent, so this object itself is never returned even if
        /// it is a ScriptProcessor; without a parent they return null.
        /// </summary>
        public ScriptProcessor FindMainScriptProcessor()
        {
            if (parent == null)
                return null;
            return FindMainScriptProcessor(parent);
        }

        public ScriptProcessor FindParentScriptProcessor()
        {
            if (parent == null)
                return null;
            return FindParentScriptProcessor(parent);
        }

        /// <summary>
        /// Removes a named result for the current page from the shared result set and from the
        /// final results of the nearest ScriptProcessor ancestor. In the final results, matching
        /// entries are set to not recognized and their slots are set to null. The arrays keep their
        /// length, so readers must skip null entries.
        /// </summary>
        public void RemoveRecognitionResult(string name)
        {
            if (_results != null)
                _results.RemoveResult(name, page);
            var sp = FindParentScriptProcessor();
            if (sp != null && sp.FinalResults != null)
            {
                foreach (var rs in sp.FinalResults)
                {
                    if (rs != null)
                    {
                        for (int x = 0; x < rs.Length; x++)
                        {
                            var r = rs[x];
                            if (r != null)
                            {
                                if (r.Page == page)
                                {
                                    if (r.ItemName == name)
                                    {
                                        r.Recognized = false;
                                        rs[x] = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Builds a result marked as coming from the InputScreen source, stamped with the current
        /// page and this object's identifier. This form links the OCR item but sets no Region.
        /// </summary>
        public valreza.CaptureThis.Common.Recognition.RecognitionResult CreateRecognitionResult(string text, string fieldname, valreza.CaptureThis.Common.Recognition.RecognitionType recognitiontype, AF.Common.PageOcr.OcrItem innerItem)
        {
            var result = new valreza.CaptureThis.Common.Recognition.RecognitionResult(valreza.CaptureThis.Common.Recognition.RecognitionSource.InputScreen);
            result.LinkedOcrItem = innerItem;
            result.RecognitionType = recognitiontype;
            
            result.ItemName = fieldname;
            result.Page = this.page;
            result.Identifier = this.identifier;
            result.Text = text;

            return result;
        }

        /// <summary>
        /// This form sets the region but links no OCR item; the recognition type defaults to
        /// Unknown.
        /// </summary>
        public valreza.CaptureThis.Common.Recognition.RecognitionResult CreateRecognitionResult(string text, Rectangle region, string fieldname, valreza.CaptureThis.Common.Recognition.RecognitionType recognitiontype = valreza.CaptureThis.Common.Recognition.RecognitionType.Unknown)
        {
            var result = new valreza.CaptureThis.Common.Recognition.RecognitionResult(valreza.CaptureThis.Common.Recognition.RecognitionSource.InputScreen);
            result.Text = text;
            result.Region = region;
            result.RecognitionType = recognitiontype;
            result.ItemName = fieldname;
            result.Page = this.page;
            result.Identifier = this.identifier;
            return result;
        }

        /// <summary>
        /// Recursively checks whether o is, or contains among its recognition steps at any depth, a
        /// field with the given ItemName. Only objects whose exact runtime type is RecognitionField
        /// count as fields. Nesting is followed only through objects that implement the interface
        /// found by the name IRecognitionStep.
        /// </summary>
        internal bool ContainsField(string field, RecognitionObjectBase o)
        {
            if (o.GetType() == typeof(RecognitionField))
            {
                if ((o as RecognitionField).ItemName == field)
                    return true;
            }

            if (o.GetType().GetInterface("IRecognitionStep") != null)
            {
                foreach (var s in (o as IRecognitionStep).RecognitionSteps)
                {
                    var temp = ContainsField(field, s as RecognitionObjectBase);
                    if (temp)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the direct recognition steps of o that contain the field somewhere below them;
        /// the steps themselves are returned, not the field. Null comes back for a null o, and an
        /// empty list when o is not a step or nothing matches. Steps that do not derive from
        /// RecognitionObjectBase are skipped.
        /// </summary>
        public List<IRecognitionObject> GetRecognitionObjects(object o, string fieldName)
        {
            if (o == null)
                return null;

            List<IRecognitionObject> results = new List<IRecognitionObject>();

            if (o.GetType().GetInterface("IRecognitionStep") != null)
            {
                foreach (var s in (o as IRecognitionStep).RecognitionSteps)
                {
                    if(s is RecognitionObjectBase)
                    {
                        if ((s as RecognitionObjectBase).ContainsField(fieldName, s as RecognitionObjectBase))
                        {
                            results.Add((IRecognitionObject)s);
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Does nothing here; because it is virtual, derived types can supply their own analysis.
        /// </summary>
        public virtual void Analyze(Dictionary<string, AF.Common.PageOcr.OcrItem> SelectedItems, ScriptAnalyzeResult AnalyzeResult, int Page)
        {
        }

        /// <summary>
        /// Depth-first search for the object whose Identifier string equals identifier. The
        /// candidate itself is checked first. For steps, Condition, Improvement, Validation, the
        /// recognition steps and the line-item steps follow, then the type-specific children. The
        /// comparison uses Guid.ToString(), the lowercase hyphenated form, so an identifier in
        /// another format or case is not found. Objects with an empty Guid are never matched.
        /// </summary>
        public IRecognitionObject GetRecognitionObject(object o, string identifier)
        {
            if (o == null)
                return null;

            IRecognitionObject result = null;

            if ((o is IRecognitionObject) && (o as IRecognitionObject).Identifier != null && (o as IRecognitionObject).Identifier != Guid.Empty)
            {
                if ((o as IRecognitionObject).Identifier.ToString() == identifier)
                {
                    return o as IRecognitionObject;
                }
            }

            if (o.GetType().GetInterface("IRecognitionStep") != null)
            {
                result = GetRecognitionObject((o as IRecognitionStep).Condition, identifier);
                if (result != null)
                    return result;
                result = GetRecognitionObject((o as IRecognitionStep).Improvement, identifier);
                if (result != null)
                    return result;
                result = GetRecognitionObject((o as IRecognitionStep).Validation, identifier);
                if (result != null)
                    return result;
                foreach (var r in (o as IRecognitionStep).RecognitionSteps)
                {
                    result = GetRecognitionObject(r, identifier);
                    if (result != null)
                        return result;
                }

                foreach (var r in (o as IRecognitionStep).LineitemSteps)
                {
                    result = GetRecognitionObject(r, identifier);
                    if (result != null)
                        return result;
                }
            }

            // These branches test the exact runtime type, so subclasses of these types are
            // searched only through the interface-based branches.
            if (o.GetType() == typeof(RecognitionGroup))
            {
                result = GetRecognitionObject((o as RecognitionGroup).ResultSorter, identifier);
                if (result != null)
                    return result;
                if ((o as RecognitionGroup).Rules != null)
                {
                    foreach (var r in (o as RecognitionGroup).Rules)
                    {
                        result = GetRecognitionObject(r, identifier);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }

            if (o.GetType() == typeof(AnalyzingGroup))
            {
                result = GetRecognitionObject((o as AnalyzingGroup).Analyzer, identifier);
                if (result != null)
                    return result;
            }

            if (o.GetType() == typeof(RecognitionField))
            {
                result = GetRecognitionObject((o as RecognitionField).RegionCreator, identifier);
                if (result != null)
                    return result;
                result = GetRecognitionObject((o as RecognitionField).FieldValidator, identifier);
                if (result != null)
                    return result;
                result = GetRecognitionObject((o as RecognitionField).PreCorrection, identifier);
                if (result != null)
                    return result;
            }

            if (o.GetType() == typeof(RecognitionStepProcessor))
            {
                result = GetRecognitionObject((o as RecognitionStepProcessor).ResultSorter, identifier);
                if (result != null)
                    return result;
            }

            if (o.GetType() == typeof(RecognitionStepProcessor))
            {
                result = GetRecognitionObject((o as RecognitionStepProcessor).ResultSorter, identifier);
                if (result != null)
                    return result;
            }

            if (o.GetType() == typeof(CodeGroup))
            {
                result = GetRecognitionObject((o as CodeGroup).Analyzer, identifier);
                if (result != null)
                    return result;
                result = GetRecognitionObject((o as CodeGroup).RegionCreator, identifier);
                if(result != null)
                    return result;
            }

            // Validators are matched through the interface found by name, so the PreCorrection of
            // any implementing type is searched.
            if (o.GetType().GetInterface("IFieldValidator") != null)
            {
                result = GetRecognitionObject((o as IFieldValidator).PreCorrection, identifier);
                if (result != null)
                    return result;
            }
            return null;
        }

        #region "Props"

        [AF.Common.Attributes.SerializeToScript]
        public Guid Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        /// <summary>
        /// Off by default, and PreSetRecognitionObjects copies it from the parent. Together with
        /// Trace off, it turns on detail recording and state snapshots, and it keeps
        /// PostSetRecognitionObjects from releasing the run references.
        /// </summary>
        private bool testmode = false;
        [Browsable(false)]
        public virtual bool Testmode
        {
            get { return testmode; }
            set { testmode = value; }
        }

        [Browsable(false)]
        public IRecognitionObject Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// 1-based page number, 1 by default. PrepareForAnalyze indexes OcrPages with page - 1, and
        /// CreateDetailBase reads 0 as the current page.
        /// </summary>
        [NonSerialized]
        private int page = 1;
        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// 0 until set. It is restored from the state snapshot in PrepareForAnalyze and written
        /// back to the parent in PostSetRecognitionObjects, so a child can pass a changed LCID
        /// upward.
        /// </summary>
        [NonSerialized]
        private int lcid = 0;
        [Browsable(false)]
        public int LCID
        {
            get { return lcid; }
            set { lcid = value; }
        }

        /// <summary>
        /// Result arrays recognized before this run; every result lookup consults them before the
        /// result set.
        /// </summary>
        [NonSerialized]
        private List<valreza.CaptureThis.Common.Recognition.RecognitionResult[]> preReconizedResults = null;
        [Browsable(false)]
        public List<valreza.CaptureThis.Common.Recognition.RecognitionResult[]> PreReconizedResults
        {
            get { return preReconizedResults; }
            set { preReconizedResults = value; }
        }

        /// <summary>
        /// Serialized to the script and shown in property editors, unlike the hidden run-state
        /// properties around it.
        /// </summary>
        private bool setPreRecognizedResults = false;
        [Browsable(true)]
        [AF.Common.Attributes.SerializeToScript]
        public virtual bool SetPreRecognizedResults
        {
            get { return setPreRecognizedResults; }
            set { setPreRecognizedResults = value; }
        }

        /// <summary>
        /// Protected so derived types can read the OCR pages directly; PrepareForAnalyze calls
        /// Reinit on it.
        /// </summary>
        [NonSerialized]
        protected AF.Common.PageOcr.MultiPageResultReader ocrResults = null;
        [Browsable(false)]
        public virtual AF.Common.PageOcr.MultiPageResultReader OcrResults
        {
            get { return ocrResults; }
            set { ocrResults = value; }
        }

        /// <summary>
        /// Each instance starts with its own empty set, but PreSetRecognitionObjects replaces it
        /// with the parent's, so results written by a child land in the shared set. CleanUp and
        /// PostSetRecognitionObjects set it to null, after which lookups through it cannot be used.
        /// </summary>
        [NonSerialized]
        protected RecognitionResultSet _results = new RecognitionResultSet();
        public RecognitionResultSet Results
        {
            get { return _results; }
            set { _results = value; }
        }

        [NonSerialized]
        private ImageDimension dimension = null;
        [Browsable(false)]
        public ImageDimension Dimension
        {
            get { return dimension; }
            set { dimension = value; }
        }

        /// <summary>
        /// Serialized, untyped list of connections; GetDataConnection picks out the
        /// IScriptDataConnection entries.
        /// </summary>
        private object[] dataConnections = null;
        [Browsable(false)]
        public object[] DataConnections
        {
            get { return dataConnections; }
            set { dataConnections = value; }
        }

        /// <summary>
        /// Linear search that returns the first IScriptDataConnection whose Identifier matches.
        /// Null entries and other types are ignored, and null comes back when the list is empty or
        /// nothing matches.
        /// </summary>
        public valreza.Core.DataConnection.IScriptDataConnection GetDataConnection(Guid connectionIdentifier)
        {
            if (dataConnections == null || dataConnections.Length == 0)
                return null;
            foreach (var d in dataConnections)
            {
                if(d != null && d is valreza.Core.DataConnection.IScriptDataConnection)
                {
                    if((d as valreza.Core.DataConnection.IScriptDataConnection).Identifier == connectionIdentifier)
                    {
                        return d as valreza.Core.DataConnection.IScriptDataConnection;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the run references to null. Configuration, script path, OCR file name, details and
        /// the state container are left as they are. Virtual, so derived types can clear more.
        /// </summary>
        public virtual void CleanUp()
        {
            dimension = null;
            ocrResults = null;
            preReconizedResults = null;
            _results = null;
            parent = null;
        }

        private string scriptpath;
        public string Scriptpath
        {
            get { return scriptpath; }
            set { scriptpath = value; }
        }

        /// <summary>
        /// Passed to the exception delegate and copied from the parent; neither CleanUp nor
        /// PostSetRecognitionObjects clears it.
        /// </summary>
        private string ocrFile;
        public string OcrFile
        {
            get { return ocrFile; }
            set { ocrFile = value; }
        }

        /// <summary>
        /// Takes over the run context from the parent before this object runs. The shared result
        /// set, OCR data, keyword analyzers and details link then point at the parent's objects.
        /// Testmode and Page go through their properties, the rest through fields. Always returns
        /// true.
        /// </summary>
        public virtual bool PreSetRecognitionObjects(IRecognitionObject parent)
        {
            classificationResult = parent.ClassificationResult;
            pageResult = parent.PageResult;
            configuration = parent.Configuration;
            scriptpath = parent.Scriptpath;
            dataConnections = parent.DataConnections;
            _results = parent.Results;
            Testmode = parent.Testmode;
            this.parent = parent;
            ocrResults = parent.OcrResults;
            dimension = parent.Dimension;
            preReconizedResults = parent.PreReconizedResults;
            lcid = parent.LCID;
            this.Page = parent.Page;
            fieldConfiguration = parent.FieldConfiguration;
            keywordAnalyzer = parent.KeywordAnalyzer;
            trace = parent.Trace;
            traceOptions = parent.TraceOptions;
            ocrFile = parent.OcrFile;
            // In test mode without tracing, a fresh detail root replaces any old one for the page
            // and is linked into the parent's root for that page, which is created if missing. The
            // current result set, pre-recognized results and LCID are then snapshotted for
            // PrepareForAnalyze. Calling this twice for one page links a second root into the
            // parent.
            if (testmode && !(trace))
            {
                if (details == null)
                {
                    details = new Dictionary<int, RecognitionObjectProcessingDetail>();
                }
                if (details.ContainsKey(page))
                {
                    details[page] = new RecognitionObjectProcessingDetail();
                }
                else
                {
                    details.Add(page, new RecognitionObjectProcessingDetail());
                }
                PrepareDetail(details[page], "", "", page);
                if (parent != null)
                {
                    if (parent.Details == null)
                        parent.Details = new Dictionary<int, RecognitionObjectProcessingDetail>();
                    if (!parent.Details.ContainsKey(page))
                        this.parent.Details.Add(page, new RecognitionObjectProcessingDetail());
                    if (parent.Details.ContainsKey(page))
                    {
                        parent.Details[page].Details.Add(details[page]);
                    }
                }
                if (!trace)
                {
                    stateContainer = new RecognitionObjectStateContainer();
                    stateContainer.SetState(page, _results, preReconizedResults, lcid);
                }
            }
            return true;
        }

        /// <summary>
        /// Runs after this object: the LCID always flows back to the parent. Outside test mode, or
        /// while tracing, the references taken in PreSetRecognitionObjects are dropped. In test
        /// mode they stay available, for example for PrepareForAnalyze. Always returns true.
        /// </summary>
        public virtual bool PostSetRecognitionObjects(IRecognitionObject parent)
        {
            parent.LCID = this.lcid;
            if (!this.Testmode || trace)
            {
                this._results = null;
                this.ocrResults = null;
                this.dimension = null;
                this.parent = null;
                this.preReconizedResults = null;
                this.classificationResult = null;
                this.pageResult = null;
            }
            return true;
        }

        /// <summary>
        /// Taken from the parent and dropped in PostSetRecognitionObjects outside test mode or
        /// while tracing.
        /// </summary>
        [NonSerialized]
        private valreza.CaptureThis.Common.Classification.IClassificationPageResult pageResult;
        public valreza.CaptureThis.Common.Classification.IClassificationPageResult PageResult
        {
            get
            {
                return pageResult;
            }
            set
            {
                pageResult = value;
            }
        }
        /// <summary>
        /// Source for both GetClassificationDoctype overloads; when it is null, both return null.
        /// </summary>
        [NonSerialized]
        private valreza.CaptureThis.Common.Classification.IClassificationResult classificationResult;
        public valreza.CaptureThis.Common.Classification.IClassificationResult ClassificationResult
        {
            get
            {
                return classificationResult;
            }
            set
            {
                classificationResult = value;
            }
        }

        /// <summary>
        /// Shows the script path, which is null if none was set.
        /// </summary>
        public override string ToString()
        {
            return scriptpath;
        }

        #endregion
    }
}
