/*
 * Recognizes two related fields on an OCR page: a first item found in configured regions by
 * keyword list, regex or validator, and a second item searched in regions around it. Process runs
 * Initialize, which maps the keyword and field definitions onto first and second roles in the
 * order GetLowestCost picks, then CheckCondition and FindFields. FindFields tries known fields,
 * then exact, fuzzy and like searches, passing each first candidate to FindSecondField, whose
 * spacing, alignment, length and bad-keyword checks gate what FinalizeResults corrects and tags.
 * Fields such as firstItem, createFirstField and the found flags carry state between these steps.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Validation;
using valreza.CaptureThis.FormatProvider;
using valreza.Recognition.InvoiceAmounts;
using valreza.Recognition.Recognition.Regions;
using valreza.Recognition.Regions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition
{
    /// <summary>
    /// This plugin recognizes two fields. One field is indicated by a keyword and patterns (align, regex, validation by plugin). The other field will be recognized by the field positions.
    /// This field is related by the position, if the field has to be below or on the right. Sometimes also some keywords have to be and other not. The plugin checks these conditions too.
    /// </summary>
    [Serializable()]
    public class KeywordFieldFinder : RecognitionBase, IShowRegion
    {
        /// <summary>
        /// Shared by all instances of the plugin; CheckFields uses it to report a missing page
        /// reader or missing word groups for the current page.
        /// </summary>
        [NonSerialized()]
        private static readonly ILog _log = LogManager.GetLogger(typeof(KeywordFieldFinder));

        /// <summary>
        /// Static, so every instance sees the same value. CreateRectangle returns the rightBelow
        /// rectangle when this equals "RightBelow" and the leftFromField rectangle for any other
        /// value, including the empty default.
        /// </summary>
        public static string RegionToSet = string.Empty;

        #region Private Members

        /// <summary>
        /// Copied from keywordDefinition.ExistingFields during setup. When non-null, FindFields
        /// first anchors the second-field search on results already stored under these names, and
        /// when it is non-empty GetLowestCost keeps keyword-first order.
        /// </summary>
        private string[] existingFields;

        // Die Sortierung der gefundenen Items zu einem Feld. In welcher Reihenfolge wird das Feld ausgewählt.
        private SortingType sorting = SortingType.MaxWidth;
        // Die Items, welche bereits erkannt sind, werden bei der Suche ignoriert.
        private bool ignoreRecognized = true;
        // Gibt an, ob ein bereits erkanntes Feld überschrieben werden soll.
        private bool overwriteExisting = false;
        // Sucht das Feld in der Zeile unterhalb vom Schlüsselwort
        private bool checkBelow = true;
        // Die Ausrichtung der Felder muss gleich sein.
        private bool checkAlignment = true;
        // Mutiliert das OCR-Ergebnis, die sehr langsam ist. (Mit Vorsicht einsetzen)
        private bool useCleanOcrWhenNoResult = false;

        // Findet das Feld, wenn ein Keyword leicht abweichend ist.
        private bool useUnsafe = true;
        // Findet das Feld, wenn Teile eines Keywords erkannt worden sind.
        private bool useLike = false;

        // Findet das Feld, wenn das Keyword oder der Regulare Ausdruck zutreffen.
        private bool useSafe = true;

        /// <summary>
        /// Computed by GetLowestCost. True puts the field definition in the first role, uses
        /// leftFromField and aboveAndLeft as the regions for the second search, and makes
        /// FindSecondField scan the one or two preceding lines instead of the following ones.
        /// </summary>
        private bool useFieldFirst = false;

        /// <summary>
        /// When true, the regex and validator checks work on the item's CleanText instead of its
        /// Text; the validator paths swap item.Text temporarily and restore it afterwards.
        /// </summary>
        private bool useCleanOcr;
        /// <summary>
        /// Read only by CheckFieldAlign: when no edge of the two items lines up, true rejects the
        /// pair at once instead of falling back to the horizontal overlap test.
        /// </summary>
        private bool checkOnLine;
        /// <summary>
        /// Set once both definitions exist and the one-time setup has run; nothing in this class
        /// resets it, so the role mapping and dictionary lookups are computed once per instance.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// False while FindFields anchors on existing results, because the first field is already
        /// stored; true for the exact, fuzzy and like searches, where every accepted pair also
        /// yields a result for the first item. FindSecondField also reads it to decide whether a
        /// recognized anchor is skipped.
        /// </summary>
        private bool createFirstField = false;

        // Der Validierer, welcher einen weitere String Formatieren kann.
        private valreza.CaptureThis.Common.Validation.IFieldValidator keywordValidator = null;
        // Der Validierer, welcher einen weitere String Formatieren kann.
        private valreza.CaptureThis.Common.Validation.IFieldValidator fieldValidator = null;
        // Das Verzeichnis, wodurch die Felder anhand von Schlüsselwörtern erkannt werden.
        private KeywordAnalyzer fieldAnalyzer = null;
        /// <summary>
        /// Resolved in Initialize from the base KeywordAnalyzer dictionary by the definition's file
        /// name; stays null when the name is empty or not in the dictionary, which turns off
        /// keyword matching for that side.
        /// </summary>
        private KeywordAnalyzer keywordAnalyer = null;
        /// <summary>
        /// Bad-keyword dictionaries for each definition, resolved the same way; they reach
        /// CheckFields only through the role-based aliases below.
        /// </summary>
        private KeywordAnalyzer badFieldAnalyzer = null;
        private KeywordAnalyzer badKeywordAnalyer = null;
        // Der Name des Verzeichnises anhand dessen die Felder erkannt werden.
        private KeywordAnalyzer firstAnalyzer = null;
        /// <summary>
        /// The first and second analyzers are aliases of the keyword and field analyzers, swapped
        /// by useFieldFirst, so the search methods never need to know which definition leads.
        /// </summary>
        private KeywordAnalyzer secondAnalyzer = null;
        /// <summary>
        /// Consulted by CheckFields on the candidate and its neighbouring words; any exact or near
        /// hit in that context rejects the pair.
        /// </summary>
        private KeywordAnalyzer firstBadKeywordAnalyzer = null;
        private KeywordAnalyzer secondBadKeywordAnalyer = null;

        /// <summary>
        /// Used in test-mode details and written to the result's KeywordAnalyzer property when a
        /// dictionary hit produced the result.
        /// </summary>
        private string firstAnalyzerName = null;
        private string secondAnalyzerName = null;

        // Der Validierer, welcher einen weitere String Formatieren kann.
        private valreza.CaptureThis.Common.Validation.IFieldValidator firstValidator = null;
        // Der Validierer, welcher einen weitere String Formatieren kann.
        private valreza.CaptureThis.Common.Validation.IFieldValidator secondValidator = null;

        //Der Bereich, welches nach dem Feld durchsucht wird.
        private LeftFromField leftFromField = new LeftFromField();
        //Der Bereich, welches nach dem Feld durchsucht wird.
        private RightFromField rightFromField = new RightFromField();
        //Der Bereich, welches nach dem Feld durchsucht wird.
        private AboveAndLeft aboveAndLeft = new AboveAndLeft();
        //Der Bereich, welches nach dem Feld durchsucht wird. Das Feld muss unterhalb vom Keyword liegen
        private RightBelow rightBelow = new RightBelow();
        /// <summary>
        /// Configured page regions in which first-item candidates are searched; each element is
        /// used through an IRegionCreator cast. Initialize puts a single CompletePage creator here
        /// when none are configured.
        /// </summary>
        private object[] regionCreators;

        // Der reguläre Ausdruck, wodurch die Felder erkannt werden.
        private string[] firstRegexes = null;
        /// <summary>
        /// Set to IgnoreCase in Initialize when the definition in the first role asks for it;
        /// otherwise the role's regexes match case-sensitively.
        /// </summary>
        private RegexOptions firstRegexOptions = RegexOptions.None;
        // Der reguläre Ausdruck, wodurch die Felder erkannt werden.
        private string[] secondRegexes = null;
        private RegexOptions secondRegexOptions = RegexOptions.None;
        /// <summary>
        /// Unlike the role-based options, these follow the keyword and field definitions directly;
        /// FindLike reads keywordRegexOptions for its fallback keyword regexes.
        /// </summary>
        private RegexOptions keywordRegexOptions = RegexOptions.None;
        private RegexOptions fieldRegexOptions = RegexOptions.None;

        // Der Levenstein-Faktor, wie ähnlich die Felder dem eingegebenem Schlüsselwort sein müssen.
        private int firstFuzzyPoints = 0;
        // Der Levenstein-Faktor, wie ähnlich die Felder dem eingegebenem Schlüsselwort sein müssen.
        private int secondFuzzyPoints = 0;

        // Die Region, an welcher das Schlüsselwort erkannt sein muss.
        private IRegionCreator firstRegion = null;
        // Die Region, an welcher das erkannte Feld sich befinden muss.
        private IRegionCreator secondRegion = null;

        // Ein Validator, welcher einen String präformatieren kann.
        private IPreCorrectionProvider firstPreCorrection = null;
        // Ein Validator, welcher einen String nachformatieren kann.
        private IPreCorrectionProvider secondPreCorrection = null;
        // Ein Validator, welcher einen String präformatieren kann.
        private IPreCorrectionProvider firstPostCorrection = null;
        // Ein Validator, welcher einen String nachformatieren kann.
        private IPreCorrectionProvider secondPostCorrection = null;

        // Der Feldname des ersten Feldes. (Welches durch das Schlüsselwort oder regulärem Ausdruck gefunden wird)
        private String firstFieldName = null;
        // Der Feldname des zweiten Feldes.
        private String secondFieldName = null;

        // Die maximale Wortmenge zwischen den beiden Feldern. (-1 bedeutet, dass es unendlich viele Worte sein dürfte)
        private int maxWordsBetween;

        private string firstBadKeywordFilename = null;
        private string secondBadKeywordFilename = null;

        /// <summary>
        /// When true, FinalizeResults replaces the result text with the Targetname of a dictionary
        /// keyword whose text equals it, ignoring case.
        /// </summary>
        private bool firstUseTarget = false;
        private bool secondUseTarget = false;
        /// <summary>
        /// Allows a fuzzy comparison as a fallback when no exactly matching target keyword exists.
        /// </summary>
        private bool firstUseFuzzyTarget = false;
        private bool secondUseFuzzyTarget = false;

        /// <summary>
        /// Lengths per definition; the role-based copies below are the ones CheckFields enforces,
        /// and a value of 0 turns that bound off.
        /// </summary>
        private int keywordMaxLength = 0;
        private int fieldMaxLength = 0;
        private int keywordMinLength = 0;
        private int fieldMinLength = 0;

        private int firstMinLength = 0;
        private int firstMaxLength = 0;
        private int secondMinLength = 0;
        private int secondMaxLength = 0;

        /// <summary>
        /// Both definitions are required: Initialize returns before any setup when either is null.
        /// </summary>
        private KeywordFieldDefinition keywordDefinition;
        private KeywordFieldDefinition fieldDefinition;

        /// <summary>
        /// Role-based field types; GetItems uses them for MaxValue sorting, and CheckNoWordsBetween
        /// ignores currency tokens when either of them is Amount.
        /// </summary>
        private FieldType firstFieldType;
        private FieldType secondFieldtype;

        /// <summary>
        /// Exact texts that disqualify a candidate when found as a short group on its line
        /// (horizontal) or in its column (vertical); see CheckBadKeywordsHorizontal and
        /// CheckBadKeywordsVertical.
        /// </summary>
        private string[] secondBadKeywordsHorizontal;
        private string[] firstBadKeywordsHorizontal;
        private string[] firstBadKeywordsVertical;
        private string[] secondBadKeywordsVertical;

        /// <summary>
        /// The anchor currently being tried. FindSecondField sets it, the second-field checks
        /// compare every candidate against it, and Initialize clears it at the start of each run.
        /// </summary>
        private OcrItem firstItem = null;
        /// <summary>
        /// The last pair handed to FinalizeResults; FinalizeRecognitionObjects clears both after
        /// each run.
        /// </summary>
        private RecognitionResult firstRes = null;
        private RecognitionResult secondRes = null;
        /// <summary>
        /// Set by FindSecondField to choose which tests CheckNoWordsBetween performs: the first
        /// region pass tests only the horizontal gap, the later passes test both the horizontal and
        /// the vertical gap.
        /// </summary>
        private bool horizontal = false;
        private bool vertical = false;
        /// <summary>
        /// Measures one Process call; the elapsed time goes into the time results and, in test
        /// mode, into the details.
        /// </summary>
        private System.Diagnostics.Stopwatch sw;
        #endregion

        #region Public Property

        /// <summary>
        /// Decides the order GetItems returns candidates in, which decides which item is tried
        /// first and therefore which one wins when several would pass.
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.EnumConfiguration), "", "", "priorize field result:", 0)]
        public SortingType Sorting
        {
            get { return sorting; }
            set { sorting = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Main", "", "Ignore already recognized fields? (true recommended)", 6)]
        public bool IgnoreRecognized
        {
            get { return ignoreRecognized; }
            set { ignoreRecognized = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Main", "", "Overwrite existing field values? (false recommended)", 5)]
        public bool OverwriteExisting
        {
            get { return overwriteExisting; }
            set { overwriteExisting = value; }
        }

        /// <summary>
        /// False skips the line scans and the second region in FindSecondField as well as the
        /// vertical part of CheckNoWordsBetween.
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Main", "", "Check items below and on line?", 4)]
        public bool CheckBelow
        {
            get { return checkBelow; }
            set { checkBelow = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Main", "", "Check the field alignment?", 4)]
        public bool CheckAlignment
        {
            get { return checkAlignment; }
            set { checkAlignment = value; }
        }

        /// <summary>
        /// Only the second-field validator stage retries with CleanText, and only when the first
        /// validation returned nothing and the clean text differs from the text.
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Main", "", "Remove special chars from strings when first Try not successfull?", 4)]
        public bool UseCleanOcrWhenNoResult
        {
            get { return useCleanOcrWhenNoResult; }
            set { useCleanOcrWhenNoResult = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Main", "", "Remove special chars from strings?", 3)]
        public bool UseCleanOcr
        {
            get { return useCleanOcr; }
            set { useCleanOcr = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Main", "", "Fields must be on line?", 3)]
        public bool CheckOnLine
        {
            get { return checkOnLine; }
            set { checkOnLine = value; }
        }

        /// <summary>
        /// Turns FindUnsafe on or off; CheckSecondFieldUnsafe also returns false immediately when
        /// it is off, so its callers need no extra test.
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Main", "", "Use fuzzy algorithm to recognize results?", 3)]
        public bool UseUnsafe
        {
            get { return useUnsafe; }
            set { useUnsafe = value; }
        }

        /// <summary>
        /// Turns FindLike on, the last search FindFields tries.
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Main", "", "Use like algorithm to recognize results?", 4)]
        public bool UseLike
        {
            get { return useLike; }
            set { useLike = value; }
        }

        /// <summary>
        /// Turns FindSafe on, the first search FindFields tries after the existing-field search.
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "Main", "", "Use safe algorithm to recognize results?", 4)]
        public bool UseSafe
        {
            get { return useSafe; }
            set { useSafe = value; }
        }

        /// <summary>
        /// Each element is used through an IRegionCreator cast in Initialize, FindSafe, FindUnsafe,
        /// FindLike and FinalizeRecognitionObjects.
        /// </summary>
        [SerializeToScript()]
        [Attributes.Configurable(valreza.Recognition.Attributes.ConfigurationType.ConfigurationObject)]
        public virtual Object[] RegionCreators
        {
            get
            {
                return regionCreators;
            }
            set
            {
                regionCreators = value;
            }
        }

        /// <summary>
        /// The initializer only sets this backing field; the region objects receive the value only
        /// when the setter runs, so until then they keep their own values.
        /// </summary>
        private int heightMultiplicator = 10;
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), "Region Below", "Settings", "Multiplies with the height of the field", 0, Control = "TrackBar")]
        public int HeightMultiplicator
        {
            get { return heightMultiplicator; }
            set
            {
                heightMultiplicator = value;
                // Applied to both vertical search regions, so the keyword-first and field-first
                // orders share one setting.
                rightBelow.HeightMultiplicator = value;
                aboveAndLeft.HeightMultiplicator = value;
            }
        }

        private int widthMultiplicator = 15;
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), "Region Below", "Settings", "Multiplies with the width of the field", 0, Control = "TrackBar")]
        public int WidthMultiplicator
        {
            get { return widthMultiplicator; }
            set
            {
                widthMultiplicator = value;
                rightBelow.WidthMultiplicator = value;
                aboveAndLeft.WidthMultiplicator = value;
            }
        }
        /// <summary>
        /// The same value widens rightBelow to the left and aboveAndLeft to the right, since the
        /// two regions mirror each other for the two search orders.
        /// </summary>
        private int toLeftMultiplicator = 2;
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), "Region Below", "Settings", "Fade to left", 0, Control = "TrackBar")]
        public int ToLeftMultiplicator
        {
            get { return toLeftMultiplicator; }
            set
            {
                toLeftMultiplicator = value;
                rightBelow.ToLeftMultiplicator = value;
                aboveAndLeft.ToRightMultiplicator = value;
            }
        }

        /// <summary>
        /// Forwarded to leftFromField and rightFromField, the horizontal regions that serve as
        /// firstRegion in the two search orders.
        /// </summary>
        private int rightHeightMultiplicator = 10;
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), "Region Right", "Settings", "Multiplies with the height of the field", 0, Control = "TrackBar")]
        public int RightHeightMultiplicator
        {
            get { return rightHeightMultiplicator; }
            set
            {
                rightHeightMultiplicator = value;
                leftFromField.HeightMultiplicator = value;
                rightFromField.HeightMultiplicator = value;
            }
        }

        private int rightWidthMultiplicator = 15;
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), "Region Right", "Settings", "Multiplies with the width of the field", 0, Control = "TrackBar")]
        public int RightWidthMultiplicator
        {
            get { return rightWidthMultiplicator; }
            set
            {
                rightWidthMultiplicator = value;
                leftFromField.WidthMultiplicator = value;
                rightFromField.WidthMultiplicator = value;
            }
        }

        /// <summary>
        /// How many fields can be between the keyword and the field
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "", "", "How many fields can be between the keyword and the field", 0)]
        public int MaxWordsBetween
        {
            // -1 turns off CheckNoWordsBetween entirely; 0 rejects a pair as soon as the gap holds
            // a word that exceeds the tolerance.
            get { return maxWordsBetween; }
            set { maxWordsBetween = value; }
        }

        [SerializeToScript(null, true)]
        public KeywordFieldDefinition KeywordDefinition
        {
            get { return keywordDefinition; }
            set { keywordDefinition = value; }
        }


        [SerializeToScript(null, true)]
        public KeywordFieldDefinition FieldDefinition
        {
            get { return fieldDefinition; }
            set { fieldDefinition = value; }
        }

        /// <summary>
        /// Set just around a FinalizeResults call so the second result is tagged as a dictionary
        /// hit, then reset so the next candidate starts untagged.
        /// </summary>
        private bool foundSecondKeyword = false;
        /// <summary>
        /// Set while a dictionary-matched first item is being tried in FindSafe or FindUnsafe and
        /// cleared again when that item fails.
        /// </summary>
        private bool foundFirstKeyword = false;


        /// <summary>
        /// Mark fuzzy dictionary hits; FinalizeResults then sets RecognitionType.UnsafeKeyword
        /// instead of FieldRecognitionByKeyword.
        /// </summary>
        private bool foundFirstUnsafe = false;
        private bool foundSecondUnsafe = false;

        /// <summary>
        /// The first item's raw text, saved by FindSafe before its validator stage may replace the
        /// text with CleanText; FinalizeResults writes it back onto the first result when it is
        /// non-empty.
        /// </summary>
        private string originalText = string.Empty;

        #endregion

        #region Private Methods
        private bool FindField(Rectangle region)
        {

            return true;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="Exception"/>
        private void Initialize()
        {
            // Recreated on every run so results of earlier runs are not reported again; firstItem
            // is cleared for the same reason.
            FinalResults = new List<RecognitionResult[]>();
            firstItem = null;

            // The block below runs once per instance: it resolves validators and dictionaries,
            // picks the search order and fills all first/second role fields.
            if (!this.initialized)
            {

                //Check if needed properties are not null
                if (fieldDefinition == null || keywordDefinition == null)
                {
                    // Returns before initialized is set, so setup is retried on the next run, and
                    // the region creators and validators below are not pre-set either.
                    return;
                }

                if (regionCreators == null || regionCreators.Length == 0)
                {
                    // Guarantees at least one region, so the searches scan the whole page when
                    // nothing is configured.
                    regionCreators = new object[] { new valreza.Recognition.Recognition.Regions.CompletePage() };
                }

                //Create field validators
                if (keywordDefinition != null)
                {

                    existingFields = keywordDefinition.ExistingFields;

                    if (keywordDefinition.FieldValidator == null)
                    {
                        // A validator derived from the field type is stored on the definition
                        // itself, so later runs and FindLike, which reads it from there, reuse the
                        // same instance.
                        keywordDefinition.FieldValidator = this.GetFieldValidator(keywordDefinition.Fieldtype);
                    }

                    //Zuweisen, ich weiß grauslig
                    if (keywordDefinition.FieldValidator != null)
                    {
                        // The as-cast leaves keywordValidator null when the stored object is not
                        // an IFieldValidator, which turns off the validator stage for this side.
                        this.keywordValidator = keywordDefinition.FieldValidator as IFieldValidator;
                    }

                    //Create keyword dictionaries
                    if (this.KeywordAnalyzer != null)
                    {
                        // Both a non-empty file name and a matching dictionary entry are required;
                        // otherwise the analyzer stays null.
                        if (!string.IsNullOrEmpty(keywordDefinition.KeywordFilename) && this.KeywordAnalyzer.ContainsKey(keywordDefinition.KeywordFilename))
                        {
                            keywordAnalyer = this.KeywordAnalyzer[keywordDefinition.KeywordFilename];
                        }
                        if (!string.IsNullOrEmpty(keywordDefinition.BadKeywordFilename) && this.KeywordAnalyzer.ContainsKey(keywordDefinition.BadKeywordFilename))
                        {
                            badKeywordAnalyer = this.KeywordAnalyzer[keywordDefinition.BadKeywordFilename];
                        }
                    }
                }

                if (fieldDefinition != null)
                {

                    if (fieldDefinition.FieldValidator == null)
                    {
                        fieldDefinition.FieldValidator = this.GetFieldValidator(fieldDefinition.Fieldtype);
                    }

                    //Zuweisen, ich weiß grauslig
                    if (fieldDefinition.FieldValidator != null)
                    {
                        this.fieldValidator = fieldDefinition.FieldValidator as IFieldValidator;
                    }

                    //Create keyword dictionaries
                    if (this.KeywordAnalyzer != null)
                    {
                        if (!string.IsNullOrEmpty(fieldDefinition.KeywordFilename) && this.KeywordAnalyzer.ContainsKey(fieldDefinition.KeywordFilename))
                        {
                            fieldAnalyzer = this.KeywordAnalyzer[fieldDefinition.KeywordFilename];
                        }
                        if (!string.IsNullOrEmpty(fieldDefinition.BadKeywordFilename) && this.KeywordAnalyzer.ContainsKey(fieldDefinition.BadKeywordFilename))
                        {
                            badFieldAnalyzer = this.KeywordAnalyzer[fieldDefinition.BadKeywordFilename];
                        }
                    }
                }

                initialized = true;

                // Must run after the analyzers and validators are resolved, because it counts
                // dictionary keywords and checks whether validators exist.
                GetLowestCost();

                // Field-first order: the field definition is searched first, and its keyword is
                // then looked for to its left (leftFromField) and above-left (aboveAndLeft).
                if (useFieldFirst)
                {
                    firstAnalyzer = fieldAnalyzer;
                    secondAnalyzer = keywordAnalyer;

                    firstBadKeywordAnalyzer = badFieldAnalyzer;
                    secondBadKeywordAnalyer = badKeywordAnalyer;

                    firstValidator = fieldValidator;
                    secondValidator = keywordValidator;
                    firstRegion = leftFromField;
                    secondRegion = aboveAndLeft;
                    firstRegexes = fieldDefinition.Regexes;
                    secondRegexes = keywordDefinition.Regexes;
                    firstFieldName = fieldDefinition.FieldName;
                    secondFieldName = keywordDefinition.FieldName;
                    firstFuzzyPoints = fieldDefinition.LevenstheinPoints;
                    secondFuzzyPoints = keywordDefinition.LevenstheinPoints;

                    firstFieldType = fieldDefinition.Fieldtype;
                    secondFieldtype = keywordDefinition.Fieldtype;

                    firstBadKeywordsHorizontal = fieldDefinition.BadKeywordsOnlineHorizontal;
                    secondBadKeywordsHorizontal = KeywordDefinition.BadKeywordsOnlineHorizontal;
                    firstBadKeywordsVertical = fieldDefinition.BadKeywordsOnlineVertical;
                    secondBadKeywordsVertical = KeywordDefinition.BadKeywordsOnlineVertical;

                    // Both the role-based and the definition-based options are set; none of them
                    // is reset to None later, since this setup runs once.
                    if (fieldDefinition.IgnoreCase)
                    {
                        firstRegexOptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                        fieldRegexOptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                    }

                    if (keywordDefinition.IgnoreCase)
                    {
                        secondRegexOptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                        keywordRegexOptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                    }

                    fieldMaxLength = fieldDefinition.MaxLength;
                    keywordMaxLength = keywordDefinition.MaxLength;
                    fieldMinLength = fieldDefinition.MinLength;
                    keywordMinLength = keywordDefinition.MinLength;

                    firstMinLength = fieldDefinition.MinLength;
                    firstMaxLength = fieldDefinition.MaxLength;
                    secondMinLength = keywordDefinition.MinLength;
                    secondMaxLength = keywordDefinition.MaxLength;

                    firstAnalyzerName = fieldDefinition.KeywordFilename;
                    secondAnalyzerName = keywordDefinition.KeywordFilename;

                    firstUseTarget = fieldDefinition.UseTargetField;
                    secondUseTarget = keywordDefinition.UseTargetField;

                    firstUseFuzzyTarget = fieldDefinition.UseFuzzyTarget;
                    secondUseFuzzyTarget = keywordDefinition.UseFuzzyTarget;

                    // The definition's pre-correction is handed to the validator only when the
                    // validator has none, so a validator's own pre-correction is kept.
                    if (firstValidator != null)
                        if (firstValidator.PreCorrection == null)
                            firstValidator.PreCorrection = fieldDefinition.PreCorrection;

                    if (secondValidator != null)
                        if (secondValidator.PreCorrection == null)
                            secondValidator.PreCorrection = keywordDefinition.PreCorrection;

                    // The role-level pre- and post-corrections are used directly by the regex
                    // checks and by FinalizeResults, independent of the validators.
                    if (fieldDefinition.PreCorrection != null)
                        firstPreCorrection = fieldDefinition.PreCorrection as IPreCorrectionProvider;

                    if (keywordDefinition.PreCorrection != null)
                        secondPreCorrection = keywordDefinition.PreCorrection as IPreCorrectionProvider;

                    if (fieldDefinition.PostCorrection != null)
                        firstPostCorrection = fieldDefinition.PostCorrection as IPreCorrectionProvider;

                    if (keywordDefinition.PostCorrection != null)
                        secondPostCorrection = keywordDefinition.PostCorrection as IPreCorrectionProvider;
                }
                else
                {
                    // Keyword-first order: the keyword definition is searched first, and the field
                    // is then looked for to its right (rightFromField) and right-below
                    // (rightBelow).
                    secondAnalyzer = fieldAnalyzer;
                    firstAnalyzer = keywordAnalyer;

                    secondBadKeywordAnalyer = badFieldAnalyzer;
                    firstBadKeywordAnalyzer = badKeywordAnalyer;


                    secondValidator = fieldValidator;
                    firstValidator = keywordValidator;
                    secondRegion = rightBelow;
                    firstRegion = rightFromField;
                    secondRegexes = fieldDefinition.Regexes;
                    firstRegexes = keywordDefinition.Regexes;
                    firstFuzzyPoints = keywordDefinition.LevenstheinPoints;
                    secondFuzzyPoints = fieldDefinition.LevenstheinPoints;

                    firstFieldType = keywordDefinition.Fieldtype;
                    secondFieldtype = fieldDefinition.Fieldtype;

                    if (fieldDefinition.IgnoreCase)
                    {
                        secondRegexOptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                        fieldRegexOptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                    }

                    if (keywordDefinition.IgnoreCase)
                    {
                        firstRegexOptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                        keywordRegexOptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                    }

                    fieldMaxLength = fieldDefinition.MaxLength;
                    keywordMaxLength = keywordDefinition.MaxLength;
                    fieldMinLength = fieldDefinition.MinLength;
                    keywordMinLength = keywordDefinition.MinLength;

                    firstMinLength = keywordDefinition.MinLength;
                    firstMaxLength = keywordDefinition.MaxLength;
                    secondMinLength = fieldDefinition.MinLength;
                    secondMaxLength = fieldDefinition.MaxLength;

                    secondFieldName = fieldDefinition.FieldName;
                    firstFieldName = keywordDefinition.FieldName;

                    secondAnalyzerName = fieldDefinition.KeywordFilename;
                    firstAnalyzerName = keywordDefinition.KeywordFilename;

                    secondUseTarget = fieldDefinition.UseTargetField;
                    firstUseTarget = keywordDefinition.UseTargetField;

                    secondUseFuzzyTarget = fieldDefinition.UseFuzzyTarget;
                    firstUseFuzzyTarget = keywordDefinition.UseFuzzyTarget;

                    firstBadKeywordsHorizontal = KeywordDefinition.BadKeywordsOnlineHorizontal;
                    secondBadKeywordsHorizontal = fieldDefinition.BadKeywordsOnlineHorizontal;
                    firstBadKeywordsVertical = KeywordDefinition.BadKeywordsOnlineVertical;
                    secondBadKeywordsVertical = fieldDefinition.BadKeywordsOnlineVertical;
                    // As in the other branch, a validator without pre-correction receives the
                    // definition's one; the unconditional assignments further down set the role
                    // pre-correction whenever the definition has one.
                    if (secondValidator != null)
                    {
                        if (secondValidator.PreCorrection == null)
                        {
                            secondValidator.PreCorrection = fieldDefinition.PreCorrection;
                            secondPreCorrection = fieldDefinition.PreCorrection as IPreCorrectionProvider;
                        }
                    }
                    if (firstValidator != null)
                    {
                        if (firstValidator.PreCorrection == null)
                        {
                            firstValidator.PreCorrection = keywordDefinition.PreCorrection;
                            firstPreCorrection = keywordDefinition.PreCorrection as IPreCorrectionProvider;
                        }
                    }

                    if (fieldDefinition.PreCorrection != null)
                        secondPreCorrection = fieldDefinition.PreCorrection as IPreCorrectionProvider;

                    if (keywordDefinition.PreCorrection != null)
                        firstPreCorrection = keywordDefinition.PreCorrection as IPreCorrectionProvider;

                    if (fieldDefinition.PostCorrection != null)
                        secondPostCorrection = fieldDefinition.PostCorrection as IPreCorrectionProvider;

                    if (keywordDefinition.PostCorrection != null)
                        firstPostCorrection = keywordDefinition.PostCorrection as IPreCorrectionProvider;
                }

                // In test mode the plugin name and the entries of both dictionaries are listed
                // once, when setup runs.
                if (Testmode)
                {
                    AddDetail("Name: " + ItemName, null);
                }

                if (firstAnalyzer != null)
                {
                    if (Testmode)
                    {
                        RecognitionObjectProcessingDetail detail = AddDetail("Keyword field container '" + firstAnalyzerName + "'", null);
                        foreach (Keyword kw in firstAnalyzer.Container.KeyWords)
                        {
                            AddDetail(kw.Text, detail);
                        }
                    }
                }

                if (secondAnalyzer != null)
                {
                    if (Testmode)
                    {
                        RecognitionObjectProcessingDetail detail = AddDetail("Recognition field container '" + secondAnalyzerName + "'", null);
                        foreach (Keyword kw in secondAnalyzer.Container.KeyWords)
                        {
                            AddDetail(kw.Text, detail);
                        }
                    }
                }
            }

            // Runs on every call: each region creator and validator gets
            // PreSetRecognitionObjects(this) before the search, balanced by
            // PostSetRecognitionObjects in FinalizeRecognitionObjects, which Process calls in its
            // finally block.
            IRegionCreator creator = null;
            if (regionCreators != null)
            {
                foreach (var obj in regionCreators)
                {
                    creator = obj as IRegionCreator;
                    creator.PreSetRecognitionObjects(this);
                }
            }
            if (firstValidator != null)
            {
                (firstValidator as RecognitionObjectBase).PreSetRecognitionObjects(this);
            }

            if (secondValidator != null)
            {
                (secondValidator as IRecognitionObject).PreSetRecognitionObjects(this);
            }
        }

        /// <summary>
        /// Chooses the search order, where true means the field definition leads. The first rule
        /// that returns wins; the size comparison further down sets a value without returning, so
        /// the later rules can still override it.
        /// </summary>
        private void GetLowestCost()
        {
            useFieldFirst = false;
            // Existing fields mean the first field is already known from other results, so
            // keyword-first order is kept.
            if (existingFields != null && existingFields.Length > 0)
            {
                useFieldFirst = false;
                return;
            }

            // An explicit UseFieldFirst on the field definition forces field-first, and one on the
            // keyword definition forces keyword-first; the field definition is checked first, so
            // it wins when both are set.
            if (fieldDefinition.UseFieldFirst)
            {
                useFieldFirst = true;
                return;
            }
            if (keywordDefinition.UseFieldFirst)
            {
                useFieldFirst = false;
                return;
            }

            // A missing dictionary counts as 0 entries.
            int fieldCount = 0;
            int keywordCount = 0;
            if (keywordAnalyer != null)
            {
                keywordCount = keywordAnalyer.Container.KeyWords.Count;
            }
            if (fieldAnalyzer != null)
            {
                fieldCount = fieldAnalyzer.Container.KeyWords.Count;
            }


            // Example: 40 keyword entries against 5 field entries sets field-first, so the shorter
            // list is matched first; a count of 0 on either side skips this rule.
            if (keywordCount > fieldCount && fieldCount != 0 && keywordCount != 0)
            {
                useFieldFirst = true;
            }

            // A short field dictionary (1 to 9 entries) without a validator leads, e.g. 3 entries
            // and no field validator; this return also overrides the size rule above.
            if (fieldCount != 0 && fieldCount < 10 && this.fieldValidator == null)
            {
                useFieldFirst = true;
                return;
            }

            // The same rule for a short keyword dictionary, which keeps keyword-first; it is only
            // reached when the field rule did not apply.
            if (keywordCount != 0 && keywordCount < 10 && this.keywordValidator == null)
            {
                useFieldFirst = false;
                return;
            }

            // When both types are slow (Amount, Number or TelNo) and the field side has no
            // dictionary, the field leads; in every other case the value left by the size rule
            // stands.
            if (IsSlowFieldType(keywordDefinition.Fieldtype))
            {
                if (IsSlowFieldType(fieldDefinition.Fieldtype))
                {
                    if (fieldCount == 0)
                    {
                        useFieldFirst = true;
                    }

                    return;

                }
            }
        }

        /// <summary>
        /// Undoes the per-run setup of Initialize: each region creator and validator gets
        /// PostSetRecognitionObjects(this), and the per-run result and text fields are cleared.
        /// Process calls it from finally, so it also runs after an exception.
        /// </summary>
        private void FinalizeRecognitionObjects()
        {

            IRegionCreator creator = null;
            if (regionCreators != null)
            {
                foreach (var obj in regionCreators)
                {
                    creator = obj as IRegionCreator;
                    creator.PostSetRecognitionObjects(this);
                }
            }
            if (firstValidator != null)
            {
                (firstValidator as IRecognitionObject).PostSetRecognitionObjects(this);
            }

            if (secondValidator != null)
            {
                (secondValidator as IRecognitionObject).PostSetRecognitionObjects(this);
            }

            firstRes = null;
            secondRes = null;
            originalText = string.Empty;
        }

        /// <summary>
        /// Only Amount, Number and TelNo count as slow; GetLowestCost uses this to let the field
        /// side lead when both sides are slow.
        /// </summary>
        private bool IsSlowFieldType(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Amount:
                    return true;
                case FieldType.Number:
                    return true;
                case FieldType.BIC:
                    return false;
                case FieldType.FileMakerIdNumber:
                    return false;
                case FieldType.Email:
                    return false;
                case FieldType.Date:
                    return false;
                case FieldType.IBAN:
                    return false;
                case FieldType.MatchCode:
                    return false;
                case FieldType.TelNo:
                    return true;
                case FieldType.VatNumber:
                    return false;
                case FieldType.Zip_City:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Post-processes an accepted pair in place: it restores the first item's raw text,
        /// validates against the field configuration, maps texts to dictionary targets or applies
        /// post-correction, and sets analyzer name and recognition type from the found flags.
        /// Either argument may be null; in existing-field mode the first one is.
        /// </summary>
        private void FinalizeResults(RecognitionResult firstResult, RecognitionResult secondResult)
        {

            firstRes = firstResult;

            secondRes = secondResult;

            if (firstResult != null)
            {

                // originalText is only set by FindSafe's validator stage, where the item text may
                // have been replaced by CleanText while the result was built.
                if (!string.IsNullOrEmpty(originalText))
                    firstResult.Text = originalText;

                firstResult.ValidateAgainstFieldConfiguration(_results);

                bool skipPostCorrection = false;

                // Target mapping takes the first keyword with a Targetname whose text equals the
                // result text ignoring case; e.g. result "inv" and keyword "INV" with target
                // "Invoice" give "Invoice".
                if (firstUseTarget && firstAnalyzer != null)
                {
                    string text = firstResult.Text.ToUpper();

                    var found = from c in firstAnalyzer.Container.KeyWords
                                where c.Text.ToUpper() == firstResult.Text.ToUpper() && !string.IsNullOrEmpty(c.Targetname)
                                select c;
                    if (found.Any())
                    {
                        firstResult.Text = found.ElementAt(0).Targetname;
                        skipPostCorrection = true;
                    }
                    else if (firstUseFuzzyTarget)
                    {
                        // The fuzzy fallback uses the first role's Levenshtein points as the
                        // IsSimilar threshold.
                        found = from c in firstAnalyzer.Container.KeyWords
                                where !string.IsNullOrEmpty(c.Targetname) && c.Text.IsSimilar(firstResult.Text, firstFuzzyPoints)
                                select c;

                        if (found.Any())
                        {
                            firstResult.Text = found.ElementAt(0).Targetname;
                            skipPostCorrection = true;
                        }

                        // This retry runs whether or not the fuzzy search above matched; it
                        // compares the post-corrected upper-case text, and a hit replaces the
                        // result text again.
                        if (firstPostCorrection != null)
                        {
                            text = firstPostCorrection.Correct(text);
                            found = from c in firstAnalyzer.Container.KeyWords
                                    where !string.IsNullOrEmpty(c.Targetname) && c.Text.IsSimilar(text, firstFuzzyPoints)
                                    select c;

                            if (found.Any())
                            {
                                firstResult.Text = found.ElementAt(0).Targetname;
                                skipPostCorrection = true;
                            }
                        }

                    }
                }

                // Post-correction is skipped once the text was replaced by a target name, since
                // the target is taken as the final value.
                if (firstPostCorrection != null && !skipPostCorrection)
                    firstResult.Text = firstPostCorrection.Correct(firstResult.Text);

                // Only dictionary hits get the analyzer name and a keyword recognition type; regex
                // and validator hits keep the type they were created with.
                if (foundFirstKeyword)
                {
                    firstResult.KeywordAnalyzer = firstAnalyzerName;
                    if (foundFirstUnsafe)
                    {
                        firstResult.RecognitionType = RecognitionType.UnsafeKeyword;
                    }
                    else
                    {
                        firstResult.RecognitionType = RecognitionType.FieldRecognitionByKeyword;
                    }
                }


            }
            if (secondResult != null)
            {

                // Validated against the field configuration with the shared results before any
                // text mapping, as for the first result.
                secondResult.ValidateAgainstFieldConfiguration(_results);

                bool skipPostCorrection = false;

                // Same target mapping for the second result, but both fuzzy comparisons use a
                // fixed threshold of 74 instead of secondFuzzyPoints.
                if (secondUseTarget && secondAnalyzer != null)
                {
                    string text = secondResult.Text.ToUpper();

                    var found = from c in secondAnalyzer.Container.KeyWords
                                where c.Text.ToUpper() == text && !string.IsNullOrEmpty(c.Targetname)
                                select c;

                    if (found.Any())
                    {
                        secondResult.Text = found.ElementAt(0).Targetname;
                        skipPostCorrection = true;
                    }
                    else
                    {
                        if (secondUseFuzzyTarget)
                        {
                            found = from c in secondAnalyzer.Container.KeyWords
                                    where !string.IsNullOrEmpty(c.Targetname) && c.Text.IsSimilar(secondResult.Text, 74)
                                    select c;

                            if (found.Any())
                            {
                                secondResult.Text = found.ElementAt(0).Targetname;
                                skipPostCorrection = true;
                            }
                            else
                            {

                                // Here the post-correction changes the result text before the
                                // fuzzy retry; when that retry finds nothing, skipPostCorrection
                                // stays false and the step below applies the correction to the
                                // text a second time.
                                if (secondPostCorrection != null)
                                {
                                    secondResult.Text = secondPostCorrection.Correct(secondResult.Text);
                                    found = from c in secondAnalyzer.Container.KeyWords
                                            where !string.IsNullOrEmpty(c.Targetname) && c.Text.IsSimilar(secondResult.Text, 74)
                                            select c;
                                    if (found.Any())
                                    {
                                        secondResult.Text = found.ElementAt(0).Targetname;
                                        skipPostCorrection = true;
                                    }
                                }
                            }
                        }
                    }
                }
                if (secondPostCorrection != null && !skipPostCorrection)
                    secondResult.Text = secondPostCorrection.Correct(secondResult.Text);

                if (foundSecondKeyword)
                {
                    secondResult.KeywordAnalyzer = secondAnalyzerName;

                    // An unsafe keyword hit marks the result as unsafe keyword recognition. Every
                    // other keyword hit is marked as keyword recognition.
                    if (foundSecondUnsafe)
                    {
                        secondResult.RecognitionType = RecognitionType.UnsafeKeyword;
                    }
                    else
                    {
                        secondResult.RecognitionType = RecognitionType.FieldRecognitionByKeyword;
                    }
                }

            }
        }

        /// <summary>
        /// Checks a given item against the second keyword analyzer with fuzzy matching
        /// </summary>
        /// <param name="item">The item</param>
        /// <returns></returns>
        private bool CheckSecondFieldUnsafe(OcrItem item, bool oneField, RecognitionObjectProcessingDetail detail)
        {
            // Turned off completely when fuzzy matching is disabled, so callers can call it
            // without checking useUnsafe.
            if (!useUnsafe)
                return false;

            // With ignoreRecognized, items already used by another result are never accepted as
            // second fields.
            if (item.Recognized && ignoreRecognized)
            {
                if (Testmode)
                {
                    AddDetail("The item was recognized before.", item, detail);
                }
                return false;
            }

            // The second item may not be the anchor, contain it or be contained in it, otherwise
            // one OCR group would fill both fields.
            if (firstItem.InnerItems.Contains(item) || item.InnerItems.Contains(firstItem) || item == firstItem)
            {
                if (Testmode)
                {
                    AddDetail("First item cannot contain second item. ");
                }
                return false;
            }

            RecognitionObjectProcessingDetail newDetail = null;
            RecognitionObjectProcessingDetail newDetail2 = null;

            string itemText = item.Text;
            RecognitionResult result = null;
            RecognitionResult result1 = null;

            if (secondAnalyzer != null)
            {

                itemText = itemText.ToUpper();

                if (Testmode)
                {
                    newDetail = AddDetail("Searching for keywords with analyzer:" + secondAnalyzerName, detail);
                }

                // oneField skips the pair checks. FindSecondField passes whether the list it is
                // iterating is empty, which is false inside the loop, so spacing, alignment and
                // field checks run for every candidate.
                if (oneField || (CheckNoWordsBetween(item.Region, firstItem.Region, newDetail)
                    && CheckFieldAlign(firstItem, item, newDetail)
                    && CheckFields(firstItem, item, newDetail2)))
                {
                    // Only the dictionary is matched here, fuzzily with secondFuzzyPoints; regexes
                    // and validators belong to CheckSecondField.
                    var found = secondAnalyzer.QueryLevensthein(new OcrItem[] { item }, KeywordType.FirstPatternHit, secondFuzzyPoints);
                    if (found.Count > 0)
                    {
                        if (Testmode)
                        {
                            AddDetail("Found keyword", newDetail);
                        }



                        // Also writes the first field when it was not taken from an existing
                        // result, linked to the second item.
                        if (createFirstField)
                        {
                            result1 = firstItem.ToRecognitionResult(firstFieldName, 100, RecognitionType.RegexRecognition, Identifier, item);
                            // Unlike CheckSecondField, these results are added straight to the
                            // shared result set instead of FinalResults.
                            _results.AddResult(result1, false);
                        }
                        result = item.ToRecognitionResult(secondFieldName, 100, RecognitionType.UnsafeFieldRecognition, Identifier, firstItem);
                        this._results.AddResult(result, false);
                        // The flags only serve FinalizeResults and are cleared right after it, so
                        // later candidates are not tagged as fuzzy hits.
                        foundSecondUnsafe = true;
                        foundSecondKeyword = true;
                        FinalizeResults(result1, result);
                        foundSecondUnsafe = false;
                        foundSecondKeyword = false;
                        return true;
                    }

                    if (Testmode)
                    {
                        AddDetail("Found no matching keyword", newDetail);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks both items for min and max length and bad keywords
        /// </summary>
        /// <param name="item1">The first item to check</param>
        /// <param name="item2">The second item to check</param>
        /// <param name="detail">Detail to set result messages for safe recognition</param>
        /// <returns></returns>
        private bool CheckFields(OcrItem item1, OcrItem item2, RecognitionObjectProcessingDetail detail)
        {
            // The page reader supplies the word groups and the neighbouring words; without it the
            // pair is rejected.
            SinglePageResultReader reader = base.OcrResults.GetPage(base.Page);

            List<OcrItem> shortItems = null;
            if (reader == null)
            {
                _log.ErrorFormat("singlePageResultReader for Page {0} is null", this.Page);
                return false;
            }
            else
            {
                shortItems = reader.WordGroups;
                if (reader.WordGroups == null)
                    _log.Error("singlePageResultReader.WordGroups is null");
            }

            if (item1 != null)
            {
                // A bound of 0 is off. Example: with firstMinLength 3 the text "AB" fails; with
                // firstMaxLength 10 an 11-character text fails.
                if (firstMinLength != 0)
                {
                    if (item1.Text.Length < firstMinLength)
                    {
                        return false;
                    }
                }
                if (firstMaxLength != 0)
                {
                    if (item1.Text.Length > firstMaxLength)
                    {
                        return false;
                    }
                }
                if (firstBadKeywordAnalyzer != null)
                {
                    // Context for the bad-keyword test: the words to the left, the item,
                    // overlapping word groups on its line and the words to the right; Union drops
                    // duplicates.
                    OcrItem[] items = item1.GetLeftWords(reader, AF.Common.PageOcr.WordType.ShortGroup);
                    OcrItem[] itemsFound = null;
                    if (items != null)
                    {
                        itemsFound = items.ToArray().Union(new OcrItem[] { item1 }).ToArray();
                    }
                    else
                    {
                        itemsFound = new OcrItem[] { item1 };
                    }

                    var lineItems = from c in shortItems
                                    where c.Line == item1.Line && item1.Region.IntersectsWith(c.Region)
                                    select c;

                    if (lineItems != null && lineItems.Any())
                    {
                        itemsFound = itemsFound.Union(lineItems).ToArray();
                    }

                    items = item1.GetRightWords(reader, WordType.ShortGroup);
                    if (items != null)
                    {
                        if (itemsFound != null)
                        {
                            itemsFound = itemsFound.ToArray().Union(items).ToArray();
                        }
                        else
                        {
                            itemsFound = items.ToArray().Union(new OcrItem[] { item1 }).ToArray();
                        }
                    }
                    else
                    {
                        if (itemsFound != null)
                        {
                            itemsFound = itemsFound.ToArray().Union(new OcrItem[] { item1 }).ToArray();
                        }
                        else
                        {
                            itemsFound = new OcrItem[] { item1 };
                        }
                    }
                    // Any exact bad keyword in the context rejects the pair; a fuzzy query with a
                    // fixed threshold of 74 then does the same for near matches.
                    List<OcrItem> found = firstBadKeywordAnalyzer.QuerySafe(itemsFound, null, KeywordType.EntireField);

                    if (found != null)
                    {
                        if (found.Count > 0)
                        {
                            return false;
                        }
                    }

                    found = firstBadKeywordAnalyzer.QueryLevensthein(itemsFound, KeywordType.EntireField, 74);

                    if (found != null)
                    {
                        if (found.Count > 0)
                        {
                            return false;
                        }
                    }

                }

                if (firstBadKeywordsHorizontal != null)
                {
                    if (CheckBadKeywordsHorizontal(item1, firstBadKeywordsHorizontal))
                    {
                        return false;
                    }
                }
                if (firstBadKeywordsVertical != null)
                {
                    if (CheckBadKeywordsVertical(item1, firstBadKeywordsVertical))
                    {
                        return false;
                    }
                }
            }


            // The second item gets the same length and bad-keyword tests with the second role's
            // settings.
            if (item2 != null)
            {
                if (this.secondMinLength != 0)
                {
                    if (item2.Text.Length < this.secondMinLength)
                    {
                        return false;
                    }
                }
                if (this.secondMaxLength != 0)
                {
                    if (item2.Text.Length > this.secondMaxLength)
                    {
                        return false;
                    }
                }
                if (secondBadKeywordAnalyer != null)
                {
                    OcrItem[] items = item2.GetLeftWords(reader, AF.Common.PageOcr.WordType.ShortGroup);
                    OcrItem[] itemsFound = null;
                    if (items != null)
                    {
                        itemsFound = items.ToArray().Union(new OcrItem[] { item2 }).ToArray();
                    }
                    else
                    {
                        itemsFound = new OcrItem[] { item2 };
                    }
                    List<OcrItem> lineItems = new List<OcrItem>();
                    foreach (var word in shortItems)
                    {
                        // For the second item, overlapping line groups of 40 characters or more
                        // are left out of the context.
                        if (word.Line == item2.Line && item2.Region.IntersectsWith(word.Region) && word.Text.Length < 40)
                        {
                            lineItems.Add(word);
                        }
                    }

                    if (lineItems != null && lineItems.Any())
                    {
                        itemsFound = itemsFound.Union(lineItems).ToArray();
                    }

                    items = item2.GetRightWords(reader, WordType.ShortGroup);
                    if (items != null)
                    {
                        if (itemsFound != null)
                        {
                            itemsFound = itemsFound.ToArray().Union(items).ToArray();
                        }
                        else
                        {
                            itemsFound = items.ToArray().Union(new OcrItem[] { item2 }).ToArray();
                        }
                    }
                    else
                    {
                        if (itemsFound != null)
                        {
                            itemsFound = itemsFound.ToArray().Union(new OcrItem[] { item2 }).ToArray();
                        }
                        else
                        {
                            itemsFound = new OcrItem[] { item2 };
                        }
                    }

                    List<OcrItem> found = secondBadKeywordAnalyer.QuerySafe(itemsFound, null, KeywordType.EntireField);

                    if (found != null)
                    {
                        if (found.Count > 0)
                        {
                            return false;
                        }
                    }

                    // The second side's near-match test uses QueryLike instead of the fuzzy query
                    // used for the first side.
                    found = secondBadKeywordAnalyer.QueryLike(itemsFound, KeywordType.EntireField);

                    if (found != null)
                    {
                        if (found.Count > 0)
                        {
                            return false;
                        }
                    }


                }

                if (secondBadKeywordsHorizontal != null)
                {
                    if (CheckBadKeywordsHorizontal(item2, secondBadKeywordsHorizontal))
                    {
                        return false;
                    }
                }
                if (secondBadKeywordsVertical != null)
                {
                    if (CheckBadKeywordsVertical(item2, secondBadKeywordsVertical))
                    {
                        return false;
                    }
                }
            }

            // Reached only when every configured test passed; tests without configuration never
            // reject.
            return true;
        }

        /// <summary>
        /// True when any listed text occurs exactly, case-sensitive, as a short group whose left
        /// edge lies near the item's left edge, i.e. in the same column anywhere on the page.
        /// </summary>
        private bool CheckBadKeywordsVertical(OcrItem item1, string[] array)
        {
            if (array == null) return false;
            // Without an item or a page number of 1 or higher there is nothing to look up, so no
            // bad keyword is reported.
            if (item1 == null || item1.Page < 1) return false;
            SinglePageResultReader reader = base.OcrResults.GetPage(item1.Page);
            if (reader != null && reader.ShortGroups != null)
            {
                // The column tolerance is three item heights: for an item 20 high, IsSimilar
                // compares left edges with a tolerance of 60.
                int allowedDiff = item1.Region.Height * 3;
                foreach (string s in array)
                {
                    var foundItems = from c in reader.ShortGroups
                                     where c.Text == s && c.Region.Left.IsSimilar(item1.Region.Left, allowedDiff)
                                     select c;
                    if (foundItems.Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The line counterpart: a listed text counts when its bottom edge is within one item
        /// height of the item's bottom edge, at any horizontal distance.
        /// </summary>
        private bool CheckBadKeywordsHorizontal(OcrItem item1, string[] array)
        {
            if (array == null) return false;
            if (item1 == null || item1.Page < 1) return false;
            SinglePageResultReader reader = base.OcrResults.GetPage(item1.Page);
            if (reader != null && reader.ShortGroups != null)
            {
                int allowedDiff = item1.Region.Height;
                foreach (string s in array)
                {
                    var foundItems = from c in reader.ShortGroups
                                     where c.Text == s && c.Region.Bottom.IsSimilar(item1.Region.Bottom, allowedDiff)
                                     select c;
                    if (foundItems.Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// checks if the field alignment algorithm is deactivated or if the items are on the same level or matches the right-most
        /// </summary>
        /// <param name="item1">The first item</param>
        /// <param name="item2">The second item</param>
        /// <returns>True if the keywordfieldfinder should continue with this item</returns>
        private bool CheckFieldAlign(OcrItem item1, OcrItem item2, RecognitionObjectProcessingDetail detail)
        {
            if (!checkAlignment)
            {
                return true;
            }

            // The tolerance is the taller item's height; e.g. heights 20 and 30 give 30, so
            // bottoms at 500 and 520 count as aligned.
            int allowedDiffHeight = Math.Max(item1.Region.Height, item2.Region.Height);

            // Matching bottoms mean the items share a line; matching right or left edges mean they
            // are stacked in a column.
            if (item1.Region.Bottom.IsSimilar(item2.Region.Bottom, allowedDiffHeight))
            {
                return true;
            }
            if (item1.Region.Right.IsSimilar(item2.Region.Right, allowedDiffHeight))
            {
                return true;
            }
            if (item1.Region.Left.IsSimilar(item2.Region.Left, allowedDiffHeight))
            {
                return true;
            }

            // With checkOnLine, one of the edge matches above is mandatory.
            if (checkOnLine)
            {
                return false;
            }

            // The remaining tests accept exactly when the horizontal spans overlap or touch: spans
            // 100 to 200 and 150 to 300 pass, 100 to 200 and 250 to 300 fail.
            if (item1.Region.Left < item2.Region.Left)
            {
                if (item2.Region.Left > item1.Region.Right)
                {

                    return false;
                }
                return true;
            }
            if (item1.Region.Right < item2.Region.Right)
            {
                if (item2.Region.Left > item1.Region.Right)
                {

                    return false;
                }
                return true;
            }

            if (item1.Region.Left > item2.Region.Right)
            {

                return false;
            }

            return true;
        }

        /// <summary>
        /// Process the second regex on a given item
        /// </summary>
        /// <param name="item">The item to check the regex upon</param>
        /// <returns></returns>
        private bool CheckSecondField(OcrItem item, bool oneField, RecognitionObjectProcessingDetail detail)
        {

            // Same guards as the fuzzy check; AnyRegionEqual also rejects a candidate that shares
            // a region with the anchor.
            if (item.Recognized && ignoreRecognized)
            {
                if (Testmode)
                {
                    AddDetail("The item was recognized before.", item, detail);
                }
                return false;
            }

            if (item == firstItem || item.AnyRegionEqual(firstItem))
            {
                if (Testmode)
                {
                    AddDetail("First item cannot contain second item. ", detail);
                }
                return false;
            }

            RecognitionObjectProcessingDetail newDetail = null;
            RecognitionObjectProcessingDetail newDetail2 = null;
            RecognitionObjectProcessingDetail newDetail3 = null;

            // The text is prepared once for the regex and dictionary stages: CleanText when
            // enabled, then the second role's pre-correction.
            var itemText = item.Text;
            if (useCleanOcr)
            {
                itemText = item.CleanText;
            }

            if (secondPreCorrection != null)
            {
                itemText = secondPreCorrection.Correct(itemText);
            }

            RecognitionResult result = null;
            RecognitionResult result1 = null;

            // Stage one, regexes in configured order; when a match fails the pair checks, the next
            // regex is tried on the same item.
            if (secondRegexes != null)
            {

                foreach (string field in secondRegexes)
                {
                    if (Testmode)
                    {
                        newDetail = AddDetail("Checking regex for text: " + itemText + " Regex: " + field, detail);
                    }
                    if (Regex.IsMatch(itemText, field, this.secondRegexOptions))
                    {
                        if (Testmode)
                        {
                            newDetail2 = AddDetail("Regex matched. Checking items between", newDetail);
                        }

                        if (oneField || (CheckNoWordsBetween(item.Region, firstItem.Region, newDetail2)
                            && CheckFieldAlign(firstItem, item, newDetail2)
                            && CheckFields(firstItem, item, newDetail2)))
                        {

                            if (createFirstField)
                            {
                                result1 = firstItem.ToRecognitionResult(firstFieldName, 100, RecognitionType.RegexRecognition, Identifier, item);
                                FinalResults.Add(new RecognitionResult[] { result1 });
                            }
                            // The result text is the first match only, not the whole item: the
                            // regex \d+ on "No. 4711" yields "4711".
                            Match match = Regex.Match(itemText, field, this.secondRegexOptions);
                            result = item.ToRecognitionResult(secondFieldName, 100, RecognitionType.RegexRecognition, Identifier, firstItem);

                            result.Text = match.Value;

                            // Results of this method go into FinalResults, not directly into the
                            // shared result set.
                            FinalResults.Add(new RecognitionResult[] { result });

                            // foundSecondKeyword is still false here, because FindSecondField
                            // cleared it, so the result keeps RegexRecognition.
                            FinalizeResults(result1, result);

                            return true;
                        }
                    }
                    else
                    {
                        if (Testmode)
                        {
                            AddDetail("Regex did not match", newDetail);
                        }
                    }
                }
            }
            // Stage two, dictionary: the item is queried as it is and, when the prepared
            // upper-case text differs from its text, again as a clone carrying that text.
            if (secondAnalyzer != null)
            {

                itemText = itemText.ToUpper();

                if (Testmode)
                {
                    newDetail = AddDetail("Searching for keywords with analyzer:" + secondAnalyzerName, detail);
                }

                int resCount = secondAnalyzer.QuerySafe(new OcrItem[] { item }, null, KeywordType.FirstPatternHit).Count;

                if (resCount == 0)
                {
                    if (itemText != item.Text)
                    {
                        OcrItem newItem = item.Clone(false);
                        newItem.Text = itemText;
                        resCount = secondAnalyzer.QuerySafe(new OcrItem[] { newItem }, null, KeywordType.FirstPatternHit).Count;
                    }
                }

                if (resCount > 0)
                {
                    if (Testmode)
                    {
                        newDetail2 = AddDetail("Found keyword", newDetail);
                    }
                    if (oneField || (CheckNoWordsBetween(item.Region, firstItem.Region, newDetail)
                            && CheckFieldAlign(firstItem, item, newDetail2)
                            && CheckFields(firstItem, item, newDetail2)))
                    {
                        //Make the first
                        if (createFirstField)
                        {
                            result1 = firstItem.ToRecognitionResult(firstFieldName, 100, RecognitionType.RegexRecognition, Identifier, item);
                            FinalResults.Add(new RecognitionResult[] { result1 });
                        }
                        result = item.ToRecognitionResult(secondFieldName, 100, RecognitionType.FieldRecognitionByKeyword, Identifier, firstItem);
                        FinalResults.Add(new RecognitionResult[] { result });
                        // The flag makes FinalizeResults record the analyzer name and keyword
                        // type, then it is cleared for the next candidate.
                        foundSecondKeyword = true;
                        foundSecondUnsafe = false;

                        FinalizeResults(result1, result);
                        foundSecondKeyword = false;
                        return true;
                    }
                }
                else
                {
                    if (Testmode)
                    {
                        AddDetail("Found no matching keyword", newDetail);
                    }
                }

            }

            // Stage three, validator: itemText now holds the item's original text so item.Text can
            // be restored on both exits.
            if (secondValidator != null)
            {
                if (Testmode)
                {
                    newDetail = AddDetail("Checking field finder" + secondValidator, detail);
                }

                itemText = item.Text;
                if (useCleanOcr)
                {
                    itemText = item.Text;
                    item.Text = item.CleanText;
                }

                result = secondValidator.Validate(item, secondFieldName, false);
                if (result == null)
                {
                    // The CleanText retry only runs when the validator found nothing and the clean
                    // text differs from the current text.
                    if (UseCleanOcrWhenNoResult && !item.Text.Equals(item.CleanText))
                    {
                        itemText = item.Text;
                        item.Text = item.CleanText;
                        result = secondValidator.Validate(item, secondFieldName, false);
                    }
                }

                if (result != null)
                {
                    // The validator created this result, so the link to the anchor and the plugin
                    // identifier are attached here.
                    result.SetKeyword(firstItem);
                    result.Identifier = Identifier;
                    if (Testmode)
                    {
                        newDetail3 = AddDetail("Field finder returned a result", newDetail);
                    }
                    if (oneField || (CheckNoWordsBetween(item.Region, firstItem.Region, newDetail3)
                            && CheckFieldAlign(firstItem, item, newDetail2)
                            && CheckFields(firstItem, item, newDetail2)))
                    {
                        if (createFirstField)
                        {
                            result1 = firstItem.ToRecognitionResult(firstFieldName, 100, RecognitionType.RegexRecognition, Identifier, item);
                            FinalResults.Add(new RecognitionResult[] { result1 });
                        }
                        FinalResults.Add(new RecognitionResult[] { result });

                        FinalizeResults(result1, result);
                        item.Text = itemText;
                        return true;
                    }
                }
                else
                {
                    if (Testmode)
                    {
                        AddDetail("Field finder returned false", newDetail);
                    }
                }
                // Restores the text the validator stage may have replaced, also when the result
                // was rejected by the pair checks.
                item.Text = itemText;
            }
            return false;
        }



        /// <summary>
        /// This method checks if there are more items between the two fields
        /// </summary>
        /// <param name="recField">The rectangle of the first field.</param>
        /// <param name="recLabel">The rectangle of the second field.</param>
        /// <returns></returns>
        private bool CheckNoWordsBetween(Rectangle recField, Rectangle recLabel, RecognitionObjectProcessingDetail detail)
        {
            // -1 turns off both the horizontal and the vertical test.
            if (maxWordsBetween == -1)
            {
                return true;
            }

            int[] yPoints = null;
            // Sorting the four edges makes yPoints[1] and yPoints[2] the inner pair: the common
            // band of two items on a row, or the gap between stacked items.
            yPoints = new int[4] { recLabel.Top, recField.Top, recLabel.Bottom, recField.Bottom };

            Array.Sort(yPoints);

            int[] xPoints = null;
            xPoints = new int[4] { recLabel.Left, recField.Left, recLabel.Right, recField.Right };
            Array.Sort(xPoints);

            Rectangle recNoItems;
            // Horizontal test: the gap between the items' facing edges, limited to their common
            // vertical band.
            if (horizontal)
            {
                // Any exception inside the horizontal test is caught and ignored, after which the
                // horizontal test counts as passed.
                try
                {

                    if (Testmode)
                    {
                        AddDetail("Checking horizontal alignment", detail);
                    }

                    int height = Math.Min(recField.Height, recLabel.Height);

                    List<OcrItem> itemsBetween;

                    // Example: label top 100, bottom 120, right 200 and field top 102, bottom 122,
                    // left 300 give a gap at x 200, width 100, y 107, height 18. For text-based
                    // PDFs only the middle half is used: y 106, height 9.
                    if (IsTextBased() && recField.Right > recLabel.Right)
                    {
                        int diff = (yPoints[2] - yPoints[1]) / 2;
                        recNoItems = new Rectangle(recLabel.Right, yPoints[1] + diff / 2, recField.Left - recLabel.Right, (yPoints[2] - yPoints[1]) / 2);
                    }
                    else if (recField.Right > recLabel.Right)
                    {
                        recNoItems = new Rectangle(recLabel.Right, yPoints[1] + 5, recField.Left - recLabel.Right, yPoints[2] - yPoints[1]);
                    }
                    else
                    {
                        // Here the field lies left of the label, so the gap runs from the field's
                        // right edge to the label's left edge.
                        recNoItems = new Rectangle(recField.Right, yPoints[1] + 5, recLabel.Left - recField.Right, yPoints[2] - yPoints[1]);
                    }

                    if (Testmode)
                    {
                        AddDetail("Checking the region between the two fields", recNoItems, detail);
                    }

                    itemsBetween = new List<OcrItem>();

                    // Every single word of the page is tested against the gap, not the short
                    // groups.
                    foreach (var item in OcrResults.OcrPages[Page - 1].Words)
                    {
                        if (item.Region.IntersectsWith(recNoItems))
                        {
                            itemsBetween.Add(item);
                        }
                    }

                    if (itemsBetween.Count == 0)
                    {
                        if (Testmode) AddDetail("No items between (horizontal)", detail);
                    }
                    else
                    {
                        if (Testmode)
                        {

                            AddDetail("Found the following items in the region", itemsBetween.ToArray(), detail);
                        }

                        // The tolerance becomes the gap height; the widths of the words found in
                        // the gap are summed below.
                        height = recNoItems.Height;

                        if (Testmode)
                        {
                            AddDetail("Setting the tolerance the the height " + height, recNoItems, detail);
                        }

                        int width = 0;
                        // Currency tokens between an amount and its label do not count as words in
                        // between.
                        if (firstFieldType == FieldType.Amount || secondFieldtype == FieldType.Amount)
                        {
                            itemsBetween = itemsBetween.Where(v => !Regex.IsMatch(v.Text, CurrencyFinder.completeCurrency)).ToList();
                        }

                        // For plugin names starting with "Gesamtsumme", words left empty by
                        // RemoveSpecialChars(true) do not count.
                        if (ItemName.StartsWith("Gesamtsumme"))
                        {
                            if (itemsBetween.Any())
                            {
                                itemsBetween = itemsBetween.Where(c => c.Text.RemoveSpecialChars(true).Length > 0).ToList();
                            }
                        }

                        foreach (OcrItem item in itemsBetween)
                        {
                            width += item.Region.Width;
                            // Rejects once the summed width exceeds the gap height and there are
                            // more words than allowed, unless there is one word wider than the
                            // gap. Example: maxWordsBetween 0, gap 100 wide and 18 high, one word
                            // 25 wide: 25 > 18 and 1 > 0, so the pair fails.
                            if (width > height && itemsBetween.Count > maxWordsBetween)
                            {
                                if (itemsBetween.Count() > 1 || (itemsBetween.Count() == 1 && !(itemsBetween.ElementAt(0).Region.Width > recNoItems.Width)))
                                {
                                    if (Testmode)
                                    {
                                        AddDetail("The width is bigger than the tolerance. width: " + width, "", detail);
                                    }
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            // Without checkBelow the vertical test is skipped.
            if (!checkBelow)
            {
                return true;
            }
            if (vertical)
            {
                if (Testmode)
                {
                    AddDetail("Checking vertical alignment", detail);
                }

                // Vertical test: from the leftmost edge to the third sorted x edge, across the
                // vertical gap; allowedHeight reduces to yPoints[2] - yPoints[1]. Example: label
                // 100 to 120 above field 150 to 170 gives y 120, height 30.
                int width = xPoints[0];

                int allowedHeight = (yPoints[3] - yPoints[1]) - (yPoints[3] - yPoints[2]);

                // Both orders build the same rectangle; when the items overlap vertically there is
                // no gap, and the test passes.
                if (recLabel.Bottom < recField.Top)
                {
                    recNoItems = new Rectangle(width, yPoints[1], xPoints[2] - width, allowedHeight);
                }
                else if (recField.Bottom < recLabel.Top)
                {
                    recNoItems = new Rectangle(width, yPoints[1], xPoints[2] - width, allowedHeight);
                }
                else
                {
                    if (Testmode) AddDetail("recLabel bottom not < recfield top and recfield bottom not < reclabel top", detail);
                    return true;
                }

                if (Testmode)
                {
                    AddDetail("Checking the region between the two fields", recNoItems, detail);
                }

                OcrItem[] itemsBetween = OcrResults.OcrPages[Page - 1].Words.Where(v => v.Region.IntersectsWith(recNoItems)).ToArray();

                if (itemsBetween.Length == 0)
                {
                    if (Testmode) AddDetail("No items between", detail);
                }
                else
                {
                    if (Testmode)
                    {
                        AddDetail("Found the following items in the region", itemsBetween.ToArray(), detail);
                    }
                    // Unlike the horizontal test this one counts words and ignores their widths:
                    // with maxWordsBetween 1, two words in the gap reject the pair.
                    if (itemsBetween.Length > maxWordsBetween)
                    {
                        if (Testmode) AddDetail("The number of items " + itemsBetween.Length + " is bigger than then word tolerence of " + maxWordsBetween, detail);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only when the OCR plugin's exact type is QuickPdfLibraryPlugin, not a subclass;
        /// CheckNoWordsBetween then uses a narrower gap band.
        /// </summary>
        private bool IsTextBased()
        {
            return OcrResults != null && OcrResults.OcrPlugin != null && OcrResults.OcrPlugin.GetType() == typeof(valreza.AF.Common.PageOcr.QuickPdfLibrary.QuickPdfLibraryPlugin);
        }

        /// <summary>
        /// Maps an index in the text without spaces to the matching index in the original text.
        /// </summary>
        private static int MapStrippedIndex(string text, int strippedIndex)
        {
            // Example: in "AB C:12" the stripped index 3, the ":" of "ABC:12", maps to 4. Index 0
            // maps to 0, and an index past the last non-space character gives the text length.
            int count = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (count == strippedIndex)
                    return i;
                if (text[i] != ' ')
                    count++;
            }
            return text.Length;
        }

        /// <summary>
        /// This method gets on the basis of the specified sorting criteria one rectangle of the given lists.
        /// </summary>
        /// <param name="region">The region in which the items lies.</param>
        /// <returns>OcrResult</returns>
        private OcrItem[] GetItems(SinglePageResultReader singleReader, Rectangle region, FieldType fieldType)
        {
            // Candidates are the short word groups inside the region.
            OcrItem[] items = singleReader.GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.ShortGroup);
            // Special case for first-field names starting with "Label Summe": groups shorter than
            // secondMinLength are dropped, and an empty region is retried 10 higher and 20 taller,
            // e.g. Y 300, height 40 becomes Y 290, height 60.
            if (firstFieldName != null && firstFieldName.StartsWith("Label Summe"))
            {
                if (items != null)
                {
                    if (secondMinLength > 0)
                    {
                        items = items.Where(c => c.Text.Length >= secondMinLength).ToArray();
                    }
                }
            }

            if (items == null || items.Length == 0)
            {
                if (firstFieldName != null && firstFieldName.StartsWith("Label Summe"))
                {

                    Rectangle rec = new Rectangle(region.X, region.Y - 10, region.Width, region.Height + 20);
                    items = singleReader.GetItemsAtRectangle(rec, AF.Common.PageOcr.WordType.ShortGroup);
                }
            }

            if (items != null)
            {
                // FirstHit and MaxWidth both order by width, widest first; TopMost is the only
                // ascending order.
                switch (sorting)
                {
                    case SortingType.BottomMost:
                        return items.OrderByDescending(v => v.Region.Bottom).ToArray();

                    case SortingType.FirstHit:
                        return items.OrderByDescending(v => v.Region.Width).ToArray();

                    case SortingType.MaxRight:
                        return items.OrderByDescending(v => v.Region.Right).ToArray();

                    case SortingType.MaxWidth:
                        return items.OrderByDescending(v => v.Region.Width).ToArray();

                    case SortingType.TopMost:
                        return items.OrderBy(v => v.Region.Top).ToArray();

                    case SortingType.MaxValue:
                        // For amounts, MaxValue keeps only texts that parse as an amount in the
                        // current culture and orders them by their amount, largest first. For other
                        // types it falls back to width.
                        if (fieldType == FieldType.Amount)
                        {
                            System.Globalization.CultureInfo culture = base.GetCulture();
                            return items.Where(v => v.Text.ConvertAmount(culture).HasValue).OrderByDescending(v => v.Text.ConvertAmount(culture).Value).ToArray();
                        }
                        return items.OrderByDescending(v => v.Region.Width).ToArray();
                    default:
                        return items.OrderByDescending(v => v.Region.Width).ToArray();
                }
            }
            // Null is returned only when the reader returned null; an empty array passes through
            // sorted, so callers that test only for null treat it as a found list.
            return null;
        }



        /// <summary>
        /// This method checks only if the second field alone can be found on the basis of regex or keyword.
        /// </summary>
        /// <returns>bool</returns>
        private bool FindSecondField(OcrItem item, SinglePageResultReader singleReader, RecognitionObjectProcessingDetail detail)
        {

            // First pass: only the horizontal gap test, and the second-role found flags start
            // cleared for each anchor.
            horizontal = true;
            vertical = false;

            foundSecondUnsafe = false;
            foundSecondKeyword = false;

            RecognitionObjectProcessingDetail newDetail;
            RecognitionObjectProcessingDetail newDetail2 = null;
            RecognitionObjectProcessingDetail itemDetail = null;

            // A recognized anchor is rejected only when a first result is to be created and its
            // name does not contain "Label_"; in existing-field mode recognized anchors are
            // allowed.
            if (item.Recognized && ignoreRecognized)
            {
                if (createFirstField)
                {
                    if (firstFieldName == null || !firstFieldName.Contains("Label_"))
                    {
                        if (Testmode)
                        {
                            AddDetail("The item was recognized before.", item, detail);
                        }
                        return false;
                    }
                }
            }

            newDetail = null;
            if (Testmode)
                newDetail = AddDetail("Trying to find second field '" + secondFieldName + "'", detail);

            IEnumerable<OcrItem> itemsRight = null;

            // Stored in the shared field so CheckSecondField and CheckSecondFieldUnsafe compare
            // their candidates against this anchor.
            firstItem = item;
            // firstRegion is cast to IShowRegion to build the rectangle relative to the anchor:
            // rightFromField in keyword-first order, leftFromField in field-first order.
            Rectangle rectangle = ((IShowRegion)firstRegion).CreateRectangle(item);
            if (Testmode)
                newDetail2 = AddDetail("Checking region '" + firstRegion.ToString() + "'", rectangle, detail);

            itemsRight = GetItems(singleReader, rectangle, secondFieldtype);

            // When GetItems returns null the region grows by 5% of its height at the bottom, e.g.
            // 200 high becomes 210.
            if (itemsRight == null)
            {
                Rectangle newRectangle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height + ((rectangle.Height * 5) / 100));
                itemsRight = GetItems(singleReader, newRectangle, secondFieldtype);

                if (Testmode)
                    newDetail2 = AddDetail("Found no items. enlarge region '" + firstRegion.ToString() + "'", newRectangle, detail);
            }

            if (itemsRight != null)
            {
                if (Testmode)
                {
                    AddDetail("Found items in the region", itemsRight.ToArray(), newDetail2);

                }

                itemsRight = itemsRight.ToList();

                foreach (OcrItem item2 in itemsRight)
                {
                    if (Testmode)
                        itemDetail = AddDetail("Checking Item (safe)", item2, newDetail2);

                    // Every candidate gets CheckSecondField before any gets the fuzzy check, so a
                    // regex, dictionary or validator hit anywhere in the region beats a fuzzy hit.
                    if (CheckSecondField(item2, itemsRight.Count() == 0, itemDetail))
                    {
                        return true;
                    }
                }

                if (useUnsafe)
                {
                    foreach (OcrItem item2 in itemsRight)
                    {
                        if (Testmode)
                            itemDetail = AddDetail("Checking Item (unsafe)", item2, newDetail2);

                        if (CheckSecondFieldUnsafe(item2, itemsRight.Count() == 0, itemDetail))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                if (Testmode)
                {
                    AddDetail("Found no items for region", rectangle, newDetail2);
                }
            }

            // The later passes test both the horizontal and the vertical gap.
            horizontal = true;
            vertical = true;

            if (checkBelow)
            {
                if (useFieldFirst)
                {
                    // Field-first: the keyword is looked for in the one or two preceding lines,
                    // with a left edge within 50 of the anchor's, widest first.
                    itemsRight = singleReader.ShortGroups.Where(v => (v.Line == item.Line - 1 || v.Line == item.Line - 2) && v.Region.Left.IsSimilar(item.Region.Left, 50)).OrderByDescending(v => v.Region.Width).ToArray();
                    foreach (OcrItem s in itemsRight)
                    {
                        if (Testmode)
                            itemDetail = AddDetail("Checking Item (safe)", s, newDetail2);

                        if (CheckSecondField(s, itemsRight.Count() == 0, itemDetail))
                        {
                            return true;
                        }
                    }

                    foreach (OcrItem s in itemsRight)
                    {
                        if (Testmode)
                            itemDetail = AddDetail("Checking Item (unsafe)", s, newDetail2);

                        if (CheckSecondFieldUnsafe(s, itemsRight.Count() == 0, itemDetail))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // Keyword-first: the field is looked for in the one or two following lines,
                    // under the same left-edge rule.
                    itemsRight = singleReader.ShortGroups.Where(v => (v.Line == item.Line + 1 || v.Line == item.Line + 2) && v.Region.Left.IsSimilar(item.Region.Left, 50)).OrderByDescending(v => v.Region.Width).ToArray();
                    foreach (OcrItem s in itemsRight)
                    {
                        if (Testmode)
                            itemDetail = AddDetail("Checking Item (safe)", s, newDetail2);

                        if (CheckSecondField(s, itemsRight.Count() == 0, itemDetail))
                        {
                            return true;
                        }
                    }

                    foreach (OcrItem s in itemsRight)
                    {
                        if (Testmode)
                            itemDetail = AddDetail("Checking Item (unsafe)", s, newDetail2);

                        if (CheckSecondFieldUnsafe(s, itemsRight.Count() == 0, itemDetail))
                        {
                            return true;
                        }
                    }
                }

                // Last pass: secondRegion (rightBelow or aboveAndLeft) around the anchor; the
                // fuzzy loop only matches when useUnsafe is set, since CheckSecondFieldUnsafe
                // tests it itself.
                rectangle = ((IShowRegion)secondRegion).CreateRectangle(item);
                if (Testmode)
                {
                    newDetail2 = AddDetail("Checking region '" + secondRegion.ToString() + "'", rectangle, detail);
                }

                itemsRight = GetItems(singleReader, rectangle, secondFieldtype);

                if (itemsRight != null)
                {
                    if (Testmode)
                    {
                        AddDetail("Found items in the region", itemsRight.ToArray(), newDetail2);
                    }


                    itemsRight = itemsRight.ToList();

                    foreach (OcrItem item2 in itemsRight)
                    {
                        if (Testmode)
                            itemDetail = AddDetail("Checking Item", item2, newDetail2);

                        if (CheckSecondField(item2, itemsRight.Count() == 0, itemDetail))
                        {
                            return true;
                        }
                    }

                    foreach (OcrItem item2 in itemsRight)
                    {
                        if (Testmode)
                            itemDetail = AddDetail("Checking Item (unsafe)", item2, newDetail2);
                        if (CheckSecondFieldUnsafe(item2, itemsRight.Count() == 0, itemDetail))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (Testmode)
                    {
                        AddDetail("Found no items for region", rectangle, newDetail2);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This method checks only if the field can be found on the basis of a keyword or a regex.
        /// </summary>
        /// <returns>bool</returns>
        private bool FindSafe(SinglePageResultReader singleReader)
        {
            IRegionCreator region = null;
            IEnumerable<OcrItem> items = null;
            List<OcrItem> listKeywords = null;
            RecognitionObjectProcessingDetail newDetail = null;
            RecognitionObjectProcessingDetail newDetail2 = null;
            RecognitionObjectProcessingDetail newDetail3 = null;
            RecognitionObjectProcessingDetail newDetail4 = null;

            // The first-role flags and originalText start cleared for each run of this search.
            this.foundFirstKeyword = false;
            this.foundFirstUnsafe = false;


            this.originalText = string.Empty;
            if (Testmode)
                newDetail = AddDetail("Trying to find field '" + firstFieldName + "' by using safe keywords and regexes");

            // Nothing can identify a first item, so the search is skipped.
            if (firstAnalyzer == null && firstValidator == null && firstRegexes == null)
                return false;

            if (this.regionCreators != null)
            {
                foreach (object o in this.regionCreators)
                {
                    region = o as IRegionCreator;
                    // Each configured region is scanned in order; the first accepted pair ends the
                    // whole search.
                    Rectangle rectangle = region.CreateRegion();

                    if (Testmode)
                    {
                        newDetail2 = AddDetail("Checking region for safe keywords or regexes", rectangle, newDetail);
                    }

                    items = GetItems(singleReader, rectangle, firstFieldType);

                    if (items != null)
                    {
                        if (Testmode)
                        {
                            AddDetail("Found the following items in region", items.ToArray(), newDetail2);
                        }

                        if (firstAnalyzer != null)
                        {
                            if (Testmode)
                            {
                                newDetail3 = AddDetail("Checking items for safe keywords with analyzer:" + firstAnalyzerName, newDetail2);
                            }

                            // Stage one: QuerySafe dictionary hits with FirstPatternHit; each hit
                            // is tried as an anchor with foundFirstKeyword set, so FinalizeResults
                            // tags the first result.
                            listKeywords = firstAnalyzer.QuerySafe(items.ToArray(), null, KeywordType.FirstPatternHit);

                            if (listKeywords != null)
                            {
                                foreach (OcrItem itemFound in listKeywords)
                                {
                                    foundFirstKeyword = true;
                                    if (Testmode)
                                    {
                                        newDetail4 = AddDetail("Found safe keyword. Checking item", itemFound, newDetail3);
                                    }

                                    if (FindSecondField(itemFound, singleReader, newDetail4))
                                    {
                                        return true;
                                    }
                                    // Cleared when the anchor fails, so the next anchor starts
                                    // untagged.
                                    this.foundFirstKeyword = false;
                                }
                            }
                        }
                        else
                        {
                            if (Testmode)
                            {
                                newDetail3 = AddDetail("No keyword analyzer defined for field:", newDetail2);
                            }
                        }



                        // Stage two: every item is tested against each regex on its prepared text;
                        // an item matching several regexes is tried once per matching regex.
                        if (firstRegexes != null)
                        {

                            if (Testmode)
                            {
                                newDetail2 = AddDetail("Checking items for regexes", items.ToArray(), newDetail);
                            }

                            foreach (OcrItem item in items)
                            {
                                string itemText = item.Text;

                                if (useCleanOcr)
                                {
                                    itemText = item.CleanText;
                                }

                                if (firstPreCorrection != null)
                                {
                                    itemText = firstPreCorrection.Correct(itemText);
                                }

                                foreach (string regex in firstRegexes)
                                {
                                    if (Regex.IsMatch(itemText, regex, firstRegexOptions))
                                    {
                                        if (Testmode)
                                        {
                                            newDetail3 = AddDetail("Regex matched: " + regex, item, newDetail);
                                        }

                                        if (FindSecondField(item, singleReader, newDetail3))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }


                        // Stage three: validator. The item's text may be swapped for CleanText
                        // while validating and trying the pair; text and originalText are restored
                        // after each item.
                        if (firstValidator != null)
                        {

                            if (Testmode)
                            {
                                newDetail2 = AddDetail("Checking items for field validator " + firstValidator.ToString(), items.ToArray(), newDetail);
                            }

                            items = items.ToList();
                            foreach (OcrItem item in items)
                            {
                                string text = item.Text;
                                // Saved so FinalizeResults can put the raw text back on the first
                                // result when CleanText was used.
                                originalText = item.Text;

                                if (useCleanOcr)
                                {
                                    item.Text = item.CleanText;
                                }

                                if (firstValidator.Validate(item, firstFieldName, false) != null)
                                {
                                    if (Testmode)
                                    {
                                        newDetail3 = AddDetail("Validator matched", item, newDetail2);
                                    }
                                    if (FindSecondField(item, singleReader, newDetail3))
                                    {
                                        item.Text = text;
                                        originalText = string.Empty;
                                        return true;
                                    }
                                }
                                item.Text = text;
                                originalText = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        if (Testmode)
                        {
                            AddDetail("Found no safe items in region", newDetail2);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This method checks only if the field can be found on the basis of a keyword or a regex.
        /// In difference to the unsafe search, this function uses like results and not fuzzy (LevenshteinDistance)
        /// </summary>
        /// <returns>bool</returns>
        private bool FindLike(SinglePageResultReader singleReader)
        {
            // Unlike FindSafe and FindUnsafe, this search reads the keyword and field definitions
            // directly, not the first/second roles, so the keyword side always plays the keyword
            // whichever order GetLowestCost chose.
            RecognitionObjectProcessingDetail newDetail = null;
            RecognitionObjectProcessingDetail newDetail2 = null;
            RecognitionObjectProcessingDetail newDetail3 = null;
            RecognitionObjectProcessingDetail newDetail4 = null;

            if (Testmode)
                newDetail = AddDetail("Trying to find field '" + firstFieldName + "' by using like keywords");

            if (firstAnalyzer == null && firstValidator == null && firstRegexes == null)
                return false;

            if (this.regionCreators != null)
            {
                foreach (object o in this.regionCreators)
                {
                    IRegionCreator region = o as IRegionCreator;
                    Rectangle rectangle = region.CreateRegion();

                    if (Testmode)
                    {
                        newDetail2 = AddDetail("Checking region for like keywords", rectangle, newDetail);
                    }

                    // Candidates come straight from the reader in its order, unlike the other
                    // searches, which sort them through GetItems.
                    OcrItem[] arrItems = singleReader.GetItemsAtRectangle(rectangle, AF.Common.PageOcr.WordType.ShortGroup);

                    if (arrItems != null)
                    {
                        if (Testmode)
                        {
                            AddDetail("Found the following items in region", arrItems, newDetail2);
                        }

                        List<string> listLikeKeywords = null;

                        if (keywordAnalyer != null)
                        {

                            // Like keywords are compared upper-case with spaces removed, e.g.
                            // "Invoice No" becomes "INVOICENO".
                            listLikeKeywords = (from x in keywordAnalyer.Container.SafeLikeKeywords select x.ToUpper().Replace(" ", "")).ToList();

                            if (Testmode)
                            {
                                newDetail3 = AddDetail("Checking items for like keywords with analyzer:" + keywordDefinition.KeywordFilename, newDetail2);
                            }
                        }
                        else
                        {
                            if (Testmode)
                            {
                                AddDetail("No keyword analyzer defined for field:", newDetail2);
                            }
                            listLikeKeywords = new List<string>();
                        }

                        // Without like keywords and without keyword regexes the whole search ends,
                        // not only this region.
                        if (listLikeKeywords.Count == 0 && (keywordDefinition?.Regexes == null || keywordDefinition.Regexes.Length == 0))
                        {
                            return false;
                        }

                        foreach (OcrItem possibleKeywordItem in arrItems)
                        {
                            string keywordUpperText = possibleKeywordItem.Text.ToUpper().Replace(" ", "");

                            // A like keyword matches when it occurs anywhere inside the stripped
                            // item text; the first match in list order is used.
                            var foundKeywords = from c in listLikeKeywords
                                                where keywordUpperText.IndexOf(c) > -1
                                                select c;

                            string possibleKeyword = foundKeywords.FirstOrDefault();

                            if (string.IsNullOrEmpty(possibleKeyword))
                            {
                                // Fallback: keyword regexes lose their ^ and $ anchors so they can
                                // match inside a longer group; the matched part, upper-case and
                                // stripped, becomes the keyword.
                                if (keywordDefinition.Regexes != null)
                                {
                                    string internalPattern = "";
                                    foreach (string p in keywordDefinition.Regexes)
                                    {

                                        internalPattern = p.TrimStart(new char[] { '^' }).TrimEnd(new char[] { '$' });

                                        if (Regex.IsMatch(possibleKeywordItem.Text, internalPattern, keywordRegexOptions))
                                        {
                                            possibleKeyword = Regex.Match(possibleKeywordItem.Text, internalPattern, keywordRegexOptions).Value.ToUpper().Replace(" ", "");
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!string.IsNullOrEmpty(possibleKeyword))
                            {
                                if (Testmode)
                                {
                                    newDetail4 = AddDetail("Found like keyword '" + possibleKeyword + "'. Checking item", possibleKeywordItem, newDetail3);
                                }

                                // A recognized item skips the value extraction but still reaches
                                // the FindSecondField fallback below.
                                if (possibleKeywordItem.Recognized && ignoreRecognized)
                                {
                                    if (Testmode)
                                    {
                                        AddDetail("The item was recognized before.", possibleKeywordItem, newDetail4);
                                    }
                                }
                                else
                                {

                                    // Value extraction: the value is taken from the same group,
                                    // after the keyword.
                                    OcrLine line = singleReader.GetLine(possibleKeywordItem.Line);
                                    if (line != null)
                                    {
                                        //Only the right field
                                        int start = MapStrippedIndex(possibleKeywordItem.Text, keywordUpperText.IndexOf(possibleKeyword) + possibleKeyword.Length);
                                        // Example: keyword INVOICENO in "Invoice No: 4711" ends at
                                        // stripped index 9, which maps to 10; the clamp keeps
                                        // start inside the text when the keyword reaches its end.
                                        if (start >= possibleKeywordItem.Text.Length)
                                            start = possibleKeywordItem.Text.Length - 1;

                                        // The groups tried are the keyword item itself and line
                                        // groups whose first inner item is the keyword item,
                                        // narrowest first.
                                        OcrItem[] arrRightWords = line.InnerShortGroups.Where(v => (v.InnerItems != null && v.InnerItems.Count > 0 && v.InnerItems[0] == possibleKeywordItem) || v == possibleKeywordItem).OrderBy(v => v.Region.Width).ToArray();

                                        RecognitionResult result = null;
                                        RecognitionResult keywordResult = null;
                                        // Continuing the example, the value is ": 4711"; a colon
                                        // that is not the last character is cut off with
                                        // everything before it, giving " 4711".
                                        string possibleValue = possibleKeywordItem.Text.Substring(start);

                                        start = possibleValue.IndexOf(":");
                                        if (start > -1)
                                        {
                                            if (start != possibleValue.Length - 1)
                                            {
                                                possibleValue = possibleValue.Substring(start + 1);
                                            }
                                        }

                                        // The field definition's pre-correction is applied
                                        // directly, independent of the role mapping.
                                        if (fieldDefinition.PreCorrection != null)
                                        {
                                            possibleValue = (fieldDefinition.PreCorrection as IPreCorrectionProvider).Correct(possibleValue);
                                        }

                                        foreach (OcrItem item in arrRightWords)
                                        {
                                            result = null;
                                            keywordResult = null;

                                            if (Testmode)
                                            {
                                                AddDetail("Checking possible item.", possibleKeywordItem, newDetail4);
                                            }

                                            // The regex test depends only on possibleValue, so its
                                            // outcome is the same for every group in the loop; the
                                            // loop matters for the validator stage.
                                            if (fieldDefinition.Regexes != null)
                                            {
                                                foreach (string field in fieldDefinition.Regexes)
                                                {
                                                    // Anchors are trimmed and case is always ignored
                                                    // here; of all matches the longest becomes the
                                                    // value, e.g. \d+ on " 4711" gives "4711".
                                                    if (Regex.IsMatch(possibleValue, field.TrimStart(new char[] { '^' }).TrimEnd(new char[] { '$' }), RegexOptions.IgnoreCase))
                                                    {
                                                        MatchCollection matches = Regex.Matches(possibleValue, field.TrimStart(new char[] { '^' }).TrimEnd(new char[] { '$' }), RegexOptions.IgnoreCase);
                                                        string bigestResult = string.Empty;
                                                        foreach (Match match in matches)
                                                        {
                                                            if (match.Value.Length > bigestResult.Length)
                                                            {
                                                                bigestResult = match.Value;
                                                            }
                                                        }


                                                        // The value result is linked to the keyword item's
                                                        // position and carries the matched text as its
                                                        // value.
                                                        result = possibleKeywordItem.ToRecognitionResult(fieldDefinition.FieldName, 100, bigestResult, RecognitionType.RegexRecognition, Identifier);
                                                        break;
                                                    }
                                                }
                                            }

                                            if (result == null && fieldDefinition.FieldValidator != null)
                                            {

                                                string text = item.Text;
                                                // The validator sees the extracted value in place of
                                                // the group's text, which is restored right after.
                                                item.Text = possibleValue;

                                                result = (fieldDefinition.FieldValidator as IFieldValidator).Validate(item, fieldDefinition.FieldName, true);

                                                item.Text = text;
                                            }

                                            if (result != null)
                                            {

                                                // The keyword result's text is the stripped
                                                // upper-case keyword, not the OCR text.
                                                keywordResult = possibleKeywordItem.ToRecognitionResult(keywordDefinition.FieldName, 100, possibleKeyword, RecognitionType.LikeKeyword, Identifier);

                                                // The arguments follow the role mapping, so each
                                                // result gets its own role's target mapping and
                                                // post-correction.
                                                if (this.firstFieldName == keywordDefinition.FieldName)
                                                {
                                                    FinalizeResults(keywordResult, result);
                                                }
                                                else
                                                {
                                                    FinalizeResults(result, keywordResult);
                                                }
                                                
                                                // Both results are added to the shared result set
                                                // and to FinalResults.
                                                this._results.AddResult(result, false);
                                                this._results.AddResult(keywordResult, false);

                                                FinalResults.Add(new RecognitionResult[] { result });
                                                FinalResults.Add(new RecognitionResult[] { keywordResult});

                                                return true;
                                            }
                                        }




                                    }
                                }
                                // Fallback when no value was extracted: in keyword-first order the
                                // like-keyword item becomes an anchor for the normal second-field
                                // search.
                                if (this.firstFieldName == keywordDefinition.FieldName)
                                {
                                    if (FindSecondField(possibleKeywordItem, singleReader, newDetail4))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Testmode)
                        {
                            AddDetail("Found no unsafe items in region", newDetail2);
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// This method checks only if the field can be found on the basis of a keyword or a regex.
        /// </summary>
        /// <returns>bool</returns>
        private bool FindUnsafe(SinglePageResultReader singleReader)
        {
            // Cleared here because this search has no validator stage that would set it.
            this.originalText = string.Empty;
            IRegionCreator region = null;
            List<OcrItem> listItemsInLand = null;
            RecognitionObjectProcessingDetail newDetail = null;
            RecognitionObjectProcessingDetail newDetail2 = null;
            RecognitionObjectProcessingDetail newDetail3 = null;
            RecognitionObjectProcessingDetail newDetail4 = null;

            if (Testmode)
                newDetail = AddDetail("Trying to find field '" + firstFieldName + "' by using unsafe keywords");

            // Same guard as the other searches, but only the dictionary stage runs below, so with
            // only regexes or a validator this search finds nothing.
            if (firstAnalyzer == null && firstValidator == null && firstRegexes == null)
                return false;

            if (this.regionCreators != null)
            {
                foreach (object o in this.regionCreators)
                {
                    region = o as IRegionCreator;

                    Rectangle rectangle = region.CreateRegion();

                    if (Testmode)
                    {
                        newDetail2 = AddDetail("Checking region for unsafe keywords", rectangle, newDetail);
                    }

                    // Candidates come through GetItems, so Sorting decides the try order; null and
                    // empty lists are both skipped.
                    OcrItem[] items = GetItems(singleReader, rectangle, firstFieldType)?.ToArray();

                    if (items != null && items.Length > 0)
                    {
                        if (Testmode)
                        {
                            AddDetail("Found the following items in region", items, newDetail2);
                        }
                        if (firstAnalyzer != null)
                        {
                            if (Testmode)
                            {
                                newDetail3 = AddDetail("Checking items for unsafe keywords with analyzer:" + firstAnalyzerName, newDetail2);
                            }

                            // Fuzzy hits combining Soundex and Levenshtein; each is tried as an
                            // anchor with both first-role flags set, so FinalizeResults tags the
                            // first result UnsafeKeyword.
                            listItemsInLand = firstAnalyzer.QuerySoundexLevensthein(items, KeywordType.FirstPatternHit);

                            if (listItemsInLand != null)
                            {
                                foreach (OcrItem item in listItemsInLand)
                                {
                                    if (Testmode)
                                    {
                                        newDetail4 = AddDetail("Found unsafe keyword. Checking item", item, newDetail3);
                                    }
                                    foundFirstKeyword = true;
                                    foundFirstUnsafe = true;
                                    if (FindSecondField(item, singleReader, newDetail4))
                                    {
                                        return true;
                                    }
                                    // Cleared when the anchor fails, so the next hit starts
                                    // untagged.
                                    foundFirstUnsafe = false;
                                    foundFirstKeyword = false;
                                }
                            }
                        }
                        else
                        {
                            if (Testmode)
                            {
                                AddDetail("No keyword analyzer defined for field:", newDetail2);
                            }
                        }
                    }
                    else
                    {
                        if (Testmode)
                        {
                            AddDetail("Found no unsafe items in region", newDetail2);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Find the fields and save the results in firstResult and secondResult
        /// </summary>
        /// <returns>True if execution was successful</returns>
        private bool FindFields()
        {
            this.foundFirstKeyword = false;
            this.foundSecondKeyword = false;
            // Page is 1-based, hence the index Page - 1.
            SinglePageResultReader singleReader = ocrResults.OcrPages[Page - 1];
            if (singleReader == null)
            {
                return false;
            }



            // Existing-field mode: for each listed field with a result on this page that carries
            // an OCR item with a non-empty region, that item is the anchor; createFirstField is
            // false because the first field already exists.
            if (existingFields != null)
            {
                RecognitionObjectProcessingDetail newDetail = null;
                RecognitionObjectProcessingDetail newDetail2 = null;
                this.createFirstField = false;
                if (Testmode)
                {
                    newDetail = AddDetail("Trying to find field by existing fields");
                }
                foreach (var field in existingFields)
                {
                    var result = _results.GetResult(field, Page);
                    if (result != null)
                    {
                        if (result.LinkedOcrItem != null)
                        {
                            if (result.LinkedOcrItem.Region != Rectangle.Empty)
                            {
                                if (Testmode)
                                {
                                    newDetail2 = AddDetail("Found field '" + field + "'", result, newDetail);
                                }
                                bool res = FindSecondField(result.LinkedOcrItem, singleReader, newDetail2);
                                if (res)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                if (Testmode)
                {
                    AddDetail("Found no field", newDetail);
                }
            }

            // From here on each accepted pair creates both results; the searches run in the order
            // exact, fuzzy, like, and the first success ends the run.
            createFirstField = true;
            if (useSafe)
            {
                if (FindSafe(singleReader))
                {
                    return true;
                }
            }
            if (useUnsafe)
            {
                if (FindUnsafe(singleReader))
                {
                    return true;
                }
            }

            if (useLike)
            {
                if (FindLike(singleReader))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unless overwriting is allowed, the run aborts when either target field already has a
        /// result on this page.
        /// </summary>
        private bool CheckCondition()
        {
            if (overwriteExisting)
            {
                return true;
            }

            if (_results.ContainsField(firstFieldName, Page))
            {
                if (Testmode)
                {
                    AddDetail("Aborting recognition. Field '" + firstFieldName + "' already exists");
                }
                return false;
            }

            if (_results.ContainsField(secondFieldName, Page))
            {
                if (Testmode)
                {
                    AddDetail("Aborting recognition. Field '" + secondFieldName + "' already exists");
                }
                return false;
            }
            return true;
        }
        #endregion

        #region Constructor
        #endregion

        /// <summary>
        /// IShowRegion member: builds the display rectangle for an item from rightBelow or
        /// leftFromField, depending on the static RegionToSet.
        /// </summary>
        public Rectangle CreateRectangle(OcrItem item)
        {
            if (KeywordFieldFinder.RegionToSet == "RightBelow")
            {
                if (rightBelow != null)
                {
                    return rightBelow.CreateRectangle(item);
                }
            }
            else
            {
                if (leftFromField != null)
                {
                    return leftFromField.CreateRectangle(item);
                }
            }
            return Rectangle.Empty;
        }
        #region IRecognition

        /// <summary>
        /// Process this plugin (implementation of IRecognition)
        /// </summary>
        /// <param name="timeResults">time-measurement-results for performance-analysis</param>
        /// <exception cref="ArgumentNullException">timeResults == null</exception>
        /// <exception cref="ArgumentException">parameters or settings are wrong</exception>
        /// <exception cref="Exception">This exception is thrown when no other specific exception is defined. caller should catch it!</exception>
        public override int Process(ScriptTimeResult timeResults)
        {
            try
            {



                // Checked inside the try, so a null argument reaches the exception handler below
                // instead of the caller.
                if (timeResults == null) throw new ArgumentNullException("timeResults");

                // Reset on every call, so a failed run never reports the success of an earlier
                // one.
                this.Succeed = false;

                sw = new System.Diagnostics.Stopwatch();

                sw.Start();
                // Initialize runs inside the timed span and must precede the search; besides the
                // one-time setup it pre-sets the region creators and validators for this run.
                this.Initialize();

                bool execute = this.CheckCondition();

                if (execute)
                {

                    // FindFields writes the results itself; Improve and Validate run only after it
                    // reports an accepted pair.
                    bool retval = FindFields();

                    if (retval)
                    {
                        this.Succeed = true;

                        Improve();

                        Validate();
                    }
                }


                sw.Stop();
                if (Testmode)
                {
                    AddDetail("Processed recognition in " + sw.ElapsedMilliseconds + " ms");
                }

                // The time results are filled only when no exception occurred before this point.
                timeResults.ProcessingTime = sw.ElapsedMilliseconds;
                timeResults.identifier = Identifier.ToString();
                timeResults.ResultName = this.ToString();
                timeResults.ResultType = this.GetType();
            }

            catch (Exception exp)
            {
                // Exceptions go to the base handler with the "Log Only Policy" name and are not
                // rethrown here, so Process returns normally either way.
                base.HandleException(exp, "Log Only Policy", false);
            }
            finally
            {
                // Runs after success, failure and exceptions alike, releasing the per-run state
                // prepared in Initialize.
                FinalizeRecognitionObjects();
            }

            // The return value is always 0; the outcome is reported through Succeed.
            return 0;
        }
        #endregion
    }
}
