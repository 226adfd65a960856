/*
 * Recognizes a field that can hold one value per page region. For each rectangle from a
 * configurable region creator, it gathers the OCR items lying fully inside, matches them against
 * keyword files, other fields' contents or a field validator, and collects the hits as indexed
 * multi-field results. Process drives the whole path, and GetFieldCandidates fills the shared
 * candidates array, so it must run first for each region. The keyword queries, getKeywordFormField
 * and the validator loop then read that array. Hits for one region gather in the shared
 * fieldResults list, are pruned by CheckBadKeywords when a bad keyword file is set, and are then
 * either narrowed by the result sorter or added as a whole to finalResult.
 */
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.Recognition.Attributes;
using valreza.Recognition.Regions;
using valreza.Recognition.ResultSorter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Recognition.RuleProvider;
using valreza.CaptureThis.Common.Validation;
using System.Diagnostics;

namespace valreza.Recognition
{
    /// <summary>
    /// Stellt ein Objekt mit einer oder mehreren Beschreibungen von Positionen eines Wortes bzw. einer Wortgruppe zum ermitteln des
    /// Inhaltes, also eine Felderkennung dar.
    /// </summary>
    [Serializable()]
    public class RecognitionMultiField : RecognitionBase, ICloneable
    {
        /// <summary>
        /// Defaults to true, so items already flagged as Recognized are left out of the candidates
        /// unless this is switched off.
        /// </summary>
        private bool ignoreRecognizedFields = true;
        /// <summary>
        /// Filled by GetFieldCandidates for the region being processed. The keyword queries,
        /// getKeywordFormField and the validator loop all read it afterwards.
        /// </summary>
        [ShowTestResults("Candidates")]
        private OcrItem[] candidates;
        /// <summary>
        /// Defaults to ShortGroup. GetFieldCandidates maps LongGroup and ShortGroup to the matching
        /// OCR collections, and any other value to single words.
        /// </summary>
        WordType wordType = WordType.ShortGroup;
        /// <summary>
        /// Legt fest, welche OCR Ergebnisse beim suchen der Feldinhalte verwendet werden sollen.
        /// </summary>
        [SerializeToScript(typeof(WordType))]
        public WordType Wordtype
        {
            get { return wordType; }
            set { wordType = value; }
        }
        /// <summary>
        /// When true, Process uses QueryOriginalSoundex instead of the soundex-Levenshtein query,
        /// and the flag is also passed to the field validator.
        /// </summary>
        private bool isLinkField = false;
        [SerializeToScript]
        [Browsable(true)]
        /// <summary>
        /// Given field value should be recognized as link to other field values
        /// </summary>
        public bool IsLinkField
        {
            get { return isLinkField; }
            set { isLinkField = value; }
        }

        /// <summary>
        /// Copied onto every result built by addOcrItemToResults.
        /// </summary>
        private string groupName;
        /// <summary>
        /// Hier wird der Name der Gruppe eingestellt.
        /// </summary>
        [Browsable(false)]
        public string Groupname
        {
            get { return groupName; }
            set { groupName = value; }
        }

        /// <summary>
        /// Stored and returned as a plain object without any type check.
        /// </summary>
        private object database = null;
        /// <summary>
        /// Hier wird die Datenbank des Feldes eingestellt.
        /// </summary>
        [Category("Validation"), Description("Hier kann eine Datenbankvalidierung konfiguriert werden."), EditorBrowsable(EditorBrowsableState.Always)]
        [SerializeToScript]
        public object Database
        {
            get
            {
                return this.database;
            }
            set
            {
                this.database = value;
            }
        }

        /// <summary>
        /// Zero means no length limit. The limit applies only to candidates handed to the field
        /// validator in Process.
        /// </summary>
        int maxLenght = 0;
        /// <summary>
        /// Die maximale Länge eines Koordinatenkandidatens, welcher gesucht wuerde.
        /// </summary>
        [SerializeToScript(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "Main", "", "The max lenght of the field (only for fieldvalidators):", 2)]
        public int MaxLenght
        {
            get
            {
                return maxLenght;
            }
            set
            {
                maxLenght = value;
            }
        }

