/*
 * Tests the text of every OCR line on the current page against the configured regular expressions
 * and records a result under the configured field name for each match. Regexes and FieldName are
 * serialized to script. FieldName is also offered through a field-name configuration form. No
 * results appear unless Regexes holds at least one pattern, and the lines are only read, never
 * changed.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Recognition.Analyzer
{
    public class FindFieldByRegex : valreza.Recognition.Analyzer.AnalyzerBase
    {
        private string[] regexes;
        private string fieldName;

        #region Properties

        [SerializeToScript()]
        public string[] Regexes { get => regexes; set => regexes = value; }

        [SerializeToScript]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.FieldnameConfiguration), "", "", "Field name:", 10)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName { get => fieldName; set => fieldName = value; }
        #endregion

        public override string ToString()
        {
            return "Find field by regex (by ocr lines)";
        }

        public override bool Analyze()
        {
            var page = this.OcrResults.GetPage(this.Page);
            // A page with no OCR lines, or no page at all, adds nothing and falls through to
            // base.Analyze.
            if(page != null && page.OcrLines != null)
            {
                foreach(var line in page.OcrLines)
                {
                    if(line != null && !string.IsNullOrEmpty(line.Text))
                    {
                        // With no patterns configured, the lines are walked but nothing is added.
                        if(regexes != null)
                        {
                            foreach(var regex in regexes)
                            {
                                // Matching ignores case and uses the trimmed line text, but the
                                // stored result keeps the untrimmed text. Each matching pattern
                                // adds its own result, so a line matched by two patterns is
                                // recorded twice.
                                if(Regex.IsMatch(line.Text.Trim(), regex, RegexOptions.IgnoreCase))
                                {
                                    var result = new RecognitionResult();
                                    result.Page = this.Page;
                                    // Links the line's first inner OCR item, or the default when
                                    // the line has none, while the region still covers the whole
                                    // line.
                                    result.LinkedOcrItem = line.InnerItems.ElementAtOrDefault(0);
                                    result.ItemName = fieldName;
                                    result.Region = line.Region;
                                    result.Text = line.Text;
                                    this.Results.AddResult(result);
                                }
                            }
                        }
                    }
                }
            }
            return base.Analyze();
        }
    }
}
