/*
 * Holds the settings for one line item column: field name and type, formats and regexes, header
 * borders, validator objects and a set of boolean switches. Most of these are exposed to the
 * configuration UI and to script serialization through attributes. InitializeFormats turns the
 * configured Formats into FormatRegexes, with extra handling for Number fields and for fields
 * named Discount or Rabatt, and may clear the field validator. ToLineItemStructureConfiguration
 * copies a subset of the settings into a LineItemStructureConfiguration that points back here
 * through LinkedConfig. Its collections are shared by reference, so InitializeFormats must run
 * before the conversion for the structure to hold the generated regexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Afca = valreza.AF.Common.Attributes;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Validation;
using valreza.ValbeNor.Recognition.RuleProvider;
using valreza.Learning.Keyword;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using System.Linq.Expressions;

namespace valreza.Recognition.LineItems
{
    [Serializable]
    public class LineItemConfiguration
    {
        // Added 2023-11-15 for allowing wide sentence spaces
        private bool allowWideDistances = false;

        // Added 2019-03-05: For the keyword search, this will be false if no search type
        // amountformat is existing in formats. This is only for the field type amount.
        [NonSerialized]
        private bool foundAmountFormatRegex = false;

        /// <summary>
        /// NonSerialized like the amount flag above, so it is false after binary deserialization
        /// whatever it held before. Within this class only the property setter assigns it.
        /// </summary>
        [NonSerialized]
        private bool foundKeywordSearchType = false;

        /// <summary>
        /// Also NonSerialized, so it reads false after deserialization until the setter assigns it
        /// again.
        /// </summary>
        [NonSerialized]
        private bool searchKeywordsAbove = false;

        /// <summary>
        /// The default combines the Right, Left and Center flags. ToLineItemStructureConfiguration
        /// copies it unchanged.
        /// </summary>
        private BorderStyle headerAlignment = BorderStyle.Right | BorderStyle.Left | BorderStyle.Center;

        private bool enlarge = false;

        private bool findArticleWithoutHeader = false;

        /// <summary>
        /// Defaults to 1. The SentenceDistance property labels it as the distance multiplicator for
        /// multi-line sentences.
        /// </summary>
        private int sentenceDistance = 1;

        private bool removeSubTotal = false;

        private bool sentenceWidest = false;

        /// <summary>
        /// Enabled and column correction start true, while every other switch in this class starts
        /// false.
        /// </summary>
        private bool enabled = true;

        private bool priorized = false;

        private bool enableCorrection = true;

        private bool isDiscount = false;

        private bool fillUpRight = false;

        /// <summary>
        /// Raw format strings as set by the configurator. InitializeFormats reads them and treats
        /// null as no formats.
        /// </summary>
        private List<string> formats;

        /// <summary>
        /// Filled by InitializeFormats. It is null when Formats is null; otherwise it is a
        /// duplicate-free list, which is empty for an empty Formats list.
        /// </summary>
        private List<string> formatRegexes;

        /// <summary>
        /// Passed by reference into the structure configuration, so later changes to this list also
        /// show up there.
        /// </summary>
        private List<int> headerBorders;

        private List<int> leftHeaderBorders;

        /// <summary>
        /// Only stored and exposed here; ToLineItemStructureConfiguration does not copy it.
        /// </summary>
        private int goodLeftBorder;


        private string fieldOnLine;

        private string fieldName;

        private FieldType fieldType;

        private string keywordFilename;

        private string[] rightFromField;

        private string linkedHeader;

        /// <summary>
        /// Held as object and never type-checked by this class. InitializeFormats sets it to null
        /// when a Number field has a format for which GetAmountFormat returns a non-empty result.
        /// </summary>
        private object fieldValidator;

        /// <summary>
        /// Also held as object; it is copied unchanged into the structure configuration.
        /// </summary>
        private object preCorrection;

        private string[] regexes;

        private string[] rightRegex;

        private string[] bestRegex;

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Allow wide sentence spaces?", 11)]
        public bool AllowWideDistances
        {
            get
            {
                return allowWideDistances;
            }
            set
            {
                allowWideDistances = value;
            }
        }

        /// <summary>
        /// Becomes true once InitializeFormats has produced an amount regex for a Number field.
        /// InitializeFormats only ever sets it to true, so resetting it is left to this setter.
        /// </summary>
        public bool FoundAmountFormatRegex
        {
            get
            {
                return foundAmountFormatRegex;
            }
            set
            {
                foundAmountFormatRegex = value;
            }
        }

        public bool FoundKeywordSearchType
        {
            get
            {
                return foundKeywordSearchType;
            }
            set
            {
                foundKeywordSearchType = value;
            }
        }

        /// <summary>
        /// A keyword of this column was found in the current recognition
        /// </summary>
        public bool KeywordFound { get; set; }

        public bool SearchKeywordsAbove
        {
            get
            {
                return searchKeywordsAbove;
            }
            set
            {
                searchKeywordsAbove = value;
            }
        }

        /// <summary>
        /// Assigning a new list does not refresh FormatRegexes. InitializeFormats must run again
        /// for the change to take effect.
        /// </summary>
        public List<string> Formats
        {
            get
            {
                return formats;
            }
            set
            {
                formats = value;
            }
        }
        public List<string> FormatRegexes
        {
            get
            {
                return formatRegexes;
            }
            set
            {
                formatRegexes = value;
            }
        }
        public List<int> HeaderBorders
        {
            get
            {
                return headerBorders;
            }
            set
            {
                headerBorders = value;
            }
        }
        public List<int> LeftHeaderBorders
        {
            get
            {
                return leftHeaderBorders;
            }
            set
            {
                leftHeaderBorders = value;
            }
        }
        public BorderStyle HeaderAlignment
        {
            get
            {
                return headerAlignment;
            }
            set
            {
                headerAlignment = value;
            }
        }
        public int GoodLeftBorder
        {
            get
            {
                return goodLeftBorder;
            }
            set
            {
                goodLeftBorder = value;
            }            
        }
        public string FieldOnLine
        {
            get
            {
                return fieldOnLine;
            }
            set
            {
                fieldOnLine = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Enlarge?", 10)]
        public bool Enlarge
        {
            get
            {
                return enlarge;
            }
            set
            {
                enlarge = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Find article without header?", 10)]
        public bool FindArticleWithoutHeader
        {
            get
            {
                return findArticleWithoutHeader;
            }
            set
            {
                findArticleWithoutHeader = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please select the field name:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Fieldname
        {
            get
            {
                return fieldName;
            }
            set
            {
                fieldName = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "Please choose the field type:", 1)]
        public FieldType Fieldtype
        {
            get
            {
                return fieldType;
            }
            set
            {
                fieldType = value;
            }
        }

        [Afca.SerializeToScript(typeof(string))]
        [ShowConfiguration(typeof(StringConfiguration), "Keyword Search", "Keyword Files", "Specify the keyword file:", 12, Control = "Keyword")]
        public string KeywordFilename
        {
            get
            {
                return keywordFilename;
            }
            set
            {
                keywordFilename = value;
            }
        }

        [Afca.SerializeToScript]
        public string[] RightFromField
        {
            get
            {
                return rightFromField;
            }
            set
            {
                rightFromField = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "The distance multiplicator for multi line sentences", 1)]
        public int SentenceDistance
        {
            get
            {
                return sentenceDistance;
            }
            set
            {
                sentenceDistance = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Remove subtotal?", 4)]
        public bool RemoveSubTotal
        {
            get
            {
                return removeSubTotal;
            }
            set
            {
                removeSubTotal = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Take widest sentence?", 5)]
        public bool SentenceWidest
        {
            get
            {
                return sentenceWidest;
            }
            set
            {
                sentenceWidest = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Please select the linked header field", 2)]
        public virtual string LinkedHeader
        {
            get
            {
                return linkedHeader;
            }
            set
            {
                linkedHeader = value;
            }
        }

        /// <summary>
        /// Returns the field name, or a prompt text when the name is null or empty, so an unnamed
        /// column still gets a label.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(fieldName))
            {
                return fieldName;
            }
            else
                return "Please configure field name";
        }

        [Afca.SerializeToScript(null, true)]
        [ShowConfiguration(typeof(ObjectConfiguration), "Main", "", "The fieldvalidator to recognize the field.", 3, typeof(IFieldValidator))]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object FieldValidator
        {
            get
            {
                return fieldValidator;
            }
            set
            {
                fieldValidator = value;
            }
        }

        [Afca.SerializeToScript(null, true)]
        [ShowConfiguration(typeof(ObjectConfiguration), "Main", "", "The pre correction for the field validator.", 4, typeof(IPreCorrectionProvider))]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object PreCorrection
        {
            get
            {
                return preCorrection;
            }
            set
            {
                preCorrection = value;
            }
        }

        [Afca.SerializeToScript]
        public string[] Regexes
        {
            get
            {
                return regexes;
            }
            set
            {
                regexes = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Enabled?", 0)]
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Priorized?", 0)]
        public bool Priorized
        {
            get
            {
                return priorized;
            }
            set
            {
                priorized = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Enable Column correction?", 0)]
        public bool EnableCorrection
        {
            get
            {
                return enableCorrection;
            }
            set
            {
                enableCorrection = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Is discount?", 7)]
        public bool IsDiscount
        {
            get
            {
                return isDiscount;
            }
            set
            {
                isDiscount = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Fill up right?", 6)]
        public bool FillUpRight
        {
            get
            {
                return fillUpRight;
            }
            set
            {
                fillUpRight = value;
            }
        }

        [Afca.SerializeToScript]
        public string[] RightRegex
        {
            get
            {
                return rightRegex;
            }
            set
            {
                rightRegex = value;
            }
        }

        [Afca.SerializeToScript]
        public string[] BestRegex
        {
            get
            {
                return bestRegex;
            }
            set
            {
                bestRegex = value;
            }
        }

        /// <summary>
        /// Rebuilds FormatRegexes from Formats. Run it after Formats is set and before
        /// ToLineItemStructureConfiguration, which copies the current list reference. Each call
        /// starts a new list, so repeated calls do not pile up entries.
        /// </summary>
        public void InitializeFormats()
        {
            // A null Formats clears FormatRegexes, which leaves this column with no format regexes
            // at all.
            if (Formats == null)
            {
                // the configurator did not set the formats...
                FormatRegexes = null;
            }
            else
            {
                // convert formats to regexes
                formatRegexes = new List<string>();
                // Each format yields one regex. Only Number fields get the amount and discount
                // handling; every other field type goes straight through ToRegex.
                foreach (string format in formats)
                {
                    if (fieldType == FieldType.Number)
                    {
                        // A non-empty GetAmountFormat result is used as the regex itself. A null
                        // or empty result falls back to ToRegex in the else branch.
                        string amountFormat = format.GetAmountFormat();
                        if (!string.IsNullOrEmpty(amountFormat))
                        {
                            foundAmountFormatRegex = true;
                            // Discount columns are recognised only by these two exact,
                            // case-sensitive field names.
                            if (fieldName == "Discount" || fieldName == "Rabatt")
                            {
                                // If the amount regex has no percent sign, an optional space and
                                // percent group is inserted before the closing anchor, so ^\d+$
                                // becomes ^\d+( ?\%)?$. A regex that does not end in $ is left
                                // unchanged.
                                if (amountFormat.IndexOf('%') == -1)
                                {
                                    amountFormat = Regex.Replace(amountFormat, @"\$$", @"( ?\%)?$");
                                }
                                // An anchored regex also gets an optional leading minus, so ^\d+(
                                // ?\%)?$ becomes ^\-?\d+( ?\%)?$ and negative discounts match.
                                if (amountFormat.StartsWith("^"))
                                {
                                    amountFormat = @"^\-?" + amountFormat.Substring(1);
                                }
                            }
                            formatRegexes.Add(amountFormat);
                            this.fieldValidator = null; // if the customer configuring the formats, the doc lib standard validator should not take any effekt on this field
                            continue;
                        }
                        else
                        {
                            // Without an amount format, the format text is converted by ToRegex.
                            // For discount fields, the checks below may then replace or widen that
                            // regex.
                            string formatRegex = format.ToRegex();
                            if (fieldName == "Discount" || fieldName == "Rabatt")
                            {
                                // To allow combinations of 0.0,1.1 and 0% for discounts
                                if (Regex.IsMatch(format, @"^\d{1,3}( )?%$"))
                                {
                                    // A plain percentage format such as 10 % is replaced by a
                                    // generic one-to-three-digit percent pattern, so 5% and 100 %
                                    // also match.
                                    formatRegex = @"^\d{1,3}( )?%$";
                                }
                                // An escaped space followed by an escaped percent sign in the
                                // generated regex becomes an optional group. Both the percent sign
                                // and the space before it may then be absent.
                                if (formatRegex.IndexOf(@"\ \%") > -1)
                                {
                                    formatRegex = formatRegex.Replace(@"\ \%", @"(( )?\%)?");
                                }
                                // This check runs last, so a decimal percentage format such as
                                // 12,50 % always ends up with the generic two-decimal pattern,
                                // whatever the steps above produced.
                                if (Regex.IsMatch(format, @"^\d{1,3}[,.]\d{2}( )?%$"))
                                {
                                    formatRegex = @"^\d{1,3}[,.]\d{2}( )?%$";
                                }
                            }
                            formatRegexes.Add(formatRegex);
                        }
                    }
                    else
                    {
                        // Non-number field types use the ToRegex result as it is, with no discount
                        // handling.
                        formatRegexes.Add(format.ToRegex());
                    }                   
                }
                // Formats that map to the same regex, such as two plain percentages on a discount
                // column, leave only one entry.
                formatRegexes = formatRegexes.Distinct().ToList();
            }
        }

        /// <summary>
        /// Copies a subset of the settings into a new LineItemStructureConfiguration and links it
        /// back through LinkedConfig. Settings such as AllowWideDistances, SentenceDistance,
        /// FillUpRight, GoodLeftBorder and the keyword file are not copied and stay reachable only
        /// through that link.
        /// </summary>
        public LineItemStructureConfiguration ToLineItemStructureConfiguration()
        {
            LineItemStructureConfiguration conf = new LineItemStructureConfiguration();
            conf.enabled = this.enabled;
            conf.fieldName = this.fieldName;
            conf.fieldOnLine = this.fieldOnLine;
            conf.fieldType = this.fieldType;
            conf.fieldValidator = this.fieldValidator;
            conf.headerAlignment = this.headerAlignment;
            conf.linkedHeader = this.linkedHeader;
            conf.preCorrection = this.preCorrection;
            // From here on, arrays and lists are assigned by reference, not copied, so the
            // structure and this configuration share them.
            conf.regexes = this.regexes;
            conf.leftHeaderBorders = leftHeaderBorders;
            conf.headerBorders = this.headerBorders;
            conf.enableCorrection = this.enableCorrection;
            conf.priorized = this.priorized;
            // A reference back to this live object, not a snapshot, so later changes here are
            // visible through it.
            conf.LinkedConfig = this;
            conf.enlarge = this.enlarge;
            conf.isDiscount = this.isDiscount;
            conf.formats = this.formats;
            // Captures the list as it is at this moment. A later InitializeFormats call stores a
            // new list in this object, which the structure would not see.
            conf.formatRegexes = this.formatRegexes;
            return conf;
        }
    }
}
