/*
 * Recognises one field on an OCR page. It first picks a search rectangle, taken from a parent's
 * region creator, its own region creator or the whole page. It then collects the OCR items that
 * lie inside that rectangle as candidates and runs the enabled searches on them, which fill
 * fieldResults: matching on other fields' contents, soundex, SafeKeywords, like and Levenshtein
 * keyword queries, and a field validator. Process is the batch path: it runs every enabled search,
 * filters out bad keywords, stores all results in finalResult and calls Improve. Analyze checks
 * one item the user picked, by its region, and writes a message for each search it tries into a
 * ScriptAnalyzeResult; later searches run only while AnalyzeResult.Succeed is false. The region,
 * candidates and fieldResults fields are shared by all methods and replaced on each run, so
 * SetDefaultRegion must run before GetFieldCandidates, and GetFieldCandidates before any keyword
 * query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Fuzzy;
using System.Drawing;
using System.Linq;
using valreza.Recognition.Attributes;
using valreza.Recognition.Regions;
using valreza.AF.Common.Recognition;
using System.Diagnostics;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Validation;
using valreza.Recognition.Recognition.RuleProvider;

namespace valreza.Recognition
{
    /// <summary>
    /// Represents a recognition field.
    /// </summary>
    [Serializable]
    public class RecognitionField : RecognitionBase, ICloneable
    {
        
        /// <summary>
        /// Alignment of the bad label. This is not threated as real error. If there is a problem, some test messages will be available
        /// </summary>
        [Browsable(true)]
        [AF.Common.Attributes.SerializeToScript()]
        [valreza.AF.Common.ShowConfiguration(typeof(ConfigurationForms.EnumConfiguration), "Keyword Search", "",
            "The alignment of the bad label keyword (related to field):", 0)]
        public Alignments BadLabelAlignment
        {
            // CheckBadKeywords reads this as a flag set: Top, Left and Bottom each add one search
            // rectangle around a result, and any side not set is skipped. The default Left | Top
            // therefore never looks below a result.
            get { return badLabelAlignment; }
            set { badLabelAlignment = value; }
        }
        /// <summary>
        /// Alignment of the bad label. This is not threated as real error. If there is a problem, some test messages will be available
        /// </summary>
        private Alignments badLabelAlignment = Alignments.Left | Alignments.Top;
        
        /// <summary>
        /// Which word type should be considered.
        /// </summary>
        [AF.Common.Attributes.SerializeToScript(typeof(WordType))]
        public WordType Wordtype
        {
            // GetFieldCandidates uses this to choose the OCR collection it filters: LongGroup
            // filters long groups, ShortGroup filters short groups, and any other value filters
            // the single words.
            get { return wordType; }
            set { wordType = value; }
        }
        /// <summary>
        /// Defaults to true, so items already flagged Recognized are left out of the candidates
        /// unless IgnoreRecognizedFields is set to false.
        /// </summary>
        private Boolean ignoreRecognizedFields = true;
        /// <summary>
        /// ShortGroup is the default, so short groups are searched unless configured otherwise.
        /// </summary>
        private WordType wordType = WordType.ShortGroup;


        /// <summary>
        /// Whenever a field is identified as Link-field, we don't want to
        /// rely on SafeKeywords anymore
        /// </summary>        
        [Browsable(true)]
        [AF.Common.Attributes.SerializeToScript()]
        public bool IsLinkField
        {
            // In Process, true swaps the soundex query from QuerySoundexLevensthein to
            // QueryOriginalSoundex and is passed on to the field validator's Validate. The
            // SafeKeywords search still runs when its flag is set; Analyze does not read this
            // value.
            get { return isLinkField; }
            set { isLinkField = value; }
        }

        /// <summary>
        /// Whenever a field is identified as Link-field, we don't want to
        /// rely on SafeKeywords anymore
        /// </summary>
        private Boolean isLinkField = false;

        /// <summary>
        /// Whenever a field should use parents region-creator 
        /// </summary>        
        [AF.Common.Attributes.SerializeToScript()]
        [valreza.AF.Common.ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Special", "",
            "Try to use the regions of the parent step processor:", 1)]
        public bool UseParentRegions
        {
            // When true, and RegionIndex is a valid index into RegionCreators, SetDefaultRegion
            // takes its creator from that array instead of from this field's own regionCreator.
            get { return useParentRegions; }
            set { useParentRegions = value; }
        }

        /// <summary>
        /// Whenever a field should use parents region-creator 
        /// </summary>
        private Boolean useParentRegions = false;

        [Browsable(false)]
        public string Groupname
        {
            get { return groupName; }
            set { groupName = value; }
        }
        private string groupName;

        /// <summary>
        /// Configuration of the dataProvider.
        /// </summary>
        [Category("Validation")]
        [Description("Hier kann eine Datenbankvalidierung konfiguriert werden.")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [AF.Common.Attributes.SerializeToScript()]
        public object Database
        {
            get { return database; }
            set { database = value; }
        }
        private object database = null;

        /// <summary>
        /// The minimum lenght of the field content.
        /// </summary>
        [AF.Common.Attributes.SerializeToScript()]
        [valreza.AF.Common.ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), "Main", "",
            "The min lenght of the field (only for fieldvalidators):",3)]
        public int MinLenght
        {
            // Zero turns the lower bound off. Otherwise a candidate whose text is shorter than
            // this is never passed to the validator; with 3, for example, "AB" is rejected and
            // "ABC" passes.
            get { return minLenght; }
            set { minLenght = value; }
        }
        private int minLenght = 0;

        /// <summary>
        /// The maximum lenght of the field content.
        /// </summary>
        [AF.Common.Attributes.SerializeToScript()]
        [valreza.AF.Common.ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), "Main", "", 
            "The max lenght of the field (only for fieldvalidators):",2)]
        public int MaxLenght
        {
            // Zero turns the upper bound off. Otherwise a candidate whose text is longer than this
            // skips the validator; with 8, "ABCDEFGH" passes and "ABCDEFGHI" is rejected.
            get { return maxLenght; }
            set { maxLenght = value; }
        }
        private int maxLenght = 0;
        /// <summary>
        /// The fieldvalidator for the field.
        /// </summary>
        [AF.Common.Attributes.SerializeToScript(true)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object FieldValidator
        {
            get { return fieldValidator; }
            // The value is stored with "as", so an object that does not implement IFieldValidator
            // becomes null, and the validator step in Process and Analyze is then skipped.
            set { fieldValidator = value as IFieldValidator; }
        }
        private IFieldValidator fieldValidator;

        /// <summary>
        /// whenever already recognized items should be ignored
        /// hint: not all recognition steps sets
        /// recognized fields to true, if they find matching results!!!
        /// default: false
        /// </summary>
        [Category("Validation")]
        [Description("Sollen bereits erkannten Felder ignoriert werden?")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [AF.Common.Attributes.SerializeToScript()]
        public bool IgnoreRecognizedFields
        {
            // Read by GetFieldCandidates on every run; true adds the !Recognized test to the
            // region filter.
            get { return ignoreRecognizedFields; }
            set { ignoreRecognizedFields = value; }
        }
        
        /// <summary>
        /// List with candidates
        /// </summary>
        [Browsable(false)]
        public OcrItem[] Candidates
        {
            // Holds whatever the last GetFieldCandidates call produced. Outside Testmode, the
            // finally block in Process sets it back to null, so after a normal run this getter
            // returns null.
            get { return candidates; }
        }
        /// <summary>
        /// Candidate array shared by GetFieldCandidates, every Get*Keywords query, the validator
        /// loops and getKeywordFormField; each run replaces it.
        /// </summary>
        [ShowTestResults("Candidates", false)]
        private OcrItem[] candidates;
        
        /// <summary>
        /// The field to be used as a keyword. There will be taken
        /// all found items for the field in the GetFieldCandidates
        /// </summary>
        [AF.Common.Attributes.SerializeToScript()]
        [Category("Keyword Search")]
        [Description("Der Feldinhalt vom hier ausgewählten Felder wird als Keyword verwendet.")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] SearchByFieldContents
        {
            // Names of other fields whose results on the same page serve as keywords in
            // getKeywordFormField. Null turns that search off; an empty array runs it without
            // effect.
            get { return searchByFieldContents; }
            set { searchByFieldContents = value; }
        }
        private string[] searchByFieldContents;

        [AF.Common.Attributes.SerializeToScript(typeof(FieldType))]
        public valreza.AF.Common.Recognition.FieldType Fieldtype
        {
            // Passed to fuzzySearch.GetMatchingQuoteForWordsGeneral in the Levenshtein part of
            // getKeywordFormField.
            get { return fieldType; }
            set { fieldType = value; }
        }
        private valreza.AF.Common.Recognition.FieldType fieldType; 

        /// <summary>
        /// Name of the FileName (ItemName of the keyword object) where the keywords of the field should be grabbed.
        /// </summary>
        [Category("Keyword Search")]
        [Description("Hier wird der (kurze) Name der Keyword Datei eingestellt.")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [AF.Common.Attributes.SerializeToScript(typeof(string))]
        public string KeywordFilename
        {
            // Key into the KeywordAnalyzer dictionary. Each Get*Keywords method returns null when
            // this is empty or the dictionary has no such key, and addOcrItemsToResults then adds
            // nothing.
            get { return keywordAnalyzerName; }
            set { keywordAnalyzerName = value; }
        }
        private string keywordAnalyzerName;


        [Category("Keyword Search")]
        [Description("Hier wird eingestellt, ob nach starken oder schwachen Keywords gesucht wuerden soll. Hinweis: Schwache Schlüsselwörter können nur scharf gesucht werden.")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [AF.Common.Attributes.SerializeToScript()]
        public KeywordType KeywordType
        {
            // Passed to every keyword query except QueryOriginalSoundex, both for the field
            // keywords and for the bad-keyword lists.
            get { return keywordType; }
            set { keywordType = value; }
        }
        private KeywordType keywordType;


        /// <summary>
        /// FieldValidator used for the given KeywordAnalyzer
        /// </summary>
        [AF.Common.Attributes.SerializeToScript(true)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object PreCorrection
        {
            get { return keywordPreCorrection; }
            // Stored with "as", so a non-IPreCorrectionProvider becomes null. The value feeds
            // QuerySafe and, in getKeywordFormField, corrects the keyword text before the
            // SafeKeywords comparison.
            set { keywordPreCorrection = value as IPreCorrectionProvider; }
        }
        internal IPreCorrectionProvider keywordPreCorrection;

        /// <summary>
        /// File ItemName of the badKeyword Analyzer. Please read this as <b>'not found on correct field content'</b>.
        /// </summary>
        [Category("Keyword Search")]
        [Description("Hier wird der (kurze) Name der Keyword Datei eingestellt.")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [AF.Common.Attributes.SerializeToScript(typeof(string))]
        public string BadKeywordFilename
        {
            // Second key into KeywordAnalyzer, used only by CheckBadKeywords. Process calls that
            // check only when this name is non-empty, and the check itself also returns early when
            // the key is missing.
            get { return badkeywordfileName; }
            set { badkeywordfileName = value; }
        }
        private string badkeywordfileName;

        /// <summary>
        /// How to search.
        /// </summary>
        [Category("Keyword Search")]
        [Description("Hier wird der Typ des Suchalgorithmus eingestellt.")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [AF.Common.Attributes.SerializeToScript(typeof(RecognitionStep))]
        public RecognitionStep KeywordRecognitionSteps
        {
            // A flag set: each set bit turns on one search in Analyze, Process and
            // getKeywordFormField.
            get { return keywordRecognitionSteps; }
            set { keywordRecognitionSteps = value; }
        }
        private RecognitionStep keywordRecognitionSteps;

        /// <summary>
        /// RegionCreator used for the given field
        /// </summary>
        [AF.Common.Attributes.SerializeToScript(true)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object RegionCreator
        {
            get { return regionCreator; }
            // Stored with "as"; a non-IRegionCreator becomes null, and the region then falls back
            // to parent regions or to the whole page.
            set { regionCreator = value as IRegionCreator; }
        }
        private IRegionCreator regionCreator;

        /// <summary>
        /// Default-Region for this field. If no region creator is used. If a region creator is being used,
        /// this region will be the default region, if the region creator does not find results.
        /// </summary>
        [Description("Hier kann eine Standard Region für das Feld gesetzt werden.")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Rectangle Regions
        {
            // SetDefaultRegion assigns the backing field on every branch, so Process and Analyze
            // replace any value set here before candidates are gathered.
            get { return region; }
            set { region = value; }
        }

        private Rectangle region;

        [Category("Regions")]
        [Description("Hier kann eine Standard Region für das Feld gesetzt werden.")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [AF.Common.Attributes.SerializeToScript(typeof(bool))]
        public bool SetToRecognized
        {
            // Copied onto each result built in addOcrItemToResults. Results added directly by
            // getKeywordFormField do not pass through that method.
            get { return setToRecognized; }
            set { setToRecognized = value; }
        }
        private bool setToRecognized = true;

        /// <summary>
        /// Returns a string by concating "RecognitionField " and the ItemName.
        /// </summary>
        /// <returns>string.</returns>
        public override string ToString()
        {
            // Process also stores this text as timeResults.ResultName.
            return "RecognitionField " + this.ItemName;
        }

        /// <summary>
        /// Puts all found items of a selected word-group (region) on the candidates list.
        /// </summary>
        public void GetFieldCandidates()
        {
            // All six branches below apply the same strict containment test against region, so an
            // item lying on an edge is excluded. Example: region X=100, Width=200 gives Right=300;
            // an item at X=100 is dropped, while one at X=101 with Width=198 (Right=299) is kept.
            // Page numbers start at 1, hence the index OcrPages[Page - 1].
            if (Wordtype == WordType.LongGroup)
            {
                // With ignoreRecognizedFields set, items whose Recognized flag is already set are
                // also left out.
                if (ignoreRecognizedFields)
                {
                    OcrItem [] foundItems = OcrResults.OcrPages[Page - 1].LongGroups.Where(
                        v => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right &&
                             v.Region.Bottom < region.Bottom && !v.Recognized).ToArray();
                    // The candidate array is replaced as a whole, never merged with an earlier
                    // run.
                    candidates = foundItems;

                    if (Testmode)
                    {
                        if (foundItems == null || foundItems.Length == 0)
                        {
                            AddDetail("No results found for the region");
                        }
                        else
                        {
                            AddDetail("candidates (long groups / ignore recognized)", foundItems);
                        }
                    }
                }
                else
                {
                    OcrItem[] foundItems = OcrResults.OcrPages[Page - 1].LongGroups.Where(
                       v => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right &&
                            v.Region.Bottom < region.Bottom).ToArray();
                    candidates = foundItems;

                    if (Testmode)
                    {
                        if (foundItems == null || foundItems.Length == 0)
                        {
                            AddDetail("No results found for the region");
                        }
                        else
                        {
                            AddDetail("candidates (long groups / all results)", foundItems);
                        }
                    }
                }
            }
            else if (Wordtype == WordType.ShortGroup)
            {
                if (ignoreRecognizedFields)
                {
                    OcrItem[] foundItems = OcrResults.OcrPages[Page - 1].ShortGroups.Where(
                        v => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right &&
                             v.Region.Bottom < region.Bottom && !v.Recognized).ToArray();
                    candidates = foundItems;

                    if (Testmode)
                    {
                        if (foundItems == null || foundItems.Length == 0)
                        {
                            AddDetail("No results found for the region");
                        }
                        else
                        {
                            AddDetail("candidates (short groups / ignore recognized)", foundItems);
                        }
                    }
                }
                else
                {
                    OcrItem[] foundItems = OcrResults.OcrPages[Page - 1].ShortGroups.Where(
                       v => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right &&
                            v.Region.Bottom < region.Bottom).ToArray();
                    candidates = foundItems;

                    if (Testmode)
                    {
                        if (foundItems == null || foundItems.Length == 0)
                        {
                            AddDetail("No results found for the region");
                        }
                        else
                        {
                            AddDetail("candidates (short groups / all results)", foundItems);
                        }
                    }
                }
            }
            else
            {
                // Any WordType value other than LongGroup and ShortGroup falls through to the
                // single-word collection.
                if (ignoreRecognizedFields)
                {
                    OcrItem[] foundItems = OcrResults.OcrPages[Page - 1].Words.Where(
                        v => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right &&
                              v.Region.Bottom < region.Bottom && !v.Recognized).ToArray();

                    candidates = foundItems;

                    if (Testmode)
                    {
                        if (foundItems == null || foundItems.Length == 0)
                        {
                            AddDetail("No results found for the region");
                        }
                        else
                        {
                            AddDetail("candidates (word groups / ignore recognized)", foundItems);
                        }
                    }
                }
                else
                {
                    OcrItem[] foundItems = OcrResults.OcrPages[Page - 1].Words.Where(
                      v => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right &&
                           v.Region.Bottom < region.Bottom).ToArray();

                    candidates = foundItems;

                    if (Testmode)
                    {
                        if (foundItems == null || foundItems.Length == 0)
                        {
                            AddDetail("No results found for the region");
                        }
                        else
                        {
                            AddDetail("candidates (word groups / all results)", foundItems);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets every OCR item containing the keyword considering a maximum difference calculated by percentage.
        /// </summary>
        /// <returns >a list of items that contain the keyword.</returns>
        public List<OcrItem> GetLevenstheinKeywords()
        {
            // The query reads the candidates field, so GetFieldCandidates must have run first. A
            // null return means no analyzer or no key, not an empty match.
            if (KeywordAnalyzer != null && !string.IsNullOrEmpty(keywordAnalyzerName) &&  KeywordAnalyzer.ContainsKey(keywordAnalyzerName))
                return KeywordAnalyzer[keywordAnalyzerName].QueryLevensthein(candidates, keywordType);
            return null;
        }

        /// <summary>
        ///  Gets every OCR item containing the keyword considering normal corrections.
        /// </summary>
        /// <returns >a list of items that contain the keyword.</returns>
        public List<OcrItem> GetLikeKeywords()
        {
            // Same guard as the other queries; the like query gets the candidates and the keyword
            // type, but no pre-correction.
            if (KeywordAnalyzer != null && !string.IsNullOrEmpty(keywordAnalyzerName) && KeywordAnalyzer.ContainsKey(keywordAnalyzerName))
                return KeywordAnalyzer[keywordAnalyzerName].QueryLike(candidates, keywordType);
            return null;
        }


        /// <summary>
        ///  Gets every OCR item containing the keyword considering normal corrections and considering normal corrections.
        /// </summary>
        /// <returns >a list of items that contain the keyword.</returns>
        public List<OcrItem> GetSafeKeywords()
        {
            // Of the five queries, only this one passes keywordPreCorrection, so configured text
            // corrections apply to the SafeKeywords search alone.
            if (KeywordAnalyzer != null && !string.IsNullOrEmpty(keywordAnalyzerName) && KeywordAnalyzer.ContainsKey(keywordAnalyzerName))
                return KeywordAnalyzer[keywordAnalyzerName].QuerySafe(candidates, keywordPreCorrection, keywordType);
            return null;
        }

        /// <summary>
        ///  Gets every OCR item containing the keyword considering normal corrections 
        ///  and considering normal corrections.
        /// </summary>
        /// <returns >a list of items that contain the keyword.</returns>
        public List<OcrItem> GetSoundexKeywords()
        {
            // Process and Analyze use this query for the soundex step, except in Process when
            // isLinkField is set.
            if (KeywordAnalyzer != null && !string.IsNullOrEmpty(keywordAnalyzerName) && KeywordAnalyzer.ContainsKey(keywordAnalyzerName))
                return KeywordAnalyzer[keywordAnalyzerName].QuerySoundexLevensthein(candidates, keywordType);
            return null;
        }

        /// <summary>
        ///  Gets every OCR item containing the keyword considering normal pronunciation.
        /// </summary>
        /// <returns >a list of items that contain the keyword.</returns>
        public List<OcrItem> GetOriginalSoundexKeywords()
        {
            // Unlike the other queries, no keywordType is passed here; Process uses this query
            // instead of GetSoundexKeywords for link fields.
            if (KeywordAnalyzer != null && !string.IsNullOrEmpty(keywordAnalyzerName) && KeywordAnalyzer.ContainsKey(keywordAnalyzerName))
                return KeywordAnalyzer[keywordAnalyzerName].QueryOriginalSoundex(candidates);
            return null;
        }


        /// <summary>
        /// Starts the analysing of the field. 
        /// </summary>
        public override void Analyze(Dictionary<string, OcrItem> SelectedItems,
            ScriptAnalyzeResult AnalyzeResult, int Page)
        {
            // Page is stored first because SetDefaultRegion and GetFieldCandidates both index
            // OcrPages[Page - 1].
            this.Page = Page;
            // Without a result object, nothing beyond storing the page happens.
            if (AnalyzeResult == null)
            {
            }
            else
            {
                PrepareForAnalyze(AnalyzeResult);

                // Analyze proceeds only if ItemName is set and SelectedItems holds a non-null
                // OcrItem under that name; any other case goes to the else branch, which only adds
                // an explanatory message.
                if (!string.IsNullOrEmpty(ItemName) && SelectedItems != null && SelectedItems.Count > 0 &&
                    SelectedItems.ContainsKey(ItemName) && SelectedItems[ItemName] != null)
                {
                    // From here on the selected item is identified by its Region alone; each step
                    // checks for a result whose LinkedOcrItem has that exact rectangle.
                    OcrItem ocrItem = SelectedItems[ItemName];
                    // Per-run state is reset here. fieldResults is cleared in place, whereas
                    // Process allocates a new list.
                    finalResult = new List<RecognitionResult[]>();
                    candidates = null;
                    fieldResults.Clear();

                    if (regionCreator != null)
                    {
                        // The region creator gets the earlier results before SetDefaultRegion
                        // calls CreateRegion on it.
                        regionCreator.PreReconizedResults = this.PreReconizedResults;
                    }
                    this.SetDefaultRegion(regionCreator);
                    GetFieldCandidates();
                    // Rectangle equality compares X, Y, Width and Height, so the selected item
                    // counts as a candidate only when its rectangle is identical to a candidate's.
                    IEnumerable<OcrItem> selectedOcrItem = candidates.Where(c => c.Region == ocrItem.Region).Select(c => c);
                    if (selectedOcrItem == null || selectedOcrItem.Count() == 0)
                    {
                        // If the picked word is not among the candidates, the region is what
                        // excluded it, so the message names IRegionCreator as its source.
                        Type messageType = typeof(IRegionCreator);
                        AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Das Wort ist nicht in den Kandidaten enthalten", "", 
                            "Bitte prüfen Sie die einstellungen des Regioncreators", ItemName,
                            Identifier.ToString(), messageType, this, region));
                    }
                    else
                    {
                        // The field-content search can only add a failure message here; it never
                        // sets AnalyzeResult.Succeed, so the keyword steps below still run.
                        if (searchByFieldContents != null)
                        {
                            this.getKeywordFormField();

                            var values = fieldResults
                               .Where(c => c.LinkedOcrItem.Region == ocrItem.Region).ToArray();

                            if (values == null || values.Length == 0)
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Es konnte kein Feldkeyword in den Kandidaten gefunden werden.", "", "",
                                    ItemName,
                                    Identifier.ToString(), GetType(), this, region));
                            }
                        }
                        // The steps run in the same order as in Process: soundex (confidence 60),
                        // SafeKeywords (100), like (70), Levenshtein (80), then the validator.
                        // fieldResults is never cleared between steps, so each region check sees
                        // everything added so far.
                        if (!AnalyzeResult.Succeed && (KeywordAnalyzer != null && (keywordRecognitionSteps & RecognitionStep.SoundexKeywords) == RecognitionStep.SoundexKeywords))
                        {
                            // Analyze always uses GetSoundexKeywords here; Process would switch to
                            // GetOriginalSoundex for link fields.
                            addOcrItemsToResults(GetSoundexKeywords(), fieldResults, 60, RecognitionType.SoundexKeyword);

                            var values = fieldResults
                                .Where(c => c.LinkedOcrItem.Region == ocrItem.Region).ToArray();

                            if (values == null || values.Length == 0)
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                    "Über die Soundex Keywordsuche konnte kein Ergebnis gefunden werden.", "", "", ItemName,
                                    Identifier.ToString(), typeof(KeywordAnalyzer), this, region));

                            }
                            else
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult("Gefunden über die Soundex Keywordsuche", "", "", ItemName,
                                    Identifier.ToString(), typeof(KeywordAnalyzer), true, this, region));
                                // Setting Succeed makes every later step's guard false, so no
                                // further search runs.
                                AnalyzeResult.Succeed = true;
                            }
                        }
                        if (!AnalyzeResult.Succeed &&(KeywordAnalyzer != null && (keywordRecognitionSteps & RecognitionStep.SafeKeywords) == RecognitionStep.SafeKeywords))
                        {
                            addOcrItemsToResults(GetSafeKeywords(), fieldResults, 100, RecognitionType.SafeKeyword);

                            var values = fieldResults
                                .Where(c => c.LinkedOcrItem.Region == ocrItem.Region).ToArray();

                            if (values == null || values.Length == 0)
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                    "Über die scharfe Keywordsuche konnte kein Ergebnis gefunden werden.", "", "", ItemName,
                                    Identifier.ToString(), typeof(KeywordAnalyzer), this, region));
                            }
                            else
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                    "Gefunden über die scharfe Keywordsuche.", "", "", ItemName,
                                    Identifier.ToString(), typeof(KeywordAnalyzer), true, this, region));
                                AnalyzeResult.Succeed = true;
                            }
                        }
                        if (!AnalyzeResult.Succeed && (KeywordAnalyzer != null && (keywordRecognitionSteps & RecognitionStep.LikeKeywords) == RecognitionStep.LikeKeywords))
                        {
                            addOcrItemsToResults(GetLikeKeywords(), fieldResults, 70, RecognitionType.LikeKeyword);

                            var values = fieldResults
                                .Where(c => c.LinkedOcrItem.Region == ocrItem.Region).ToArray();

                            if (values == null || values.Length == 0)
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                    "Über die like Keywordsuche konnte kein Ergebnis gefunden werden.", "", "", ItemName,
                                    Identifier.ToString(), typeof(KeywordAnalyzer), this, region));
                            }
                            else
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                    "Gefunden über die like Keywordsuche.", "", "", ItemName,
                                    Identifier.ToString(), typeof(KeywordAnalyzer), true, this, region));
                                AnalyzeResult.Succeed = true;
                            }
                        }
                        if (!AnalyzeResult.Succeed && (KeywordAnalyzer != null && (keywordRecognitionSteps & RecognitionStep.Levensthein) == RecognitionStep.Levensthein))
                        {
                            addOcrItemsToResults(GetLevenstheinKeywords(), fieldResults, 80, RecognitionType.LevenstheinKeyword);

                            var values = fieldResults
                                .Where(c => c.LinkedOcrItem.Region == ocrItem.Region).ToArray();

                            if (values == null || values.Length == 0)
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                    "Über die Levensthein Keywordsuche konnte kein Ergebnis gefunden werden.", "", "", ItemName,
                                    Identifier.ToString(), typeof(KeywordAnalyzer), this, region));
                            }
                            else
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                    "Gefunden über die Levensthein Keywordsuche.", "", "", ItemName,
                                    Identifier.ToString(), typeof(KeywordAnalyzer), true, this, region));
                                AnalyzeResult.Succeed = true;
                            }
                        }
                        // The validator runs only when no keyword step succeeded. It is bracketed
                        // by PreSetRecognitionObjects and PostSetRecognitionObjects, so it can
                        // read this field's state during validation.
                        if (!AnalyzeResult.Succeed && fieldValidator != null)
                        {
                            (fieldValidator as IRecognitionObject).PreSetRecognitionObjects(this);
                            // Each candidate that fails the length bounds adds its own rejection
                            // message, so one run can add many such messages.
                            foreach (var item in candidates)
                            {

                                // Example: with MinLenght 3 and MaxLenght 8, "AB" fails the first
                                // bound, "ABCDEFGHI" fails the second, and "ABCD" is validated.
                                if (((maxLenght == 0 || item.Text.Length <= maxLenght)) &&
                                    (minLenght == 0 || !(item.Text.Length < minLenght)))
                                {
                                    // Here Validate receives false for the link-field argument,
                                    // and the result keeps whatever Identifier Validate gave it;
                                    // Process overwrites it.
                                    RecognitionResult result = fieldValidator.Validate(item, this.ItemName, false);
                                    if (result != null)
                                        fieldResults.Add(result);
                                }
                                else
                                {
                                    AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                        "rejected by max/min lenght.", "", "", ItemName,
                                        Identifier.ToString(), fieldValidator.GetType(), this, region));
                                }
                            }

                            var values = fieldResults
                                .Where(c => c.LinkedOcrItem.Region == ocrItem.Region).ToArray();

                            if (values == null || values.Length == 0)
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                    "Über den Fieldvalidator konnte kein Ergebnis gefunden werden.", "", "", ItemName,
                                    Identifier.ToString(), fieldValidator.GetType(), this, region));
                            }
                            else
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                    "Gefunden über den Fieldvalidator", "", "", ItemName,
                                    Identifier.ToString(), fieldValidator.GetType(), true, this, region));
                                AnalyzeResult.Succeed = true;
                            }
                            (fieldValidator as IRecognitionObject).PostSetRecognitionObjects(this);
                        }
                        // Bad keywords are checked only after a success and only when an analyzer
                        // dictionary exists; CheckBadKeywords itself returns early if
                        // BadKeywordFilename is empty or unknown.
                        if (AnalyzeResult.Succeed && this.KeywordAnalyzer != null)
                        {
                            CheckBadKeywords();

                            var values = fieldResults
                                .Where(c => c.LinkedOcrItem.Region == ocrItem.Region).ToArray();

                            if (values == null || values.Length == 0)
                            {
                                AnalyzeResult.Results.Add(new ScriptAnalyzeResult(
                                    "Das Ergebnis wurde wegen der Badkeyword Liste abgelehnt.", "", "", ItemName,
                                    Identifier.ToString(), typeof(KeywordAnalyzer), this, region));

                                // Success is taken back, and the early return leaves the field's
                                // own Succeed untouched.
                                AnalyzeResult.Succeed = false;
                                return;
                            }
                        }
                        // Reached whenever the picked item was among the candidates and the
                        // bad-keyword filter did not reject it. The field's own Succeed is set
                        // regardless of whether AnalyzeResult.Succeed became true.
                        Succeed = true;
                    }
                }
                else
                {
                    // Tells the user which precondition failed: no item name configured, or no OCR
                    // item selected for this name.
                    string message = "";
                    if (string.IsNullOrEmpty(ItemName))
                    {
                        message = "Fehler in der Konfiguration. Der Itemname ist leer";
                    }
                    else 
                    { 
                        message = ItemName +": Für das Feld " + ItemName + " wurde kein OcrItem ausgewählt.";
                    }

                    // This message passes no region, unlike the messages above.
                    AnalyzeResult.Results.Add(new ScriptAnalyzeResult(message, "", "Bitte ziehen Sie ein Wort in das Result Fenster" , ItemName,
                        Identifier.ToString(), GetType(), this));
                }
            }
        }

        /// <summary>
        /// Unlike Analyze, every enabled search runs and adds its results, so one OCR item can
        /// appear several times with different confidences. Every path returns 0; success shows
        /// through Succeed and finalResult.
        /// </summary>
        public override int Process(ScriptTimeResult timeResults)
        {
            // Timing is written to timeResults only on the success path; the early return for no
            // results and the exception path leave it unfilled.
            Stopwatch watch = new Stopwatch();
            watch.Start();
            try
            {
                if (Testmode)
                {
                    AddDetail("Statring field with id: " + Identifier.ToString());
                }
                // Fresh collections for this run: earlier results are discarded, not added to.
                fieldResults = new List<RecognitionResult>();
                candidates = null;
                finalResult = new List<RecognitionResult[]>();

                if (regionCreator != null)
                {
                    regionCreator.PreReconizedResults = this.PreReconizedResults;
                }
                // The region must be set before GetFieldCandidates, which filters by it.
                this.SetDefaultRegion(regionCreator);

                GetFieldCandidates();
                // Results matched from other fields' contents are added first, before any
                // keyword-analyzer results.
                if (searchByFieldContents != null)
                {
                    this.getKeywordFormField();
                }
                // Each flag is tested on its own, so any combination of the four searches can run
                // together.
                if (KeywordAnalyzer != null && ((keywordRecognitionSteps & RecognitionStep.SoundexKeywords) == RecognitionStep.SoundexKeywords))
                {
                    // Link fields use the original soundex query, which takes no keyword type.
                    if (isLinkField == false)
                    {
                        List<OcrItem> resultlist = GetSoundexKeywords();
                        addOcrItemsToResults(resultlist, fieldResults, 60, RecognitionType.SoundexKeyword);
                    }
                    else
                    {
                        List<OcrItem> resultlist = GetOriginalSoundexKeywords();
                        addOcrItemsToResults(resultlist, fieldResults, 60, RecognitionType.SoundexKeyword);
                    }
                }
                if (KeywordAnalyzer != null && ((keywordRecognitionSteps & RecognitionStep.SafeKeywords) == RecognitionStep.SafeKeywords))
                {
                    List<OcrItem> resultlist = GetSafeKeywords();
                    addOcrItemsToResults(resultlist, fieldResults, 100, RecognitionType.SafeKeyword);
                }
                if (KeywordAnalyzer != null && ((keywordRecognitionSteps & RecognitionStep.LikeKeywords) == RecognitionStep.LikeKeywords))
                {
                    List<OcrItem> resultlist = GetLikeKeywords();
                    addOcrItemsToResults(resultlist, fieldResults, 70, RecognitionType.LikeKeyword);
                }
                if (KeywordAnalyzer != null && ((keywordRecognitionSteps & RecognitionStep.Levensthein) == RecognitionStep.Levensthein))
                {
                    List<OcrItem> resultlist = GetLevenstheinKeywords();
                    addOcrItemsToResults(resultlist, fieldResults, 80, RecognitionType.LevenstheinKeyword);
                }
                // The validator step requires the validator to implement IRecognitionObject as
                // well; one that does not is skipped entirely.
                if (fieldValidator != null)
                {

                    IRecognitionObject fieldValidatorIRecognitionObject = fieldValidator as IRecognitionObject;
                    if (fieldValidatorIRecognitionObject != null)
                    {
                        fieldValidatorIRecognitionObject.PreSetRecognitionObjects(this);
                        // Same length bounds as in Analyze, but rejected candidates are skipped
                        // without a message.
                        foreach (var item in candidates)
                        {

                            if (((maxLenght == 0 || item.Text.Length <= maxLenght)) &&
                                (minLenght == 0 || !(item.Text.Length < minLenght)))
                            {
                                // isLinkField is passed through, and the field's Identifier is
                                // stamped on each accepted result.
                                RecognitionResult result = fieldValidator.Validate(item, this.ItemName, isLinkField);
                                if (result != null){
                                    result.Identifier = Identifier;
                                    fieldResults.Add(result);
                                }
                            }
                        }
                        fieldValidatorIRecognitionObject.PostSetRecognitionObjects(this);
                    }
                }
                // Runs after all searches, so bad keywords can remove results from any of them.
                if (!string.IsNullOrEmpty(badkeywordfileName))
                {
                    CheckBadKeywords();
                }

                // With no results, Succeed and finalResult stay as reset above and no timing is
                // recorded.
                if (fieldResults.Count == 0)
                    return 0;

                // All results of this run go into finalResult as one array before Improve is
                // called.
                finalResult.Add(fieldResults.ToArray());
                Improve();
                Succeed = true;

                if (Testmode)
                {
                    if (fieldResults == null || fieldResults.Count == 0)
                    {
                        AddDetail("Found no field results");
                    }
                    else
                    {
                        AddDetail("Found field results", fieldResults.ToArray());
                    }
                }
                // Records elapsed milliseconds and identifies this field in timeResults.
                watch.Stop();
                timeResults.ProcessingTime = watch.ElapsedMilliseconds;
                timeResults.identifier = Identifier.ToString();
                timeResults.ResultName = ToString();
                timeResults.ResultType = GetType();

            }
            catch (Exception exception)
            {
                // Any exception during the run is handed to HandleException, and Process still
                // returns 0.
                HandleException(exception);
            }
            finally
            {
                // Outside Testmode the candidates are released after every run, whether it
                // succeeded or failed; in Testmode they stay available for the Candidates property
                // and test output.
                if (!Testmode)
                {
                    candidates = null;
                }
            }
            return 0;
        }

        /// <summary>
        /// Defines if the items around the result should be checked for bad keywords
        /// </summary>
        [AF.Common.Attributes.SerializeToScript()]
        [valreza.AF.Common.ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Keyword Search", "",
         "Check items around or the item itself (Bad keywords)",4)]
        public bool CheckItemsAround
        {
            // Defaults to true (see checkItemsAround). When true, CheckBadKeywords looks for bad
            // keywords in rectangles around each result.
            get { return checkItemsAround; }
            set { checkItemsAround = value; }
        }

        /// <summary>
        /// Defines if the result itself should be checked for bad keywords
        /// </summary>
        [AF.Common.Attributes.SerializeToScript()]
        [valreza.AF.Common.ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Keyword Search", "",
           "Check item itself (Bad keywords)",5)]
        public bool CheckItemsItself
        {
            // Defaults to false. The content check runs when this is true or CheckItemsAround is
            // false, so turning off CheckItemsAround alone switches to checking only the content.
            get { return checkItemsItself; }
            set { checkItemsItself = value; }
        }
        /// <summary>
        /// Checks if the found label-keywords are on the badkeyword list. This is not threated as real error.
        /// If there is a problem, some test messages will be available.
        /// </summary>
        void CheckBadKeywords()
        {
            // The do-while below reads fieldResults[0] before testing its condition, so an empty
            // list must return here.
            if (fieldResults.Count == 0)
                return;

            int i = 0;

            // Every check below indexes KeywordAnalyzer[badkeywordfileName], so the key must
            // exist.
            if (KeywordAnalyzer == null || string.IsNullOrEmpty(badkeywordfileName) || KeywordAnalyzer.ContainsKey(badkeywordfileName) == false)
                return;
            if (checkItemsAround)
            {
                AddDetail("CheckBadKeywords: Checking all items around the fields", this.ItemName);
                // The rule object is created once and reused on later calls; its tolerance is
                // reset for each result.
                if (this.intermediateWordRule == null)
                    this.intermediateWordRule = new NoIntermediateWord();
                // A manual index is used because results are removed while walking: after a
                // removal the next result shifts into slot i, so i stays put.
                do
                {
                    RecognitionResult r = fieldResults[i];
                    bool removed = false;
                    if (this.Testmode)
                        AddDetail("CheckBadKeywords: Checking result", r);
                    // The tolerance follows each result's height, so taller text gets a larger
                    // tolerance.
                    this.intermediateWordRule.Tolerance = r.Region.Height;
                    if (this.Testmode)
                        AddDetail("CheckBadKeywords: Setting intermediate word tolerance to "  + r.Region.Height);
                    this.intermediateWordRule.PreSetRecognitionObjects(this);

                    Rectangle rectTop = Rectangle.Empty;
                    if ((this.badLabelAlignment & Alignments.Top) == Alignments.Top)
                    {
                        if (this.Testmode)
                            AddDetail("CheckBadKeywords: Getting region above the field", rectTop);
                        // Example: a result at (500,300) with width 100 and height 20 gives
                        // rectTop = (470, 240, 200, 60), covering x 470 to 670 and y 240 to 300,
                        // directly above the result.
                        rectTop = new Rectangle(r.Region.Left - 30, r.Region.Top - r.Region.Height * 3, r.Region.Width * 2, r.Region.Height * 3);
                    }

                    Rectangle rectLeft = Rectangle.Empty;
                    if ((this.badLabelAlignment & Alignments.Left) == Alignments.Left)
                    {
                        // Same result: rectLeft = (500 - 400, 270, 400, 80) = (100, 270, 400, 80),
                        // a band twenty heights wide ending at the result's left edge, with 30
                        // pixels of margin above and below.
                        rectLeft = new Rectangle(r.Region.Left - r.Region.Height * 20, r.Region.Top - 30, r.Region.Height * 20, r.Region.Height + 60);
                        if (this.Testmode)
                            AddDetail("CheckBadKeywords: Getting region left from the field", rectLeft);
                    }

                    Rectangle rectBottom = Rectangle.Empty;
                    if ((this.badLabelAlignment & Alignments.Bottom) == Alignments.Bottom)
                    {
                        // Same result: rectBottom = (470, 320, 200, 60), starting at the result's
                        // bottom edge and three heights tall.
                        rectBottom = new Rectangle(r.Region.Left - 30, r.Region.Bottom, r.Region.Width * 2, r.Region.Height * 3);
                        if (this.Testmode)
                            AddDetail("CheckBadKeywords: Getting region below from the field", rectBottom);
                    }

                    // A disabled side stays Rectangle.Empty, and no item can match it, because X >
                    // 0 and Right < 0 cannot both hold. Containment is strict, as in
                    // GetFieldCandidates.
                    OcrItem[] shortGroups = OcrResults.OcrPages[Page - 1].ShortGroups.Where(
                        v => v.Region.X > rectTop.X && v.Region.Y > rectTop.Y && v.Region.Right < rectTop.Right &&
                             v.Region.Bottom < rectTop.Bottom ||
                        v.Region.X > rectLeft.X && v.Region.Y > rectLeft.Y && v.Region.Right < rectLeft.Right &&
                             v.Region.Bottom < rectLeft.Bottom ||
                        v.Region.X > rectBottom.X && v.Region.Y > rectBottom.Y && v.Region.Right < rectBottom.Right &&
                            v.Region.Bottom < rectBottom.Bottom).ToArray();
                    if (this.Testmode)
                    {
                        if (shortGroups.Any())
                            this.AddDetail("CheckBadKeywords: Found the following items", shortGroups);
                        else
                            this.AddDetail("CheckBadKeywords: Found no items", shortGroups.ToArray());
                    }
                    List<OcrItem> results = new List<OcrItem>();
                    // The SafeKeywords query on the bad list runs first; the like query runs only
                    // if it found nothing.
                    if ((results = this.KeywordAnalyzer[badkeywordfileName].QuerySafe(shortGroups, keywordPreCorrection, keywordType)).Count > 0)
                    {
                        if (this.Testmode)
                            this.AddDetail("CheckBadKeywords: Found possible items (safe keyword)", results.ToArray());
                        foreach (OcrItem item in results)
                        {
                            // The first bad keyword for which either intermediate-word check
                            // returns false removes the result, and the scan of this result ends.
                            if (this.intermediateWordRule.CheckHorizontalWords(item.Region, r.Region) == false ||
                                this.intermediateWordRule.CheckVerticalWords(item.Region, r.Region) == false)
                            {
                                if (this.Testmode)
                                   this.AddDetail("CheckBadKeywords: Found no word between. Removing item", r);
                                // Removes the first entry equal to r, which is the one at index i.
                                fieldResults.Remove(r);
                                removed = true;
                                break;
                            }
                        }
                        // i advances once for each result that stays.
                        if (!removed) i++;
                    }
                    else if ((results = this.KeywordAnalyzer[badkeywordfileName].QueryLike(shortGroups, keywordType)).Count > 0)
                    {
                        if (this.Testmode)
                            this.AddDetail("CheckBadKeywords: Found possible items (like keyword)", results.ToArray());
                        foreach (OcrItem item in results)
                        {
                            if (this.intermediateWordRule.CheckHorizontalWords(item.Region, r.Region) == false ||
                                this.intermediateWordRule.CheckVerticalWords(item.Region, r.Region) == false)
                            {
                                if (this.Testmode)
                                    this.AddDetail("CheckBadKeywords: Found no word between. Removing item", r);
                                fieldResults.Remove(r);
                                removed = true;
                                break;
                            }
                        }
                        if (!removed) i++;
                    }
                    else
                    {
                        // No bad keyword near this result, so it is kept and the index moves on.
                        i++;
                    }
                } while (i < fieldResults.Count);
                // Called once after the loop, pairing with the PreSetRecognitionObjects calls made
                // for each result.
                this.intermediateWordRule.PostSetRecognitionObjects(this);
            }

            // Second pass: checks the result text itself against the bad list.
            if (!checkItemsAround || checkItemsItself)
            {
                if (this.Testmode)
                    AddDetail("CheckBadKeywords: Check whether the result content is a bad keyword");
                i = 0;
                // The first pass may have removed every result, and the do-while needs at least
                // one entry.
                if (fieldResults.Count == 0)
                    return;
                do
                {
                    RecognitionResult result = fieldResults[i];
                    // An exact match is tested on the uppercased result text, or on the uppercased
                    // CleanText of the linked OCR item when one is set.
                    if (this.KeywordAnalyzer[badkeywordfileName].Container.AllKeywords.Contains(result.Text.ToUpper()) ||
                        (result.LinkedOcrItem.CleanText != null && this.KeywordAnalyzer[badkeywordfileName].Container.AllKeywords.Contains(result.LinkedOcrItem.CleanText.ToUpper())))
                    {
                        if (this.Testmode)
                            this.AddDetail("CheckBadKeywords: Removing result (bad safe keyword)", result);
                        fieldResults.Remove(result);
                    }
                    else if (this.KeywordAnalyzer[badkeywordfileName].Container.AllLikeKeywords.Count(c => result.Text.ToUpper().IndexOf(c) > -1) > 0 ||
                             this.KeywordAnalyzer[badkeywordfileName].Container.AllLikeKeywords.Count(c => result.LinkedOcrItem.Text.ToUpper().IndexOf(c) > -1) > 0)
                    {
                        // Reached when any like keyword occurs as a substring of the uppercased
                        // result text or linked item text; for example, "AB" inside "XABY" removes
                        // the result.
                        if (this.Testmode)
                            this.AddDetail("CheckBadKeywords: Removing result (bad like keyword)", result);
                        fieldResults.Remove(result);
                    }
                    else
                    {
                        // Only kept results advance the index, as in the first pass.
                        i++;
                    }
                } while (i < fieldResults.Count);
            }
        }
        /// <summary>
        /// Returns the keyword field value (formfield) in fieldResults.
        /// Preparation line to use only one fieldresult after all recognition processing is finished.
        /// </summary>        
        void getKeywordFormField()
        {
            // Each named field is tried in turn, and results from all of them build up in
            // fieldResults.
            foreach (string strSearchByFieldContent in this.searchByFieldContents)
            {
                if (this.Testmode)
                    this.AddDetail("GetKeywordFromField: Trying to use field '" + strSearchByFieldContent + "' as keyword");
                // Only a result recorded for this same page can serve as the keyword.
                if (this.Results.ContainsField(strSearchByFieldContent, this.Page))
                {
                    //the result MUST have been found on page this.page
                    RecognitionResult result = Results.GetResult(strSearchByFieldContent, this.Page);
                    string soundex = "";
                    string soundex2 = "";
                    string soundex3 = "";
                    string resultString = result.Text;
                    string linkedOcrItemString = "";
                    string virtualResultFirstPart = "";
                    string virtualResultLastPart = "";
                    // Example: if RemoveNonChar and uppercasing leave "ABCDEFG", the parts become
                    // "ABCD" and "DEFG". A result of five or fewer characters, or one that shrinks
                    // to four or fewer, leaves both parts empty, and the start/end test below is
                    // skipped.
                    if (resultString.Length > 5)
                    {
                        string resultStringCleaned = StaticFunctions.RemoveNonChar(resultString).ToUpper();
                        if (resultStringCleaned.Length > 4)
                        {
                            virtualResultFirstPart = resultStringCleaned.Substring(0, 4);
                            virtualResultLastPart = resultStringCleaned.Substring(resultStringCleaned.Length - 4, 4);
                        }
                    }
                    if (result.LinkedOcrItem != null)
                    {
                        linkedOcrItemString = result.LinkedOcrItem.Text;
                    }
                    // This is an else-if: when SafeKeywords is set, the soundex codes are never
                    // loaded, even if the SoundexKeywords flag is also set.
                    if ((this.keywordRecognitionSteps & RecognitionStep.SafeKeywords) == RecognitionStep.SafeKeywords)
                    {
                        if (keywordPreCorrection != null)
                        {
                            // Pre-correction applies only to the SafeKeywords comparison; both the
                            // result text and the linked item text are corrected.
                            resultString = keywordPreCorrection.Correct(resultString).ToUpper();
                            linkedOcrItemString = keywordPreCorrection.Correct(linkedOcrItemString).ToUpper();
                        }
                    }
                    else if ((this.keywordRecognitionSteps & RecognitionStep.SoundexKeywords) == RecognitionStep.SoundexKeywords)
                    {
                        soundex = result.LinkedOcrItem.OcrSoundex;
                        soundex2 = result.LinkedOcrItem.OcrSoundex2;
                        soundex3 = result.LinkedOcrItem.OcrSoundex3;
                    }
                    // An empty keyword text skips the whole candidate scan for this field.
                    if (resultString != "")
                    {
                        resultString = resultString.ToUpper();
                        linkedOcrItemString = linkedOcrItemString.ToUpper();
                        if (this.Testmode)
                            this.AddDetail("GetKeywordFromField: Checking candidates", candidates);
                        // Reads the candidates from GetFieldCandidates, so Process and Analyze
                        // call this method only after collecting candidates.
                        foreach (OcrItem item in candidates)
                        {
                            // Only a SafeKeywords match sets goNext; it then keeps the soundex,
                            // like and Levenshtein tests from adding the same item again.
                            bool goNext = false;
                            string itemText = item.Text.ToUpper();
                            string itemTextCleaned = string.Empty;
                            if (item.CleanText != null)
                            {
                                itemTextCleaned = item.CleanText.ToUpper();
                            }
                            if ((this.keywordRecognitionSteps & RecognitionStep.SafeKeywords) == RecognitionStep.SafeKeywords)
                            {
                                // An item matches when its uppercased text equals the keyword text
                                // or the linked item's text, or when its cleaned text equals the
                                // keyword text.
                                if ((itemText == resultString || (linkedOcrItemString != "" && itemText == linkedOcrItemString)
                                  || (!string.IsNullOrEmpty(itemTextCleaned) && itemTextCleaned == resultString)))
                                {
                                    fieldResults.Add(item.ToRecognitionResult(ItemName, 100, RecognitionType.SafeKeyword,
                                        Identifier));
                                    goNext = true;
                                    if (this.Testmode)
                                        this.AddDetail("GetKeywordFromField: Found keyword (safe)",
                                            item.ToRecognitionResult(ItemName, 100, RecognitionType.SafeKeyword, Identifier));
                                }
                            }
                            // Compares the item's soundex codes with the three codes loaded from
                            // the keyword result; the first branch that matches adds one result
                            // with confidence 100.
                            if (!goNext && (this.keywordRecognitionSteps & RecognitionStep.SoundexKeywords) == RecognitionStep.SoundexKeywords)
                            {
                                if ((item.OcrSoundex == soundex || item.OcrSoundex == soundex2 || item.OcrSoundex == soundex3))
                                {
                                    fieldResults.Add(item.ToRecognitionResult(ItemName, 100, RecognitionType.SoundexKeyword, Identifier));
                                    if (this.Testmode)
                                        this.AddDetail("GetKeywordFromField: Found keyword (soundex)", item.ToRecognitionResult(ItemName, 100, RecognitionType.SoundexKeyword, Identifier));
                                }
                                else if ((item.OcrSoundex3 == soundex || item.OcrSoundex == soundex2 || item.OcrSoundex == soundex3))
                                {
                                    fieldResults.Add(item.ToRecognitionResult(ItemName, 100, RecognitionType.SoundexKeyword, Identifier));
                                    if (this.Testmode)
                                        this.AddDetail("GetKeywordFromField: Found keyword (soundex)", item.ToRecognitionResult(ItemName, 100, RecognitionType.SoundexKeyword, Identifier));
                                }
                                else if ((item.OcrSoundex2 == soundex || item.OcrSoundex == soundex2 || item.OcrSoundex == soundex3))
                                {
                                    fieldResults.Add(item.ToRecognitionResult(ItemName, 100, RecognitionType.SoundexKeyword, Identifier));
                                    if (this.Testmode)
                                        this.AddDetail("GetKeywordFromField: Found keyword (soundex)", item.ToRecognitionResult(ItemName, 100, RecognitionType.SoundexKeyword, Identifier));
                                }
                            }
                            // Example of the containment test: the keyword "ABCDE" matches the
                            // item "XABCDEY", and the keyword "XABCDEY" matches the item "ABCDE".
                            // Items of four characters or fewer are never tested.
                            if (!goNext && (this.keywordRecognitionSteps & RecognitionStep.LikeKeywords) == RecognitionStep.LikeKeywords)
                            {
                                //try to find the keyword content as part of the item
                                if (itemText.Length > 4 && ((itemText.IndexOf(resultString) > -1)
                                  || (resultString.IndexOf(itemText) > -1)))
                                {
                                    fieldResults.Add(item.ToRecognitionResult(ItemName, 100, RecognitionType.LikeKeyword, Identifier));
                                    if (this.Testmode)
                                        this.AddDetail("GetKeywordFromField: Found keyword (like)", item.ToRecognitionResult(ItemName, 100, RecognitionType.LikeKeyword, Identifier));
                                }
                                // This test is separate from the containment test above, so one
                                // item can be added twice. With parts "ABCD" and "DEFG", the
                                // cleaned item "ABCDXXG" matches the first form (first four plus
                                // last character), and "AXXDEFG" matches the second (first
                                // character plus last four).
                                if (virtualResultFirstPart.Length > 0 && itemText.Length > 4)
                                {
                                    string itemTextCleanedUpper = StaticFunctions.RemoveNonChar(itemText);
                                    if ((itemTextCleanedUpper.StartsWith(virtualResultFirstPart) &&
                                            itemTextCleanedUpper.EndsWith(virtualResultLastPart.Substring(virtualResultLastPart.Length - 1))) ||
                                        (itemTextCleanedUpper.EndsWith(virtualResultLastPart) &&
                                            itemTextCleanedUpper.StartsWith(virtualResultFirstPart.Substring(0, 1))))
                                    {
                                        fieldResults.Add(item.ToRecognitionResult(ItemName, 100, RecognitionType.LikeKeyword, Identifier));
                                        if (this.Testmode)
                                            this.AddDetail("GetKeywordFromField: Found keyword (like / start / end string)",
                                                item.ToRecognitionResult(ItemName, 100, RecognitionType.LikeKeyword, Identifier));
                                    }
                                }
                            }
                            // Any positive return from the fuzzy comparison, called with 74 and
                            // the field type, adds the item. Like every result from this method,
                            // it gets confidence 100.
                            if (!goNext && (this.keywordRecognitionSteps & RecognitionStep.Levensthein) == RecognitionStep.Levensthein)
                            {
                                if (fuzzySearch.GetMatchingQuoteForWordsGeneral(itemText, resultString, 74, this.fieldType) > 0)
                                {
                                    fieldResults.Add(item.ToRecognitionResult(ItemName, 100, RecognitionType.LevenstheinKeyword, Identifier));
                                    if (this.Testmode)
                                        this.AddDetail("GetKeywordFromField: Found keyword (levenshtein)",
                                            item.ToRecognitionResult(ItemName, 100, RecognitionType.LevenstheinKeyword, Identifier));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a result with ToRecognitionResult, then overwrites the linked item, points (equal
        /// to the confidence), item name, analyzer key, SetToRecognized flag, identifier and page.
        /// </summary>
        private void addOcrItemToResults(OcrItem item, List<RecognitionResult> DestinationList, int Confidence, RecognitionType RecognitionType)
        {
            RecognitionResult value = new RecognitionResult(RecognitionSource.Ocr);
                value = item.ToRecognitionResult(ItemName, Confidence, RecognitionType, Identifier);
                value.LinkedOcrItem = item;
                value.Points = Confidence;
                value.ItemName = ItemName;
                value.KeywordAnalyzer = keywordAnalyzerName;
                value.SetToRecognized = setToRecognized;
                value.Identifier = Identifier;
                value.Page = Page;
                DestinationList.Add(value);
        }
        /// <summary>
        /// A null source list, as returned by a query whose analyzer key is missing, adds nothing.
        /// </summary>
        private void addOcrItemsToResults(List<OcrItem> SourceList, List<RecognitionResult> DestinationList, int Confidence, RecognitionType RecognitionType)
        {
            if (SourceList != null)
            {
                foreach (OcrItem item in SourceList)
                {
                    if (Testmode)
                    {
                        // Only in Testmode: looks up which keyword matched, for the test output.
                        // The dictionary index is reached only with a non-null list, which the
                        // queries return only when the key exists.
                        string foundResult = StaticFunctions.FindMatchingKeyword(RecognitionType, this.KeywordAnalyzer[keywordAnalyzerName], item, keywordType);
                      this.AddDetail("Found keyword '" + foundResult + "'", item);
                    }
                    addOcrItemToResults(item, DestinationList, Confidence, RecognitionType);
                }
            }
        }

        /// <summary>
        /// Method to set the default region to work on (looks at the given region creator)
        /// </summary>        
        /// <param name="RegionCreator">The region creator</param>
        public void SetDefaultRegion(IRegionCreator RegionCreator)
        {
            // Priority: the parent's creator at RegionIndex when useParentRegions is set and the
            // index is in range, then this field's own regionCreator, then the whole page.
            // Example: with two parent creators and RegionIndex 2, the own creator is used. The
            // RegionCreator parameter is not read.
            IRegionCreator _RegionCreator = null;
            if (this.useParentRegions == true && this.RegionCreators != null && this.RegionCreators.Length > this.RegionIndex)
            {
                if (this.Testmode)
                {
                    this.AddDetail("Checking region for index " + this.RegionIndex.ToString(), this.ItemName);
                }
                // Cast with "as": if that array entry is not an IRegionCreator, the result is null
                // and the whole page is used.
                _RegionCreator = this.RegionCreators[this.RegionIndex] as IRegionCreator;
            }
            else if (regionCreator != null)
            {
                if (Testmode)
                    AddDetail("Checking region for region creator " + regionCreator.ToString());
                _RegionCreator = regionCreator;
            }
            if (_RegionCreator != null)
            {
                // The creator gets this field's state before CreateRegion and is released after
                // it.
                _RegionCreator.PreSetRecognitionObjects(this);
                this.region = _RegionCreator.CreateRegion();
                if (Testmode) 
                    AddDetail("Created region", this.region);
                _RegionCreator.PostSetRecognitionObjects(this);
            }
            else
            {
                // Whole-page fallback starting at (1,1). Because containment is strict, an item
                // must start past x = 1 and y = 1 and end before the image width + 1 and height +
                // 1; with width 2480, for example, Right must be under 2481.
                this.region = new Rectangle(1, 1, OcrResults.OcrPages[Page - 1].ImageWidth, OcrResults.OcrPages[Page - 1].ImageHeight);
                if (Testmode)
                    AddDetail("Created default region", this.region);
            }
        }

        /// <summary>
        /// The override passes straight through to the base class and only adds the Configurable
        /// attribute.
        /// </summary>
        [Configurable(ConfigurationType.ConfigurationObject)]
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
        #region ICloneable Members

        /// <summary>
        /// Returns object, so callers cast the copy back to RecognitionField.
        /// </summary>
        public object Clone()
        {
            CloneObject co = new CloneObject();
            // CloneObject makes the copy.
            return co.Clone(this);
        }

        #endregion

        /// <summary>
        /// Fuzzy search to get word ratings.
        /// </summary>    
        private FuzzySearch fuzzySearch = new FuzzySearch();

        /// <summary>
        /// Rule to test if there is a non-empty area between two given regions.
        /// </summary>
        private NoIntermediateWord intermediateWordRule = null;

        /// <summary>
        /// Backing field for CheckItemsAround; true by default, so checking the surroundings is on.
        /// </summary>
        private Boolean checkItemsAround = true;

        /// <summary>
        /// Backing field for CheckItemsItself; false by default, so the content check runs only
        /// when CheckItemsAround is off.
        /// </summary>
        private Boolean checkItemsItself = false;


        /// <summary>
        /// List with field results (after analyzing, this list must be empty).
        /// </summary>
        private List<RecognitionResult> fieldResults = new List<RecognitionResult>();
    }
}
