/*
 * Holds the configuration and working state of a line-item (table) recognizer derived from
 * RecognitionBase, and prepares two things before recognition: the column configurations and the
 * row validators. InitializeLineItemConfigurations filters the configured columns to the enabled
 * ones, records their names, and rebuilds the array in a fixed priority order in which each
 * configuration appears once. It also picks a single article-number column and a single
 * widest-sentence column when exactly one candidate exists. InitializeValidators turns tableConfig
 * into an array of ILineItemValidator instances. When totals are to be created, it also registers
 * a gross-line calculation on the main script processor.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Recognition;
using System.Data;
using System.Drawing;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Recognition.LineItems.LearningInterfaces;
using valreza.Recognition.LineItems.Learning;
using valreza.Recognition.Learning.Table;

namespace valreza.Recognition.LineItems
{
    [Serializable]
    public partial class LineItemFinder : RecognitionBase
    {
        public List<int> PagesToProcess { get; set; }

        private string quantityColumn = "Quantity";
        private string unitPriceColumn = "UnitPrice";
        private string unitColumn = "Unit";
        /// <summary>
        /// Stays null unless InitializeLineItemConfigurations finds exactly one Other column with
        /// SentenceWidest set; then it holds that column's Fieldname.
        /// </summary>
        private string sentenceColumn = null;
        /// <summary>
        /// Stays null unless exactly one ArticleNumber or Identifier column has
        /// FindArticleWithoutHeader set.
        /// </summary>
        private string articleNumberColumn = null;

        private LineItemStructure mainStructure;
        private LineItemStructure headerStructure = null;

        private IGetTableCache getTableCache;
        private IGetHeaderCache getHeaderCache;

        private bool mustCheckStop = false;

        private string unitRegex = "";
        private string unitRegexWithoutStartStop = "";

        /// <summary>
        /// Among other shapes, matches any text containing a percent sign, and whole values such as
        /// 12,50 or 1.234,56 (one or two digits, an optional separator, three digits, a separator,
        /// two digits).
        /// </summary>
        private string badArticleRegex =
            @"\%|\d{1,3}\.\d[a-z]$|^\d{1,3}(\.|\,)\d{1,2}$|\d-[a-züöä]{3,10}$|^\d{1,2}[,.]?\d{3}[,.]\d{2}$|^\d{1,3}[,.]\d{2}$";

        #region Configuration Variablen

        private bool checkHeaderForSentence = false;

        [valreza.AF.Common.Attributes.SerializeToScript(null, false)]
        [valreza.AF.Common.ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "Special", "", "Soll ein Header die Begrenzung für eine Satz Spalte markieren?", 1)]
        public bool CheckHeaderForSentence
        {
            get { return checkHeaderForSentence; }
            set { checkHeaderForSentence = value; }
        }

        /// <summary>
        /// Defaults to true and is read and written through the CheckDistance property.
        /// </summary>
        private bool checkDistance = true;


        /// <summary>
        /// Falls back to the base implementation only when ItemName is null or empty.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(ItemName))
                return ItemName;
            return base.ToString();
        }

        public IGetTableCache GetTableCache
        {
            set { getTableCache = value;}
            get { return getTableCache;}
        }

        public IGetHeaderCache GetHeaderCache
        {
            set { getHeaderCache = value; }
            get { return getHeaderCache; }
        }

        private string[] bottomFields;
        [valreza.AF.Common.Attributes.SerializeToScript(null, false)]
        [valreza.Recognition.Attributes.Configurable(valreza.Recognition.Attributes.ConfigurationType.Fieldname)]
        public string[] BottomFields
        {
            get
            {
                return bottomFields;
            }
            set
            {
                bottomFields = value;
            }
        }

        [valreza.AF.Common.Attributes.SerializeToScript(null, false)]
        [valreza.AF.Common.ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "Main", "", "Check distance", 8)]
        public bool CheckDistance
        {
            get { return checkDistance; }
            set { checkDistance = value; }
        }

        private bool useLearning;

        public bool UseLearning
        {
            get { return useLearning; }
            set { useLearning = value; }
        }

        private string learningIdentifier;

        public string LearningIdentifier
        {
            get { return learningIdentifier; }
            set { learningIdentifier = value; }
        }

        /// <summary>
        /// Backing store for Validators. InitializeValidators first sets it to null and then
        /// replaces it, so any value assigned through the property before that call is discarded.
        /// </summary>
        private ILineItemValidator[] validator;
        [valreza.AF.Common.Attributes.SerializeToScript(null, false)]
        public ILineItemValidator[] Validators
        {
            get
            {
                return validator;
            }
            set
            {
                validator = value;
            }
        }

        private bool bordersMustExist;

        [valreza.AF.Common.Attributes.SerializeToScript(null, false)]
        public bool BordersMustExists
        {
            get
            {
                return bordersMustExist;
            }
            set
            {
                bordersMustExist = value;
            }
        }

        private int minColumns;

        #region Special Configurations

        [valreza.AF.Common.Attributes.SerializeToScript(null, false)]
        [valreza.AF.Common.ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), "", "", "The name of the Datatable", 0)]
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript(null, false)]
        [valreza.AF.Common.ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "", "", "Min Columns", 0)]
        public int MinColumns
        {
            set { minColumns = value; }
            get { return minColumns; }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool mustContainValues = true;
        [valreza.AF.Common.Attributes.SerializeToScript(null, false)]
        [valreza.AF.Common.ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "Special", "", "Muss diese Spalte dann Werte beinhalten?", 1)]
        public bool MustContainValues
        {
            get { return mustContainValues; }
            set { mustContainValues = value; }
        }

        /// <summary>
        /// Defaults to true, so multi-line rows are allowed unless configured otherwise.
        /// </summary>
        private bool multiLine = true;
        [valreza.AF.Common.Attributes.SerializeToScript(null, false)]
        [valreza.AF.Common.ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "Main", "", "Sollen Zeilen mehrzeilig sein können?", 1)]
        public bool MultiLine
        {
            get { return multiLine; }
            set { multiLine = value; }
        }

        #endregion

        /// <summary>
        /// Backing store for TableName, which defaults to "Table". InitializeValidators also hands
        /// it to the gross-line calculation.
        /// </summary>
        private string tableName = "Table";
        private RowFinder rowFinder = new RowFinder();

        private int topLine = 0;
        private int bottomLine = 0;


        private bool initialized = false;

        private string positionFieldName = string.Empty;

        /// <summary>
        /// Filled by InitializeLineItemConfigurations with the field name of each enabled column,
        /// in filtered order before reordering. Entries are appended and the list is never cleared
        /// here.
        /// </summary>
        private List<string> columnNames = new List<string>();


        private bool foundLearningData = false;
        private Dictionary<int, TableCache> tableCache = null;
        private Dictionary<int, HeaderCache> headerCache = null;

        private RecognitionSettings _recognitionSettings;

        public RecognitionSettings RecognitionSettings
        {
            get
            {
                return _recognitionSettings;
            }
            set
            {
                _recognitionSettings = value;
            }
        }

        private LineItemRegionConfiguration[] lineItemRegions;
        [valreza.AF.Common.Attributes.SerializeToScript(null, false)]
        public LineItemRegionConfiguration[] LineItemRegions
        {
            set { lineItemRegions = value; }
            get { return lineItemRegions; }
        }


        private valreza.Recognition.LineItems.LineItemRules.ILineItemRule[] horizontalRules;
        private valreza.Recognition.LineItems.LineItemRules.ILineItemRule[] verticalRules;

        private valreza.Recognition.LineItems.LineItemRules.ILineItemRule[] lineItemRules;
        [valreza.AF.Common.Attributes.SerializeToScript(null, true)]
        public valreza.Recognition.LineItems.LineItemRules.ILineItemRule[] LineItemRules
        {
            set { lineItemRules = value; }
            get { return lineItemRules; }
        }

        private LineItemConfiguration[] lineItemConfiguration;

        /// <summary>
        /// Exposes the dataTable field declared further down.
        /// </summary>
        public valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable DataTable
        {
            get { return dataTable; }
            set { dataTable = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript(null, true)]
        public valreza.Recognition.LineItems.LineItemConfiguration[] LineItemConfiguration
        {
            set { lineItemConfiguration = value; }
            get { return lineItemConfiguration; }
        }

        /// <summary>
        /// While this is null, InitializeValidators leaves the validator array null.
        /// </summary>
        private TableConfiguration tableConfig = null;
        /// <summary>
        /// Set, together with netPriceField, only when tableConfig.CreateTotal is true.
        /// </summary>
        private string totalPriceField = "";
        private string netPriceField = "";


        /// <summary>
        /// Does nothing when no configurations are set. Otherwise it filters, records names, and
        /// reorders lineItemConfiguration in place. The new order determines the sequence in which
        /// the array is later walked.
        /// </summary>
        private void InitializeLineItemConfigurations()
        {
            if (lineItemConfiguration != null)
            {
                //when PO Number off no input for PO
                if (Configuration != null && !Configuration.EnablePO)
                {
                    // With PO disabled, Identifier columns are removed before anything else, so
                    // they are neither named nor ordered.
                    lineItemConfiguration =  lineItemConfiguration.Where(c => (c.Fieldtype != FieldType.Identifier)).ToArray();
                }

                // Disabled columns are dropped here, so each later step sees only enabled
                // configurations.
                lineItemConfiguration = lineItemConfiguration.Where(v => v.Enabled).ToArray();
                foreach (LineItemConfiguration config in lineItemConfiguration)
                {
                    columnNames.Add(config.Fieldname);
                    // For these five ItemName values, every column of type Other is allowed wide
                    // distances; all other items keep their configured setting.
                    if (ItemName == "Lackierung" || ItemName == "Ersatzteile" || ItemName == "Arbeitslohn" || ItemName == "Nebenkosten" || ItemName == "Sonstiges")
                    {
                        if (config.Fieldtype == FieldType.Other)
                        {
                            config.AllowWideDistances = true;
                        }
                    }
                }

                // Builds the new order in stages. The AddLineItemConfiguration overloads skip
                // entries already in the list, so a configuration keeps the first position it
                // earns. For example, a Quantity column marked Priorized is placed at the front
                // and is not moved again at the Quantity step.
                List<LineItemConfiguration> newConfigurationList = new List<LineItemConfiguration>();
                var priorized = lineItemConfiguration.Where(v => v.Priorized);
                foreach (LineItemConfiguration config in priorized)
                {
                    AddLineItemConfiguration(newConfigurationList, config);
                }

                // Second stage: OCR columns that have regexes but no field validator.
                var regexed = lineItemConfiguration.Where(v => v.Regexes != null && v.Fieldtype == FieldType.OCR && v.FieldValidator == null);
                foreach (LineItemConfiguration config in regexed)
                {
                    AddLineItemConfiguration(newConfigurationList, config);
                }

                // Next, the columns of each listed type are appended in this fixed type order,
                // each group in its array order.
                AddLineItemConfiguration(newConfigurationList, FieldType.Sentence);
                AddLineItemConfiguration(newConfigurationList, FieldType.ArticleNumber);
                AddLineItemConfiguration(newConfigurationList, FieldType.BuyerItemNumber);
                AddLineItemConfiguration(newConfigurationList, FieldType.Identifier);
                AddLineItemConfiguration(newConfigurationList, FieldType.Quantity);
                AddLineItemConfiguration(newConfigurationList, FieldType.Amount);
                AddLineItemConfiguration(newConfigurationList, FieldType.Price);
                AddLineItemConfiguration(newConfigurationList, FieldType.Weight);

                // Any remaining columns with regexes come next, followed by any remaining columns
                // with a field validator.
                var restRegexed = lineItemConfiguration.Where(v => v.Regexes != null);
                foreach (LineItemConfiguration config in restRegexed)
                {
                    AddLineItemConfiguration(newConfigurationList, config);
                }

                restRegexed = lineItemConfiguration.Where(v => v.FieldValidator != null);
                foreach (LineItemConfiguration config in restRegexed)
                {
                    AddLineItemConfiguration(newConfigurationList, config);
                }

                // OCR and Other columns that were not yet placed are appended after the validator
                // stage.
                AddLineItemConfiguration(newConfigurationList, FieldType.OCR);
                AddLineItemConfiguration(newConfigurationList, FieldType.Other);

                // Final catch-all: it appends whatever is left, so no enabled configuration is
                // lost from the reordered array.
                var rest = lineItemConfiguration.Select(v => v);
                foreach (LineItemConfiguration config in rest)
                {
                    AddLineItemConfiguration(newConfigurationList, config);
                }

                // From here on, the field holds the prioritized order.
                lineItemConfiguration = newConfigurationList.ToArray();

                // The column is taken only when exactly one candidate matches. With zero or
                // several matches, articleNumberColumn keeps its previous value.
                var poColumn = lineItemConfiguration.Where(v => (v.Fieldtype == FieldType.ArticleNumber || v.Fieldtype == FieldType.Identifier) && v.FindArticleWithoutHeader);

                if (poColumn.Count() == 1)
                {
                    articleNumberColumn = poColumn.ElementAt(0).Fieldname;
                }

                // Same single-match rule for the widest-sentence column: with two candidates,
                // neither is chosen.
                var sentenceColumns = lineItemConfiguration.Where(v => v.Fieldtype == FieldType.Other && v.SentenceWidest);
                if (sentenceColumns.Count() == 1)
                {
                    sentenceColumn = sentenceColumns.ElementAt(0).Fieldname;
                }
            }
        }

        /// <summary>
        /// Ignores a null list and skips a configuration that List.Contains already reports as
        /// present.
        /// </summary>
        private void AddLineItemConfiguration(List<LineItemConfiguration> list, LineItemConfiguration config)
        {
            if (list != null)
            {
                if (!list.Contains(config))
                {
                    list.Add(config);
                }
            }
        }

        /// <summary>
        /// Scans the lineItemConfiguration field, not the list being built, and appends each entry
        /// of the given type in the field's current order.
        /// </summary>
        private void AddLineItemConfiguration(List<LineItemConfiguration> list, FieldType fieldType)
        {
            if (list != null)
            {
                foreach (LineItemConfiguration config in lineItemConfiguration)
                {
                    if (config.Fieldtype == fieldType)
                    {
                        AddLineItemConfiguration(list, config);
                    }
                }
            }
        }



        /// <summary>
        /// Rebuilds the validator array from tableConfig. The order is: amount validators if
        /// AmountValidation is set, then a RegexValidator, which is added whenever tableConfig is
        /// non-null.
        /// </summary>
        private void InitializeValidators()
        {
            validator = null;

            if (tableConfig != null)
            {
                List<ILineItemValidator> validators = new List<ILineItemValidator>();

                //check Net sum if total configured
                if (tableConfig.AmountValidation)
                {
                    // ColumnAmountValidator reads its column from TotalPriceColumn and its field
                    // from NetAmountField. GrossField is set to "Gross" only when a total-creation
                    // configuration exists.
                    ColumnAmountValidator columnSum = new ColumnAmountValidator();
                    columnSum.ColumnName = tableConfig.AmountValidationConfig.TotalPriceColumn;
                    if (tableConfig.TotalCreationConfiguration != null)
                    {
                        columnSum.GrossField = "Gross";
                    }

                    columnSum.Field = tableConfig.AmountValidationConfig.NetAmountField;
                    validators.Add(columnSum);

                    // PriceCalculationValidation receives the quantity, unit-price, total-price
                    // and discount column names from the same amount-validation settings.
                    PriceCalculationValidation priceCalc = new PriceCalculationValidation();
                    priceCalc.QuantityColumn = tableConfig.AmountValidationConfig.QuantityColumn;
                    priceCalc.UnitPriceColumn = tableConfig.AmountValidationConfig.UnitPriceColumn;
                    priceCalc.TotalPriceColumn = tableConfig.AmountValidationConfig.TotalPriceColumn;
                    priceCalc.DiscountColumn = tableConfig.AmountValidationConfig.DiscountColumn;
                    validators.Add(priceCalc);
                }

                if (tableConfig.CreateTotal)
                {
                    // CalculateGrossLine is added to the main script processor's post-script
                    // actions instead of to the validators.
                    ScriptProcessor main = FindMainScriptProcessor();
                    valreza.Recognition.Analyzer.CalculateGrossLine calc = new valreza.Recognition.Analyzer.CalculateGrossLine();

                    // PostScriptActions is an array, so a null array is replaced by a new
                    // one-element array. An existing array is copied into a list, extended, and
                    // written back.
                    if (main.PostScriptActions == null)
                    {
                        main.PostScriptActions = new object[1];
                        main.PostScriptActions[0] = calc;
                    }
                    else
                    {
                        List<Object> newlist = main.PostScriptActions.ToList();
                        newlist.Add(calc);
                        main.PostScriptActions = newlist.ToArray();
                    }

                    // Assigning these after registration still takes effect, because the array
                    // stores a reference to the same calc object.
                    calc.TableName = tableName;
                    calc.ColumnGrossAmount = tableConfig.TotalCreationConfiguration.TotalColumn;
                    calc.ColumnNetAmount = tableConfig.TotalCreationConfiguration.NetColumn;

                    // Keeps the total and net column names in this instance as well.
                    totalPriceField = tableConfig.TotalCreationConfiguration.TotalColumn;
                    netPriceField = tableConfig.TotalCreationConfiguration.NetColumn;
                }


                // Added last, after any amount validators.
                RegexValidator regexValidator = new RegexValidator();
                validators.Add(regexValidator);

                validator = validators.ToArray();
            }
        }

        #endregion

        private bool tableConfigInitialized = false;

        private string supplierRefId = "";
        private string docType = "";

        private ColumnCorrector columnCorrector = new ColumnCorrector();

        private valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataCell positionCell = null;

        /// <summary>
        /// Excluded from serialization even though the class is marked Serializable.
        /// </summary>
        [NonSerialized]
        private RecognitionObjectProcessingDetail detail = null;

        private List<int> bottomBorders = null;

        private System.Data.IDbConnection connection;

        public System.Data.IDbConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        private string rowRegionField = null;

        private bool _foundByVerticalRule;

        private LineItemRules.LineItemPositionRule positionRule = new LineItemRules.LineItemPositionRule();
        //positionrule
        private LineItemConfiguration positionConfiguration = new LineItemConfiguration();

        /// <summary>
        /// Starts as null.
        /// </summary>
        private Dictionary<int, System.Drawing.Rectangle> currentLineItemsRegions = null;

        private valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable dataTable;

        private bool _isBradeto = false;
        private bool _isSprint = false;
        private bool _isPolygon = false;
        private bool _isMbs = false;
        private bool _isMibag = false;
        private bool _isSellario = false;
        private bool _isSeltevik = false;

        private IEnumerable<LineItemConfiguration> keywordConfigurations = null;
        private IEnumerable<LineItemConfiguration> rightFromFieldConfigurations = null;
        private IEnumerable<LineItemConfiguration> sentenceConfigurations = null;
        private IEnumerable<LineItemConfiguration> discountConfiguratrions = null;
        private bool mustRunTwice = false;



        private List<valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataRow> removeRows = null;

        private bool processedfirstRow = false;

        private int count = 0;
        private int bottom = 0;

        private int tempBorder = 0;

        private bool verticalMatched = false;

        private LineItemHeaderFinder learningFinder = null;


        private HeaderCache currentHeaderCache = null;
        private TableCache currentTableCache = null;
        private bool foundNoHeader = false;
        private bool runVerticalRuleRecognition = false;
        private bool runHorizontalRuleRecognition = false;
        /// <summary>
        /// Starts as null.
        /// </summary>
        private LineItemHeaderFinder headerFinderFromPriviousPage = null;
    }
}
