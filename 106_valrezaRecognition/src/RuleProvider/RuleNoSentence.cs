namespace valreza.Recognition.RuleProvider
{
    using valreza.AF.Common;
    using valreza.AF.Common.Attributes;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Recognition.Attributes;
    using valreza.Recognition.ConfigurationForms;
    using System;
    using System.Text.RegularExpressions;
    using System.Drawing;
    using System.Linq;
    using valreza.AF.Common.PageOcr;

    /// <summary>
    /// If an string ends with a '.' it would be a sentence so we ignore it
    /// We also ignore a '.' if the region around is empty
    /// </summary>
    [Serializable]
    internal class RuleNoSentence : RuleBase
    {
        /// <summary>
        /// The field to check
        /// </summary>
        string field;

        /// <summary>
        /// Formats the output of this rule as string
        /// </summary>
        /// <returns>
        /// Returns a string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "Check whether a field is the end of a sentence";
        }
    
        /// <summary>
        /// The keyword
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), Category = "Fields", Description = "Please select the keyword field:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field
        {
            get
            {
                return field;
            }
            set { field = value; }
        }

        /// <summary>
        /// The multiplicator for the tolerance of the height to find other stuff
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "Set the width multiplicator for the left region", 4)]
        public int LeftWidthMultiplicator
        {
            get { return leftWidthMultiplicator; }
            set { leftWidthMultiplicator = value; }
        }

        private int leftWidthMultiplicator = 4;


        /// <summary>
        /// Passes when the field text does not end with a dot, when it matches the abbreviation
        /// pattern, or when no OCR page data is available. It fails only when words are found in
        /// the region to the left.
        /// </summary>
        public override bool Validate(valreza.CaptureThis.Common.Recognition.RecognitionResult[] results)
        {
            // An unconfigured field or a missing result fails, unlike the cases below, which pass.
            if (string.IsNullOrEmpty(field)) return ReturnFailed();
        
            RecognitionResult result = GetRecognitionResult(results, field);
            Rectangle region = result != null ? result.Region : Rectangle.Empty;
            Rectangle left = Rectangle.Empty;

            if (result == null) return ReturnFailed();
            
            string text = result.Text;

            // The linked OCR item's text takes precedence over the recognised text, so the dot
            // test runs on the raw OCR word.
            if (result.LinkedOcrItem != null)
            {
                text = result.LinkedOcrItem.Text;
            }

            //ignore
            if (!text.EndsWith(".")) 
            {
                return ReturnSucceed();
            }

            //If the dot is in a word ignore it
            if (Regex.IsMatch(text, @"(?:Nr|No|Nu)\.$")) 
            {
                return ReturnSucceed();
            }
                    
            if (ocrResults != null)
            {
                //Create the left region
                left = new Rectangle(region.X - (region.Height * leftWidthMultiplicator), region.Top, region.Height, region.Height * 5);
                
                if (Testmode) AddDetail("Setting left alignment region", left);

                // Page is 1-based here; the OCR page array is 0-based.
                OcrItem[] leftItems = ocrResults.OcrPages[Page - 1].GetItemsIntersect(left, WordType.Word);

                if (Testmode)
                {
                    if (leftItems != null && leftItems.Any())
                    {
                        AddDetail("Found items around", leftItems.ToArray());
                    }
                }

                // Any word in the probe region marks the dot as part of running text, so the field
                // is rejected.
                if (leftItems != null && leftItems.Length != 0)
                {
                    return ReturnFailed();
                }
            }

            return ReturnSucceed();
        }

     
    }
}
