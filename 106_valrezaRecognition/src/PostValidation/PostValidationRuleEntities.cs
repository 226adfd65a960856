/*
 * Four post-validation rules that each judge a list of recognition results and return true only
 * when their check passes. Each rule finds its target field by matching ItemName and fails when
 * that field is absent. The keyword rule also reads the OCR page from ocrResults and a keyword
 * result from _results on the same page, then checks alignment, words between and keyword text in
 * that order. The regex rule matches field text, the database rule looks the value up in a column
 * through a connection fetched on first use, and the on-line rule compares edges or centres of
 * several fields. Every rule has serialized, configurable properties and a Clone that copies only
 * those settings, with arrays copied into new arrays.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.ValbeNor;
using valreza.ValbeNor.Recognition;
using valreza.ValbeNor.Recognition.RuleProvider;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.FieldValidator;
using valreza.Recognition.Recognition;
using valreza.Recognition.Attributes;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System;



namespace valreza.Recognition.PostValidation
{
    /// <summary>
    /// Passes when the field named FieldName has a keyword result named KeywordFieldname on the
    /// same page that lines up with it, has no words between (optional), and reads as one of
    /// ValidKeywords.
    /// </summary>
    public class KeywordValidationRule : PostValidationRuleBase
    {
        string fieldName;
        string keywordFieldname;
        /// <summary>
        /// When null, Validate fails once the geometry checks have passed; null or empty entries
        /// are skipped during matching.
        /// </summary>
        string[] validKeywords;
        /// <summary>
        /// Passed only to the horizontal words-between check, never to the vertical one.
        /// </summary>
        string[] wordsBetween;
        bool checkWordsBetween = true;
        bool checkOnLine = true;

        /// <summary>
        /// Shows the keyword field name, or a prompt while it is still unset.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(keywordFieldname))
            {
                return "Keyword Rule: " + keywordFieldname;
            }
            else
            {
                return "Keyword Rule: Configure Fieldname";
            }
        }

        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Secify the Fieldname:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        [SerializeToScript]
        public string FieldName { set { fieldName = value; } get { return fieldName; } }

        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The Keyword Fieldname:", 1)]
        [Configurable(ConfigurationType.Fieldname)]
        [SerializeToScript]
        public string KeywordFieldname { set { keywordFieldname = value; } get { return keywordFieldname; } }

        [SerializeToScript]
        public string[] ValidKeywords { set { validKeywords = value; } get { return validKeywords; } }

        [SerializeToScript]
        public string[] WordsBetween { set { wordsBetween = value; } get { return wordsBetween; } }

        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Check words between?", 3)]
        [SerializeToScript]
        public bool CheckWordsBetween { set { checkWordsBetween = value; } get { return checkWordsBetween; } }

        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Check on line?", 4)]
        [SerializeToScript]
        public bool CheckOnLine { set { checkOnLine = value; } get { return checkOnLine; } }

        /// <summary>
        /// Every failing step returns false at once, so the checks run in a fixed order: page and
        /// keyword lookup, early alignment, words between, keyword text, final alignment.
        /// </summary>
        public override bool Validate(List<RecognitionResult> fieldResults)
        {
            // If several results share the name, only the first one is validated.
            RecognitionResult fieldToValidate = fieldResults.FirstOrDefault(c => c.ItemName == fieldName);

            if (fieldToValidate != null)
            {
                AF.Common.PageOcr.SinglePageResultReader ocrPage = ocrResults.GetPage(fieldToValidate.Page);

                // Without a page or its words nothing can be compared, so the rule fails.
                if(ocrPage == null || ocrPage.Words ==null)
                {
                    return false;
                }

                // The keyword comes from _results, not from fieldResults, so it does not have to
                // be in the list passed in.
                RecognitionResult keyword = _results.GetResult(keywordFieldname, fieldToValidate.Page);

                if (keyword != null)
                {
                     AF.Common.PageOcr.OcrItem keywordItem = keyword.LinkedOcrItem;

                    if (keywordItem != null)
                    {
                        string olcKeywordText = keyword.Text;
                        // Special characters and digits are both removed here; this form is
                        // compared against the configured keywords with their spaces removed.
                        string olcKeywordTextSpecials = olcKeywordText.RemoveSpecialChars().RemoveNumberChars();

                        // Early reject, applied only when checkOnLine is set and none of bottom,
                        // left, right or centre is within tolerance; top is not considered here.
                        // Tolerances use integer division: height 30 gives 15 for edges and 30/3*2
                        // = 20 for centre, height 10 gives 5 and 6.
                        if (((keyword.Region.Bottom.IsSimilar(fieldToValidate.Region.Bottom, fieldToValidate.Region.Height / 2) == false)
                            && (keyword.Region.Left.IsSimilar(fieldToValidate.Region.Left, fieldToValidate.Region.Height / 2) == false)
                            && (keyword.Region.Right.IsSimilar(fieldToValidate.Region.Right, fieldToValidate.Region.Height / 2) == false)
                            && (keyword.Region.GetHorizontalCenterPosition().IsSimilar(fieldToValidate.Region.GetHorizontalCenterPosition(), fieldToValidate.Region.Height / 3 * 2) == false)))
                        {
                            // With checkOnLine off, a misaligned keyword can still pass.
                            if (checkOnLine)
                            {
                                return false;
                            }
                        }

                        // The direction is taken from the first alignment that holds: same bottom
                        // means side by side, otherwise same right or same left means stacked;
                        // with none of these no words-between check runs.
                        if (checkWordsBetween)
                        {
                            // Both results need linked OCR items for the words-between lookup.
                            if(keyword.LinkedOcrItem == null || fieldToValidate.LinkedOcrItem == null)
                            {
                                return false;
                            }

                            if (keyword.Region.Bottom.IsSimilar(fieldToValidate.Region.Bottom, fieldToValidate.Region.Height / 2))
                            {
                                // WordsBetween is passed along to the horizontal lookup; any words
                                // found between keyword and field make the rule fail.
                                if (keyword.LinkedOcrItem.HasWordsBetweenHorizontal2(fieldToValidate.LinkedOcrItem, 0, ocrResults.GetPage(fieldToValidate.Page), null, wordsBetween))
                                {
                                    return false;
                                }
                            }
                            else if (keyword.Region.Right.IsSimilar(fieldToValidate.Region.Right, fieldToValidate.Region.Height / 2))
                            {
                                // Stacked case for right-aligned pairs, checked with the page
                                // words only.
                                if (keyword.LinkedOcrItem.FindWordsBetweenVertical(fieldToValidate.LinkedOcrItem, 0, ocrResults.GetPage(fieldToValidate.Page)))
                                {
                                    return false;
                                }
                            }
                            else if (keyword.Region.Left.IsSimilar(fieldToValidate.Region.Left, fieldToValidate.Region.Height / 2))
                            {
                                // Same vertical lookup, reached only when bottoms and rights both
                                // differ.
                                if (keyword.LinkedOcrItem.FindWordsBetweenVertical(fieldToValidate.LinkedOcrItem, 0, ocrResults.GetPage(fieldToValidate.Page)))
                                {
                                    return false;
                                }
                            }
                        }

                        // The keyword text cannot be matched without a list, so the rule fails.
                        if (validKeywords == null)
                        {
                            return false;
                        }

                        bool isSimilar = false;
                        // Special characters are removed but digits are kept, unlike
                        // olcKeywordTextSpecials.
                        string olcKeywordTextSpecialsMin4 = olcKeywordText.RemoveSpecialChars();

                        foreach (string validKw in validKeywords)
                        {
                            if (!string.IsNullOrEmpty(validKw))
                            {
                                // Case-insensitive exact matches: the raw text, or the stripped
                                // text against the keyword with its spaces removed; for example
                                // OCR text "total" matches the keyword "Total".
                                if (olcKeywordText.ToUpper() == validKw.ToUpper() || olcKeywordTextSpecials.ToUpper() == validKw.ToUpper().Replace(" ", ""))
                                {
                                    isSimilar = true;
                                    break;
                                }
                                // Only texts longer than 4 characters get the fuzzy comparison, so
                                // a 4-letter keyword such as "Date" must match exactly above.
                                if (olcKeywordTextSpecialsMin4.Length > 4)
                                {
                                    // Fuzzy comparison with the threshold 91 against the keyword
                                    // stripped of special characters.
                                    if (olcKeywordTextSpecialsMin4.IsSimilar(validKw.RemoveSpecialChars(), 91))
                                    {
                                        isSimilar = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!isSimilar)
                        {
                            return false;
                        }
                        // This also catches a field without a linked OCR item when the
                        // words-between check was turned off.
                        if (fieldToValidate.LinkedOcrItem == null)
                        {
                            return false;
                        }
                        // Final alignment check, now including top: any single edge or the centre
                        // within tolerance is enough.
                        if (checkOnLine)
                        {
                            int epsilon = fieldToValidate.Region.Height / 2;
                            int checkCenterEpsilon = fieldToValidate.Region.Height / 3 * 2;

                            bool left = fieldToValidate.Region.Left.IsSimilar(keyword.Region.Left, epsilon);
                            bool right = fieldToValidate.Region.Right.IsSimilar(keyword.Region.Right, epsilon);
                            bool center = fieldToValidate.Region.GetHorizontalCenterPosition().IsSimilar(keyword.Region.GetHorizontalCenterPosition(), checkCenterEpsilon);
                            bool bottom = fieldToValidate.Region.Bottom.IsSimilar(keyword.Region.Bottom, epsilon);
                            bool top = fieldToValidate.Region.Top.IsSimilar(keyword.Region.Top, epsilon);

                            if (left || right || bottom || top || center)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // With checkOnLine off, a matching keyword is enough.
                            return true;
                        }
                    }
                }
            }
            // Reached when the field, the keyword or the keyword's linked OCR item is missing.
            return false;
        }

        /// <summary>
        /// Arrays are copied into new arrays, so later changes to the clone's arrays leave the
        /// original alone; null arrays stay null.
        /// </summary>
        public override object Clone()
        {
            KeywordValidationRule rule = new KeywordValidationRule();
            rule.CheckOnLine = this.CheckOnLine;
            rule.CheckWordsBetween = this.CheckWordsBetween;
            rule.FieldName = this.FieldName;
            rule.KeywordFieldname = this.KeywordFieldname;
            if (this.WordsBetween != null)
            {
                rule.WordsBetween = this.WordsBetween.ToList().ToArray();
            }
            if (this.ValidKeywords != null)
            {
                rule.ValidKeywords = this.ValidKeywords.ToList().ToArray();
            }
            return rule;
        }
    }

    /// <summary>
    /// Passes when the field's recognised text or its linked OCR text matches any of the patterns.
    /// </summary>
    public class RegexValidationRule : PostValidationRuleBase
    {
        string fieldName;
        /// <summary>
        /// While null, Validate always returns false.
        /// </summary>
        string[] regexes = null;

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The Fieldname:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName { set { fieldName = value; } get { return fieldName; } }

        [SerializeToScript]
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

        public override string ToString()
        {
            return "Regex Rule";
        }

        public override bool Validate(List<RecognitionResult> fieldResults)
        {
            if (regexes != null)
            {
                RecognitionResult fieldToValidate = fieldResults.FirstOrDefault(c => c.ItemName == fieldName);

                if (fieldToValidate != null)
                {
                    // Patterns are tried in order and the first match wins; for each pattern the
                    // recognised text is tried before the OCR text. Patterns are not anchored by
                    // the rule, so "\d{4}" passes "12345".
                    foreach (string s in regexes)
                    {
                        if (Regex.IsMatch(fieldToValidate.Text, s))
                        {
                            return true;
                        }
                        else if (fieldToValidate.LinkedOcrItem != null && Regex.IsMatch(fieldToValidate.LinkedOcrItem.Text, s))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the field name and a new copy of the pattern array.
        /// </summary>
        public override object Clone()
        {
            RegexValidationRule rule = new RegexValidationRule();
            rule.FieldName = FieldName;
            if(Regexes!=null)
            {                
                    rule.Regexes = Regexes.ToList().ToArray();                
            }
            return rule;
        }
    }

    /// <summary>
    /// Passes when the field's text exists in ColumnName of the data connection selected by
    /// ConnectionIdentifier.
    /// </summary>
    public class DatabaseValidationRule : PostValidationRuleBase
    {
        private string fieldName;
        private string columnName;
        private Guid connectionIdentifier = Guid.Empty;
        private valreza.Core.DataConnection.IScriptDataConnection dataCon;
        /// <summary>
        /// Set after the first lookup even when GetDataConnection returns null, so a null
        /// connection is kept and later calls fail without another lookup.
        /// </summary>
        private bool initializedDataCon = false;

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The Fieldname:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName { set { fieldName = value; } get { return fieldName; } }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "The column name", 0)]
        public string ColumnName { set { columnName = value; } get { return columnName; } }

        [SerializeToScript]
        [ShowConfiguration(typeof(SelectDataConConfiguration), "", "", "Specify the data connection:", 1)]
        public Guid ConnectionIdentifier { set { connectionIdentifier = value; } get { return connectionIdentifier; } }

        /// <summary>
        /// Fetches the connection once per instance, on the first Validate that gets this far.
        /// </summary>
        private void InitializeDataCon()
        {
            if (initializedDataCon == false)
            {
                dataCon = GetDataConnection(connectionIdentifier);
                initializedDataCon = true;
            }
        }

        public override string ToString()
        {
            return "Database Rule";
        }

        public override bool Validate(List<RecognitionResult> fieldResults)
        {
            // An empty column name fails before any connection is fetched.
            if (string.IsNullOrEmpty(columnName) == false)
            {
                RecognitionResult valueToCompare = fieldResults.FirstOrDefault(c => c.ItemName == fieldName);
                if (valueToCompare != null)
                {
                    // The connection is requested only once a matching field exists.
                    InitializeDataCon();
                    string value = valueToCompare.Text;
                    if (dataCon != null)
                    {
                        // The third argument is always the empty string.
                        bool valueExist = dataCon.ValueExist(value, columnName, "");

                        if (valueExist)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only configuration is copied; the clone fetches its own connection on its first
        /// Validate.
        /// </summary>
        public override object Clone()
        {
            DatabaseValidationRule rule = new DatabaseValidationRule();
            rule.ColumnName = ColumnName;
            rule.ConnectionIdentifier = ConnectionIdentifier;
            rule.FieldName = FieldName;
            return rule;
        }
    }

    /// <summary>
    /// Passes when the chosen fields share at least one aligned border among the flags set in
    /// Borders.
    /// </summary>
    public class OnLineValidationRule : PostValidationRuleBase
    {
        /// <summary>
        /// Flags are tested in the order Right, Left, Bottom, Top, Center, and the first aligned
        /// one returns true; with no flags set the rule fails.
        /// </summary>
        private BorderStyle borders;
        /// <summary>
        /// When null, all results passed in are checked together.
        /// </summary>
        private string[] fields;

        public override string ToString()
        {
            return "Fields must be on line";
        }

        [ShowConfiguration(typeof(EnumConfiguration), "", "", "The border style:", 0)]
        [SerializeToScript(typeof(BorderStyle))]
        public BorderStyle Borders { set { borders = value; } get { return borders; } }

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            set
            {
                fields = value;
            }
            get
            {
                return fields;
            }
        }

        /// <summary>
        /// Returns null as soon as any named field is missing, which makes the whole rule fail;
        /// with no names it returns the input list itself.
        /// </summary>
        private IEnumerable<RecognitionResult> GetFields(List<RecognitionResult> fieldResults)
        {
            if (fields != null)
            {
                List<RecognitionResult> results = new List<RecognitionResult>();
                foreach (string fieldname in fields)
                {
                    // get the field
                    RecognitionResult foundField = fieldResults.FirstOrDefault(c => c.ItemName == fieldname);
                    if (foundField == null)
                    {
                        return null;
                    }

                    // add the field
                    results.Add(foundField);
                }

                return results;
            }
            else
            {
                return fieldResults;
            }
        }

        public override bool Validate(List<RecognitionResult> fieldResults)
        {
            // no value assigned
            if (fieldResults == null)
                return false;

            IEnumerable<RecognitionResult> results = GetFields(fieldResults);

            // check pre conditions
            if (results != null && results.Any())
            {
                // The tolerance is the smallest region height among the fields, e.g. heights 20,
                // 32 and 25 give 20.
                bool onLine = false;
                // get the checking espilon
                var maxHeight = results.Min(c => c.Region.Height);

                if ((borders & BorderStyle.Right) == BorderStyle.Right)
                {
                    onLine = true;

                    // Each value is compared with the first field's value, not pairwise: for 500,
                    // 512 and 490 the differences 12 and 10 are checked, never the 22 between the
                    // last two.
                    var fieldsRight = results.Select(c => c.Region.Right);
                    var firstItem = fieldsRight.First();

                    foreach (int i in fieldsRight)
                    {
                        if (!i.IsSimilar(firstItem, maxHeight))
                        {
                            onLine = false;
                            break;
                        }
                    }

                    if (onLine)
                        return true;
                }

                if ((borders & BorderStyle.Left) == BorderStyle.Left)
                {
                    onLine = true;

                    var fieldsRight = results.Select(c => c.Region.Left);
                    var firstItem = fieldsRight.First();

                    foreach (int i in fieldsRight)
                    {
                        if (!i.IsSimilar(firstItem, maxHeight))
                        {
                            onLine = false;
                            break;
                        }
                    }

                    if (onLine)
                        return true;
                }

                if ((borders & BorderStyle.Bottom) == BorderStyle.Bottom)
                {
                    onLine = true;

                    var fieldsRight = results.Select(c => c.Region.Bottom);
                    var firstItem = fieldsRight.First();

                    foreach (int i in fieldsRight)
                    {
                        if (!i.IsSimilar(firstItem, maxHeight))
                        {
                            onLine = false;
                            break;
                        }
                    }

                    if (onLine)
                        return true;
                }

                if ((borders & BorderStyle.Top) == BorderStyle.Top)
                {
                    onLine = true;

                    var fieldsRight = results.Select(c => c.Region.Top);
                    var firstItem = fieldsRight.First();

                    foreach (int i in fieldsRight)
                    {
                        if (!i.IsSimilar(firstItem, maxHeight))
                        {
                            onLine = false;
                            break;
                        }
                    }

                    if (onLine)
                        return true;
                }

                if ((borders & BorderStyle.Center) == BorderStyle.Center)
                {
                    onLine = true;

                    // Centres are built by hand as Right minus half the width, with integer
                    // division: Right 300 and Width 101 give 300 - 50 = 250.
                    int[] fieldsCenter = new int[results.Count()];
                    int counter = 0;

                    foreach (RecognitionResult r in results)
                    {
                        fieldsCenter[counter] = r.Region.Right - (r.Region.Width / 2);
                        counter++;
                    }

                    int firstItem = fieldsCenter.First();

                    foreach (int i in fieldsCenter)
                    {
                        if (!i.IsSimilar(firstItem, maxHeight))
                        {
                            onLine = false;
                            break;
                        }
                    }

                    if (onLine)
                        return true;
                }
            }

            // no valid region found
            return false;
        }

        public override object Clone()
        {
            OnLineValidationRule rule = new OnLineValidationRule();
            rule.Borders = Borders;
            if (Fields != null)
                rule.Fields = Fields.ToList().ToArray();
            return rule;
        }
    }
}