        /// <summary>
        /// Holds the validator only if the assigned object implements IFieldValidator.
        /// </summary>
        IFieldValidator fieldValidator;
        /// <summary>
        /// Hier kann eine Validierung für das Feld eingestellt werden.
        /// </summary>
        [SerializeToScript(true)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object FieldValidator
        {
            get
            {
                return fieldValidator;
            }
            set
            {
                // The as-cast stores null for any object that does not implement IFieldValidator,
                // so Process then skips validation instead of failing.
                fieldValidator = value as IFieldValidator;
            }
        }

        [Category("Validation"), Description("Sollen bereits erkannten Felder ignoriert werden?"), EditorBrowsable(EditorBrowsableState.Always)]
        [SerializeToScript()]
        /// <summary>
        /// Setzt einen Parameter für den Umgang mit bereits erkannten Schlüsselwörtern der aktuellen Seite, um Duplikate zu vermeiden.
        /// </summary>
        public bool IgnoreRecognizedFields
        {
            get { return ignoreRecognizedFields; }
            set { ignoreRecognizedFields = value; }
        }

        /// <summary>
        /// Gibt die gefunden Kandidaten der letzten Anaylse zurück.
        /// </summary>
        [Browsable(false)]
        public OcrItem[] Candidates
        {
            get { return candidates; }
        }

        /// <summary>
        /// Names of other fields whose results on the same page are used as keywords by
        /// getKeywordFormField. Null disables that step.
        /// </summary>
        private string[] searchByFieldContents;
        [Category("Keyword Search"), Description("Der Feldinhalt vom hier ausgewählten Felder wird als Keyword verwendet."), EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [SerializeToScript()]
        [Configurable(ConfigurationType.Fieldname)]
        /// <summary>
        /// Setzt einen Parameter für den Umgang mit dem Inhalt eines vorher gefundenen Feldes mittels FieldRecognition.
        /// </summary>
        public string[] SearchByFieldContents
        {
            get { return searchByFieldContents; }
            set { searchByFieldContents = value; }
        }

        private FieldType fieldType;
        /// <summary>
        /// Hier wird der Feldtyp eingestellt.
        /// </summary>
        [SerializeToScript(typeof(FieldType))]
        public FieldType Fieldtype
        {
            get { return fieldType; }
            set { fieldType = value; }
        }

        /// <summary>
        /// Key into KeywordAnalyzer. When it is empty or not registered there, every keyword query
        /// method returns null and adds nothing.
        /// </summary>
        private string keywordAnalyzerName;
        [Category("Keyword Search"), Description("Hier wird der (kurze) Name der Keyword Datei eingestellt."), EditorBrowsable(EditorBrowsableState.Always)]
        /// <summary>
        /// Gibt den Namen der Datei an, die zum Schlüsselwort suchen verwendet wird.
        /// </summary>
        [Browsable(true)]
        [SerializeToScript(typeof(string))]
        public string KeywordFilename
        {
            get { return keywordAnalyzerName; }
            set { keywordAnalyzerName = value; }
        }

        /// <summary>
        /// Passed to the safe, like, Levenshtein and soundex-Levenshtein queries, both for field
        /// keywords and for bad keywords. The original soundex query does not take it.
        /// </summary>
        private KeywordType keywordType;
        [Category("Keyword Search"), Description("Hier wird eingestellt, ob nach starken oder schwachen Keywords gesucht wuerden soll. Hinweis: Schwache Schlüsselwörter können nur scharf gesucht werden."), EditorBrowsable(EditorBrowsableState.Always)]
        /// <summary>
        /// Gibt an, ob die Schlüsselwörter die gefunden werden sollen, eine Mindestanzahl an weiteren Buchstaben haben müssen.
        /// </summary>
        [Browsable(true)]
        [SerializeToScript()]
        public KeywordType KeywordType
        {
            get { return keywordType; }
            set { keywordType = value; }
        }

        /// <summary>
        /// Used by the safe keyword query, by CheckBadKeywords and by getKeywordFormField to
        /// correct the other field's text before comparing.
        /// </summary>
        internal IPreCorrectionProvider keywordPreCorrection;
        /// <summary>
        /// Hier kann ein KeywordPreCorrectionProvider eingestellt werden um die Keywordsuche zu verbessern
        /// </summary>
        [SerializeToScript(true)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object PreCorrection
        {
            get
            {
                return keywordPreCorrection;
            }
            set
            {
                // A value that is not an IPreCorrectionProvider is stored as null, so queries run
                // without correction.
                keywordPreCorrection = value as IPreCorrectionProvider;
            }
        }

        /// <summary>
        /// A non-empty value makes Process call CheckBadKeywords after collecting hits. This name
        /// must also be a key in KeywordAnalyzer, or the check does nothing.
        /// </summary>
        private string badkeywordfileName;
        [Category("Keyword Search"), Description("Hier wird der (kurze) Name der Keyword Datei eingestellt."), EditorBrowsable(EditorBrowsableState.Always)]
        /// <summary>
        /// Gibt den Namen der Datei an, die zum Schlüsselwort suchen verwendet wird.
        /// </summary>
        [Browsable(true)]
        [SerializeToScript(typeof(string))]
        public string BadKeywordFilename
        {
            get { return badkeywordfileName; }
            set { badkeywordfileName = value; }
        }

        /// <summary>
        /// Flag set. Each step is tested separately with a bitwise AND, so several keyword methods
        /// can run for the same region.
        /// </summary>
        private RecognitionStep keywordRecognitionSteps;
        [Category("Keyword Search"), Description("Hier wird der Typ des Suchalgorithmus eingestellt."), EditorBrowsable(EditorBrowsableState.Always)]
        /// <summary>
        /// Hier wird das Verfahren zum Suchen der Keywords eingestellt.
        /// </summary>
        [Browsable(true)]
        [SerializeToScript(typeof(RecognitionStep))]
        public RecognitionStep KeywordRecognitionSteps
        {
            get { return keywordRecognitionSteps; }
            set { keywordRecognitionSteps = value; }
        }

        /// <summary>
        /// Replaced by SetDefaultRegion at the start of every Process call, so a value assigned
        /// through the Regions property does not survive into processing.
        /// </summary>
        List<Rectangle> regions;
        /// <summary>
        /// Supplies the regions and their array indices. Without it SetDefaultRegion leaves regions
        /// null and Process finds nothing to check.
        /// </summary>
        IRegionCreator regionCreator;
        /// <summary>
        /// Hier kann ein IRegionProvider eingestellt werden.
        /// </summary>
        [SerializeToScript(true)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object RegionCreator
        {
            get
            {
                return regionCreator;
            }
            set
            {
                // Same as-cast pattern: a non-matching object leaves no region creator.
                regionCreator = value as IRegionCreator;
            }
        }

        /// <summary>
        /// Hier können Regionen in welchen das Feld verwendet werden soll eingestellt werden.
        /// </summary>
        public List<Rectangle> Regions
        {
            get { return regions; }
            set { regions = value; }
        }

        /// <summary>
        /// Defaults to true and is copied onto each result built by addOcrItemToResults.
        /// </summary>
        private bool setToRecognized = true;
        [Category("Regions"), Description("Hier kann eine Standard Region für das Feld gesetzt werden."), EditorBrowsable(EditorBrowsableState.Always)]
        /// <summary>
        /// Gibt an ob eine vorhandene Region as recognized makreiert werden sollsp>
        /// </summary>
        [SerializeToScript(typeof(bool))]
        public bool SetToRecognized
        {
            get
            {
                return setToRecognized;
            }
            set
            {
                setToRecognized = value;
            }
        }

        /// <summary>
        ///   Gibt die Konfiguration des Feldes als Zeichenfolge zurück.
        /// </summary>
        public override string ToString()
        {
            // Process also stores this string as the ResultName of the timing record.
            return "RecognitionField " + this.ItemName;
        }

        /// <summary>
        /// Liest Kandidaten in der Region aus.
        /// </summary>
        /// <param name="rect">Der zu pruefende Bereich.</param>
        public void GetFieldCandidates(Rectangle rect)
        {
            // Page is one-based, hence Page - 1. Containment is strict on all four sides, so an
            // item touching the border is left out. For example, with rect (100,100,200,50), an
            // item at X=100 is excluded, while (101,101,50,20), with right edge 151 and bottom
            // 121, is kept.
            if (this.Wordtype == WordType.LongGroup)
            {
                // Adds the !Recognized condition so items already claimed by other fields are not
                // offered again.
                if (this.ignoreRecognizedFields)
                {
                    OcrItem[] results = this.OcrResults.OcrPages[this.Page - 1].LongGroups.Where<OcrItem>(v => v.Region.X > rect.X && v.Region.Y > rect.Y && v.Region.Right < rect.Right && v.Region.Bottom < rect.Bottom && !v.Recognized).ToArray<OcrItem>();
                    // candidates is set before the test-mode return, so normal runs get the array.
                    // Test mode only adds processing details on top.
                    this.candidates = results;
                    if (!this.Testmode)
                        return;
                    if (results == null || results.Length == 0)
                    {
                        this.AddDetail("No results found for the region", (RecognitionObjectProcessingDetail)null);
                        return;
                    }
                    this.AddDetail("candidates (long groups / ignore recognized)", results, (RecognitionObjectProcessingDetail)null);
                }
                else
                {
                    OcrItem[] results = this.OcrResults.OcrPages[this.Page - 1].LongGroups.Where<OcrItem>(v => v.Region.X > rect.X && v.Region.Y > rect.Y && v.Region.Right < rect.Right && v.Region.Bottom < rect.Bottom).ToArray<OcrItem>();
                    this.candidates = results;
                    if (!this.Testmode)
                        return;
                    if (results == null || results.Length == 0)
                    {
                        this.AddDetail("No results found for the region", (RecognitionObjectProcessingDetail)null);
                        return;
                    }
                    this.AddDetail("candidates (long groups / all results)", results, (RecognitionObjectProcessingDetail)null);
                }
            }
            else if (this.Wordtype == WordType.ShortGroup)
            {
                if (this.ignoreRecognizedFields)
                {
                    OcrItem[] result = this.OcrResults.OcrPages[this.Page - 1].ShortGroups.Where<OcrItem>(v => v.Region.X > rect.X && v.Region.Y > rect.Y && v.Region.Right < rect.Right && v.Region.Bottom < rect.Bottom &&
                    !v.Recognized
                    ).ToArray<OcrItem>();
                    this.candidates = result;
                    if (!this.Testmode)
                        return;
                    if (result == null || result.Length == 0)
                    {
                        this.AddDetail("No results found for the region", (RecognitionObjectProcessingDetail)null);
                        return;
                    }
                    this.AddDetail("candidates (short groups / ignore recognized)", result, (RecognitionObjectProcessingDetail)null);
                }
                else
                {
                    OcrItem[] results = this.OcrResults.OcrPages[this.Page - 1].ShortGroups.Where<OcrItem>(v => v.Region.X > rect.X && v.Region.Y > rect.Y && v.Region.Right < rect.Right && v.Region.Bottom < rect.Bottom).ToArray<OcrItem>();
                    this.candidates = results;
                    if (!this.Testmode)
                        return;
                    if (results == null || results.Length == 0)
                    {
                        this.AddDetail("No results found for the region", (RecognitionObjectProcessingDetail)null);
                        return;
                    }
                    this.AddDetail("candidates (short groups / all results)", results, (RecognitionObjectProcessingDetail)null);
                }
            }
            else if (this.ignoreRecognizedFields)
            {
                OcrItem[] result = this.OcrResults.OcrPages[this.Page - 1].Words.Where<OcrItem>(v => v.Region.X > rect.X && v.Region.Y > rect.Y && v.Region.Right < rect.Right && v.Region.Bottom < rect.Bottom && !v.Recognized).ToArray<OcrItem>();
                this.candidates = result;
                if (!this.Testmode)
                    return;
                if (result == null || result.Length == 0)
                {
                    this.AddDetail("No results found for the region", (RecognitionObjectProcessingDetail)null);
                    return;
                }
                this.AddDetail("candidates (word groups / ignore recognized)", result, (RecognitionObjectProcessingDetail)null);
            }
            else
            {
                OcrItem[] results = this.OcrResults.OcrPages[this.Page - 1].Words.Where<OcrItem>(v => v.Region.X > rect.X && v.Region.Y > rect.Y && v.Region.Right < rect.Right && v.Region.Bottom < rect.Bottom).ToArray<OcrItem>();
                this.candidates = results;
                if (!this.Testmode)
                    return;
                if (results == null || results.Length == 0)
                {
                    this.AddDetail("No results found for the region", (RecognitionObjectProcessingDetail)null);
                    return;
                }
                this.AddDetail("candidates (word groups / all results)", results, (RecognitionObjectProcessingDetail)null);
            }
        }

        /// <summary>
        /// Bestimmt die zuletzt, aktuelle Textzeile auf der aktuell zuletzt verarbeiteten Seite in der das in der Datei gefilterte Schlüsselwort mittels Levenshtein steht.
        /// </summary>
        public List<OcrItem> GetLevenstheinKeywords()
        {
            // All five query methods share this guard: an analyzer must exist, a keyword file name
            // must be set and registered. They query the candidates left by the last
            // GetFieldCandidates call. A null return is skipped by addOcrItemsToResults.
            if (this.KeywordAnalyzer != null && !string.IsNullOrEmpty(this.keywordAnalyzerName) && this.KeywordAnalyzer.ContainsKey(this.keywordAnalyzerName))
                return this.KeywordAnalyzer[this.keywordAnalyzerName].QueryLevensthein(this.candidates, this.keywordType);
            return null;
        }

        /// <summary>
        /// Bestimmt die zuletzt, aktuelle Textzeile auf der aktuell zuletzt verarbeiteten Seite in der das in der Datei gefilterte Schlüsselwort steht.
        /// </summary>
        public List<OcrItem> GetLikeKeywords()
        {
            if (this.KeywordAnalyzer != null && !string.IsNullOrEmpty(this.keywordAnalyzerName) && this.KeywordAnalyzer.ContainsKey(this.keywordAnalyzerName))
                return this.KeywordAnalyzer[this.keywordAnalyzerName].QueryLike(this.candidates, this.keywordType);
            return null;
        }

        /// <summary>
        /// Bestimmt die zuletzt, aktuelle Textzeile auf der aktuell zuletzt verarbeiteten Seite in der das in der Datei gefilterte Schlüsselwort steht.
        /// </summary>
        public List<OcrItem> GetSafeKeywords()
        {
            // Only the safe query also receives the pre-correction provider.
            if (this.KeywordAnalyzer != null && !string.IsNullOrEmpty(this.keywordAnalyzerName) && this.KeywordAnalyzer.ContainsKey(this.keywordAnalyzerName))
                return this.KeywordAnalyzer[this.keywordAnalyzerName].QuerySafe(this.candidates, keywordPreCorrection, this.keywordType);
            return null;
        }

        /// <summary>
        /// Bestimmt die zuletzt, aktuelle Textzeile auf der aktuell zuletzt verarbeiteten Seite. Es wird mittels DoubleSoundex und Levenstein gesucht
        /// in der das in der Datei gefilterte Schlüsselwort steht.
        /// </summary>
        public List<OcrItem> GetSoundexKeywords()
        {
            if (this.KeywordAnalyzer != null && !string.IsNullOrEmpty(this.keywordAnalyzerName) && this.KeywordAnalyzer.ContainsKey(this.keywordAnalyzerName))
                return this.KeywordAnalyzer[this.keywordAnalyzerName].QuerySoundexLevensthein(this.candidates, this.keywordType);
            return null;
        }

        /// <summary>
        /// Queries original soundex codes for the candidates, without the keyword type. Process
        /// uses it for link fields.
        /// </summary>
        public List<OcrItem> GetOriginalSoundexKeywords()
        {
            if (this.KeywordAnalyzer != null && !string.IsNullOrEmpty(this.keywordAnalyzerName) && this.KeywordAnalyzer.ContainsKey(this.keywordAnalyzerName))
                return this.KeywordAnalyzer[this.keywordAnalyzerName].QueryOriginalSoundex(this.candidates);
            return null;
        }

        public override int Process(ScriptTimeResult timeResults)
        {
            // The elapsed time and the other timing fields are written to timeResults only when at
            // least one region exists.
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Starts empty on every call. Each region that produced hits adds one array to it.
            this.finalResult = new List<RecognitionResult[]>();
            // Previously recognized results are handed to the region creator first, because
            // SetDefaultRegion calls CreateRegion right after.
            if (this.regionCreator != null)
                this.regionCreator.PreReconizedResults = this.PreReconizedResults;
            List<int> relatedIndices;
            // relatedIndices must hold at least one entry per region, because it is later read
            // with the region's position as index.
            this.SetDefaultRegion(this.regionCreator, out relatedIndices);
            int resultCounter;
            // Without regions the method returns 0 at once: no timing is recorded, Succeed is not
            // set and Improve is not called.
            if (this.regions == null || this.regions.Count == 0)
            {
                if (this.Testmode)
                    this.AddDetail("MultiField: Found no region to check", (RecognitionObjectProcessingDetail)null);
                resultCounter = 0;
            }
            else
            {
                resultCounter = 0;
                foreach (Rectangle region in this.regions)
                {
                    if (this.Testmode)
                        this.AddDetail("MultiField: Checking region", (object)region, (RecognitionObjectProcessingDetail)null);
                    // Both are cleared per region, so hits and candidates from the previous
                    // rectangle cannot leak into this one.
                    this.fieldResults = new List<RecognitionResult>();
                    this.candidates = null;
                    // resultCounter counts the regions. The third region, for example, reads
                    // relatedIndices[2], and that value becomes the ArrayIndex and the item name
                    // suffix of its results.
                    int index = relatedIndices[resultCounter];
                    this.GetFieldCandidates(region);
                    // Runs before the keyword steps, so its hits come first in fieldResults.
                    if (this.searchByFieldContents != null)
                        this.getKeywordFormField();
                    // Each enabled step appends on its own, with fixed confidences: soundex 60,
                    // safe 100, like 70 and Levenshtein 80. A candidate matched by several steps
                    // therefore appears once per step.
                    if (this.KeywordAnalyzer != null && (this.keywordRecognitionSteps & RecognitionStep.SoundexKeywords) == RecognitionStep.SoundexKeywords)
                    {
                        if (!isLinkField)
                        {
                            this.addOcrItemsToResults(this.GetSoundexKeywords(), this.fieldResults, 60, RecognitionType.SoundexKeyword, index);
                        }
                        else
                        {
                            this.addOcrItemsToResults(this.GetOriginalSoundexKeywords(), this.fieldResults, 60, RecognitionType.SoundexKeyword, index);
                        }
                    }
                    if (this.KeywordAnalyzer != null && (this.keywordRecognitionSteps & RecognitionStep.SafeKeywords) == RecognitionStep.SafeKeywords)
                        this.addOcrItemsToResults(this.GetSafeKeywords(), this.fieldResults, 100, RecognitionType.SafeKeyword, index);
                    if (this.KeywordAnalyzer != null && (this.keywordRecognitionSteps & RecognitionStep.LikeKeywords) == RecognitionStep.LikeKeywords)
                        this.addOcrItemsToResults(this.GetLikeKeywords(), this.fieldResults, 70, RecognitionType.LikeKeyword, index);
                    if (this.KeywordAnalyzer != null && (this.keywordRecognitionSteps & RecognitionStep.Levensthein) == RecognitionStep.Levensthein)
                        this.addOcrItemsToResults(this.GetLevenstheinKeywords(), this.fieldResults, 80, RecognitionType.LevenstheinKeyword, index);
                    // The validator is cast to IRecognitionObject so it receives this field before
                    // and after validating the candidates.
                    if (this.fieldValidator != null)
                    {
                        (this.fieldValidator as IRecognitionObject).PreSetRecognitionObjects(this);
                        foreach (OcrItem item in this.candidates)
                        {
                            // With maxLenght 10, for example, an 11-character candidate is never
                            // validated. With 0, every candidate is passed on.
                            if (this.maxLenght == 0 || item.Text.Length <= this.maxLenght)
                            {
                                RecognitionResult recognitionResult = this.fieldValidator.Validate(item, this.ItemName, this.isLinkField);
                                if (recognitionResult != null)
                                {
                                    // Validator results get the identifier, multi-field flag and
                                    // array index here. ArrayName is copied from the result's own
                                    // ItemName, not from this field's name.
                                    recognitionResult.Identifier = this.Identifier;
                                    recognitionResult.MultiField = true;
                                    recognitionResult.ArrayName = recognitionResult.ItemName;
                                    recognitionResult.ArrayIndex = index;
                                    this.fieldResults.Add(recognitionResult);
                                }
                            }
                        }
                        (this.fieldValidator as IRecognitionObject).PostSetRecognitionObjects(this);
                    }
                    // Runs before sorting, so a hit removed for a nearby bad keyword can never be
                    // picked as the region's result.
                    if (!string.IsNullOrEmpty(this.badkeywordfileName))
                        this.CheckBadKeywords();
                    // A region without hits adds nothing, so positions in finalResult need not
                    // match region order. The ArrayIndex stamped on each result keeps the link.
                    if (this.fieldResults.Count != 0)
                    {
                        // With a sorter, each hit is wrapped as a one-element group and only the
                        // first element of the first sorted group is kept, so at most one result
                        // per region. Without one, all hits of the region go in as one array.
                        if (this.resultSorter != null)
                        {
                            this.resultSorter.PreSetRecognitionObjects(this);
                            IEnumerable<RecognitionResult[]> resultGroups = this.fieldResults.Select<RecognitionResult, RecognitionResult[]>(v => new RecognitionResult[1] { v });
                            RecognitionResult[][] sortedResults = this.resultSorter.SortResults(resultGroups.ToArray());
                            this.resultSorter.PostSetRecognitionObjects(this);
                            if (sortedResults != null && sortedResults.Length != 0)
                                this.finalResult.Add(new RecognitionResult[1] { sortedResults[0][0] });
                        }
                        else
                            this.finalResult.Add(this.fieldResults.ToArray());
                    }
                    ++resultCounter;
                }
                // Improve runs once after all regions. Succeed is set even when no region produced
                // a result.
                this.Improve();
                this.Succeed = true;
                if (this.Testmode)
                {
                    if (this.FinalResults == null || this.FinalResults.Count == 0)
                        this.AddDetail("Found no field results", (RecognitionObjectProcessingDetail)null);
                    else
                        this.AddDetail("Found field results", this.FinalResults.ToArray(), (RecognitionObjectProcessingDetail)null);
                }
                stopWatch.Stop();
                timeResults.ProcessingTime = stopWatch.ElapsedMilliseconds;
                timeResults.identifier = this.Identifier.ToString();
                timeResults.ResultName = this.ToString();
                timeResults.ResultType = this.GetType();
                // In test mode the candidates of the last region are kept so the Candidates
                // property can show them.
                if (!this.Testmode)
                    this.candidates = null;
                // resultCounter is reset here, so this path, like the one without regions, returns
                // 0.
                resultCounter = 0;
            }

            return resultCounter;
        }

        /// <summary>
        /// Only objects implementing IResultSorter are kept by the setter. With null, Process adds
        /// all hits of a region unsorted.
        /// </summary>
        private IResultSorter resultSorter;
        [Browsable(true)]
        [SerializeToScript(true)]
        [ShowConfiguration(typeof(ObjectConfiguration), "Main", "", "Specify this to priorize recognized results", 0, typeof(IResultSorter))]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object ResultSorter
        {
            get
            {
                return resultSorter;
            }
            set
            {
                resultSorter = value as IResultSorter;
            }
        }
        #region private Methodes

        /// <summary>
        /// Shared scratch list for the current region. Process renews it per region, and
        /// getKeywordFormField, the keyword steps, the validator and CheckBadKeywords all add to it
        /// or remove from it.
        /// </summary>
        List<RecognitionResult> fieldResults = new List<RecognitionResult>();
        /// <summary>
        /// Created on first use in CheckBadKeywords and reused for later calls.
        /// </summary>
        NoIntermediateWord intermediateWordRule = null;

        /// <summary>
        /// Drops a field result when a bad keyword is found just above or to the left of it and the
        /// intermediate-word checks do not both pass. It needs fieldResults and the OCR results of
        /// the current page.
        /// </summary>
        private void CheckBadKeywords()
        {
            // Required because the do-while below reads fieldResults[0] before testing the count.
            if (fieldResults.Count == 0)
            {
                return;
            }
            int index = 0;
            if (this.KeywordAnalyzer != null && !string.IsNullOrEmpty(this.badkeywordfileName) && this.KeywordAnalyzer.ContainsKey(this.badkeywordfileName))
            {
                if (this.intermediateWordRule == null) this.intermediateWordRule = new NoIntermediateWord();
                do
                {
                    var fieldResult = fieldResults[index];
                    bool removed = false;
                    // The tolerance follows the height of each result, so taller text gets a wider
                    // allowance.
                    this.intermediateWordRule.Tolerance = fieldResult.Region.Height;
                    this.intermediateWordRule.PreSetRecognitionObjects(this);
                    // Two search areas per result. For a region (200,500,50,20), the top area is
                    // (170,440,100,60), reaching three heights above, and the left area is
                    // (100,470,100,80), two widths to the left with 30 pixels of margin.
                    Rectangle rectTop = new Rectangle(fieldResult.Region.Left - 30, fieldResult.Region.Top - fieldResult.Region.Height * 3, fieldResult.Region.Width * 2, fieldResult.Region.Height * 3);
                    Rectangle rectLeft = new Rectangle(fieldResult.Region.Left - fieldResult.Region.Width * 2, fieldResult.Region.Top - 30, fieldResult.Region.Width * 2, fieldResult.Region.Height + 60);

                    // Short groups count if they lie strictly inside either area. Recognized items
                    // are not excluded here.
                    OcrItem[] results = this.OcrResults.OcrPages[this.Page - 1].ShortGroups.Where<OcrItem>(v => v.Region.X > rectTop.X && v.Region.Y > rectTop.Y && v.Region.Right < rectTop.Right && v.Region.Bottom < rectTop.Bottom || v.Region.X > rectLeft.X && v.Region.Y > rectLeft.Y && v.Region.Right < rectLeft.Right && v.Region.Bottom < rectLeft.Bottom).ToArray();

                    List<OcrItem> foundKeywords = new List<OcrItem>();
                    // The safe query runs first. The like query is tried only when the safe one
                    // finds no bad keyword.
                    if ((foundKeywords = KeywordAnalyzer[badkeywordfileName].QuerySafe(results, keywordPreCorrection, keywordType)).Count > 0)
                    {
                        foreach (var k in foundKeywords)
                        {
                            // One found keyword that fails either the horizontal or the vertical
                            // check is enough to remove the result and stop scanning the rest.
                            if (!this.intermediateWordRule.CheckHorizontalWords(k.Region, fieldResult.Region) || !this.intermediateWordRule.CheckVerticalWords(k.Region, fieldResult.Region))
                            {
                                fieldResults.Remove(fieldResult);
                                removed = true;
                                break;
                            }
                        }
                    } else if ((foundKeywords = KeywordAnalyzer[badkeywordfileName].QueryLike(results, keywordType)).Count > 0)
                    {
                        foreach (var k in foundKeywords)
                        {
                            if (!this.intermediateWordRule.CheckHorizontalWords(k.Region, fieldResult.Region) || !this.intermediateWordRule.CheckVerticalWords(k.Region, fieldResult.Region))
                            {
                                fieldResults.Remove(fieldResult);
                                removed = true;
                                break;
                            }
                        }
                    }
                    // After a removal the next result moves into the current slot, so the index
                    // advances only when nothing was removed. The loop ends once the index reaches
                    // the shrinking count.
                    if (!removed) index++;

                } while (index < fieldResults.Count);
                // The post call runs once after the loop, not once per result like the pre call.
                this.intermediateWordRule.PostSetRecognitionObjects(this);
            }
        }

        /// <summary>
        /// Uses the results of the fields named in searchByFieldContents as keywords and adds the
        /// current candidates that match them to fieldResults.
        /// </summary>
        private void getKeywordFormField()
        {
            foreach (string fieldName in this.searchByFieldContents)
            {
                // Only results of the named field on the same page are used. Names without a
                // result there are skipped.
                if (this.Results.ContainsField(fieldName, this.Page))
                {
                    RecognitionResult other = this.Results.GetResult(fieldName, this.Page);

                    string soundexKeyword = "";
                    string soundexKeyword2 = "";
                    string soundexKeyword3 = "";
                    // Two exact keywords: the other field's result text and the text of its linked
                    // OCR item.
                    string safekeyword = other.Text;
                    string safekeyword2 = other.LinkedOcrItem.Text;

                    // Correction happens only when the safe step is enabled and a provider is set.
                    // The soundex codes are read only when the safe step is not enabled.
                    if ((keywordRecognitionSteps & RecognitionStep.SafeKeywords) == RecognitionStep.SafeKeywords)
                    {
                        if (keywordPreCorrection != null)
                        {
                            safekeyword = keywordPreCorrection.Correct(safekeyword).ToUpper();
                            safekeyword2 = keywordPreCorrection.Correct(safekeyword2).ToUpper();
                        }
                    }
                    else if ((keywordRecognitionSteps & RecognitionStep.SoundexKeywords) == RecognitionStep.SoundexKeywords)
                    {
                        soundexKeyword = other.LinkedOcrItem.OcrSoundex;
                        soundexKeyword2 = other.LinkedOcrItem.OcrSoundex2;
                        soundexKeyword3 = other.LinkedOcrItem.OcrSoundex3;
                    }

                    // This guard depends on the other field's result text, even when only the
                    // soundex step is active.
                    if (safekeyword != "")
                    {
                        // Both sides are upper-cased, so the comparison below ignores case.
                        safekeyword = safekeyword.ToUpper();
                        safekeyword2 = safekeyword2.ToUpper();

                        foreach (OcrItem candidate in this.candidates)
                        {
                            // The exactMatch flag keeps an exact hit from also being added as a soundex hit
                            // for the same candidate.
                            bool exactMatch = false;
                            if ((keywordRecognitionSteps & RecognitionStep.SafeKeywords) == RecognitionStep.SafeKeywords)
                            {
                                if (candidate.Text.ToUpper() == safekeyword || candidate.Text.ToUpper() == safekeyword2)
                                {
                                    // Added straight from ToRecognitionResult with confidence 100,
                                    // without the array name, index and multi-field flag that
                                    // addOcrItemToResults sets.
                                    fieldResults.Add(candidate.ToRecognitionResult(ItemName, 100, RecognitionType.SafeKeyword));
                                    exactMatch = true;
                                }
                            }

                            if (!exactMatch && (keywordRecognitionSteps & RecognitionStep.SoundexKeywords) == RecognitionStep.SoundexKeywords)
                            {
                                // The candidate's three soundex codes are tried in turn. The first
                                // matching branch adds a single result, so each candidate gets at
                                // most one soundex hit per named field.
                                if (candidate.OcrSoundex == soundexKeyword || candidate.OcrSoundex == soundexKeyword2 || candidate.OcrSoundex == soundexKeyword3)
                                {
                                    fieldResults.Add(candidate.ToRecognitionResult(ItemName, 100, RecognitionType.SoundexKeyword));
                                }
                                else
                                if (candidate.OcrSoundex3 == soundexKeyword || candidate.OcrSoundex == soundexKeyword2 || candidate.OcrSoundex == soundexKeyword3)
                                {
                                    fieldResults.Add(candidate.ToRecognitionResult(ItemName, 100, RecognitionType.SoundexKeyword));
                                }
                                else
                                if (candidate.OcrSoundex2 == soundexKeyword || candidate.OcrSoundex == soundexKeyword2 || candidate.OcrSoundex == soundexKeyword3)
                                {
                                    fieldResults.Add(candidate.ToRecognitionResult(ItemName, 100, RecognitionType.SoundexKeyword));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the indexed result for one OCR item. With ItemName "Position" and index 3, the
        /// result is named "Position3", with ArrayName "Position" and ArrayIndex 3. Points take the
        /// confidence value.
        /// </summary>
        private void addOcrItemToResults(OcrItem item, List<RecognitionResult> DestinationList, int Confidence, RecognitionType RecognitionType, int index)
        {
            RecognitionResult rec = new RecognitionResult(RecognitionSource.FieldRecognition);

            rec = item.ToRecognitionResult(ItemName, Confidence, RecognitionType);
            rec.ArrayName = ItemName;
            rec.ArrayIndex = index;
            rec.LinkedOcrItem = item;
            rec.Points = Confidence;
            rec.ItemName = ItemName + index.ToString();
            rec.KeywordAnalyzer = keywordAnalyzerName;
            rec.Groupname = groupName;
            rec.SetToRecognized = setToRecognized;
            rec.Identifier = this.Identifier;
            rec.MultiField = true;
            DestinationList.Add(rec);
        }

        /// <summary>
        /// A null source list, which the keyword queries return when no analyzer or file is
        /// available, adds nothing.
        /// </summary>
        private void addOcrItemsToResults(List<OcrItem> SourceList, List<RecognitionResult> DestinationList, int Confidence, RecognitionType RecognitionType, int index)
        {
            if (SourceList != null)
            {
                foreach (var item in SourceList)
                {
                    addOcrItemToResults(item, DestinationList, Confidence, RecognitionType, index);
                }
            }
        }

        /// <summary>
        /// Reads the regionCreator field, not the parameter. Without a creator, regions and
        /// relatedIndices both stay null, which Process treats as no region to check.
        /// </summary>
        public void SetDefaultRegion(IRegionCreator RegionCreator, out List<int> relatedIndices)
        {
            this.regions = null;
            relatedIndices = null;
            if (this.regionCreator != null)
            {
                this.regionCreator.PreSetRecognitionObjects(this);
                this.regions = this.regionCreator.CreateRegion(out relatedIndices);
                this.regionCreator.PostSetRecognitionObjects(this);
            }

        }
        #endregion

        /// <summary>
        /// Passes straight through to the base implementation.
        /// </summary>
        [Configurable(ConfigurationType.ConfigurationObject)]
        /// <summary>
        /// Hier wird der Name des Feldes eingestellt.
        /// </summary>
        public override string ItemName
        {
            get
            {
                return base.ItemName;
            }
            set
            {
                base.ItemName = value;
            }
        }

        /// <summary>
        /// Klont das Objekt und gibt es zurück.
        /// </summary>
        public object Clone()
        {
            // Delegates the copying to CloneObject and returns its result.
            CloneObject cl = new CloneObject();
            return cl.Clone(this);
        }
    }
}
