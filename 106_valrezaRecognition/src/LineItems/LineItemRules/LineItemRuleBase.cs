/*
 * Abstract base for line-item rules that read table columns from an OCR page. It holds
 * script-serialized settings, each with an editor control named in ShowConfiguration: rule type
 * (default Horizontal), finalization flag and main field. It also holds runtime state set from
 * outside, such as the header finder, header fields, region configs and multi-page reader.
 * FindColumn anchors on a column's header and returns one item per line below it. Validate returns
 * null and Dispose does nothing unless a derived rule overrides them.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.HumanReadableRepresentation.HTML;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Exceptions;
using valreza.Recognition.Recognition.LineItems.LearningInterfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;

namespace valreza.Recognition.LineItems.LineItemRules
{
    [Serializable]
    public abstract class LineItemRuleBase : RecognitionObjectBase, ILineItemRule
    {
        /// <summary>
        /// Reset to false in PreSetRecognitionObjects; nothing in this class sets it to true.
        /// </summary>
        private bool processedForImage = false;
        
        public RecognitionResult BottomResult { get; set; }
        public bool ProcessedForImage { get => processedForImage; set => processedForImage = value; }

        public string ParentItemName { get; set; }
        public string MainScriptName { get; set; }

        public RecognitionContainer Container { get; set; }

        private LineItemHeaderFinder headerFinder;
        private string mainField;
        private LineItemRuleType ruleType = LineItemRuleType.Horizontal;
        private bool isFinalizationRule = false;
        private LineItemConfiguration[] lineItemConfiguration;
        /// <summary>
        /// Header results keyed by int. It stays null until assigned from outside, since this class
        /// never fills it.
        /// </summary>
        private Dictionary<int, valreza.CaptureThis.Common.Recognition.RecognitionResult[]> headerFields = null;
        
        /// <summary>
        /// Returns null when the page has no reader, no header finder is set, or the linked header
        /// is not found on this page. Otherwise it returns a list with one item per OCR line.
        /// </summary>
        public virtual IEnumerable<OcrItem> FindColumn(LineItemConfiguration configuration)
        {
            var reader = ocrResults.GetPage(Page);
            if (reader != null && headerFinder != null)
            {
                var headerField = headerFinder.GetHeaderField(configuration.LinkedHeader, Page);
                if (headerField != null)
                {
                    List<OcrItem> results = new List<OcrItem>();
                    var columns = reader.ShortGroups.GetLineItemsBelow(headerField.Region, configuration, LineItemBorderStyle.Right | LineItemBorderStyle.Left | LineItemBorderStyle.Center, SortingType.TopMost);
                    var lineGroups = columns.GroupBy(c => c.Line);
                    foreach (var lineItemGroup in lineGroups)
                    {
                        // Keeps the last item of each line in the order GetLineItemsBelow returned
                        // them: A, B on one line yields B. Groups follow the order in which lines
                        // first appear.
                        var result = lineItemGroup.Last();
                        results.Add(result);
                    }
                    return results;
                }
            }

            return null;
        }

        /// <summary>
        /// Clears ProcessedForImage each time the rule is prepared, so the flag from an earlier run
        /// does not carry over. The base result is passed through unchanged.
        /// </summary>
        public override bool PreSetRecognitionObjects(IRecognitionObject parent)
        {
            bool result = base.PreSetRecognitionObjects(parent);

            base.GetCulture();

            processedForImage = false;

            return result;
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "Please choose the line item rule type:")]
        public virtual LineItemRuleType RuleType
        {
            get { return ruleType; } set { ruleType = value; }
        }

        /// <summary>
        /// The attribute names BooleanConfiguration as the editor, which writes its Yes/No choice
        /// straight into this property through PropertyInfo.SetValue.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Select whether the table structure is valid if the row is found")]
        public bool IsFinalizationRule
        {
            get { return isFinalizationRule; }
            set { isFinalizationRule = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please select the main field name:")]
        public virtual string MainField
        {
            get { return mainField; }
            set { mainField = value; }
        }

        public virtual LineItemHeaderFinder HeaderFinder
        {
            get { return headerFinder; }
            set { headerFinder = value; }
        }

        public virtual RowColumnResult Validate(IEnumerable<OcrItem> items, LineItemDataRow row, SinglePageResultReader reader)
        {
            return null;
        }

        public virtual LineItemConfiguration[] LineItemConfiguration { get => lineItemConfiguration; set => lineItemConfiguration = value; }

        public virtual void Dispose()
        {
            
        }

        public Dictionary<int, valreza.CaptureThis.Common.Recognition.RecognitionResult[]> HeaderFields { get => headerFields; set => headerFields = value; }

        public Rectangle Region { get; set; }

        public LineItemRegionConfiguration[] RegionConfigs { get; set; }

        public MultiPageResultReader MultiPage { get; set; }
    }
}
