/*
 * Checks the gap between two fields' regions for OCR words of a chosen kind and returns true when
 * more such words lie there than VerticalWordTolerance allows. Validate loads the culture for LCID
 * once and looks up the two fields, pairing them by ArrayIndex when MultiFields is on. It then
 * tests the gap beside the fields with CheckHorizontalWords and, if that returns false, the gap
 * above or below with CheckVerticalWords. Each check gathers the OCR words on the current page
 * whose regions intersect the gap, and counts them by whether ConvertAmount succeeds; TypeBetween
 * decides which outcome is counted.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.Conditions;
using valreza.Recognition.ConfigurationForms;
using System;
using System.ComponentModel;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.Recognition.RuleProvider;
using System.Drawing;

namespace valreza.Recognition.Recognition.RuleProvider
{
    [Serializable]
    public class NoIntermediateWordFromType : RuleBase
    {
        string field1 = "";
        string field2 = "";
        bool autoTolerance = true;
        bool multiFields = false;
        /// <summary>
        /// Counted words must exceed this number for either check to return true; the horizontal
        /// and vertical checks share it.
        /// </summary>
        int verticalWordTolerance = 0;
        bool initialized = false;
        /// <summary>
        /// Culture used by ConvertAmount, loaded from LCID by Initialize on the first Validate call
        /// and kept while initialized stays true.
        /// </summary>
        System.Globalization.CultureInfo ci = null;
        /// <summary>
        /// Amount counts words that convert to an amount; any other value counts words that do not.
        /// </summary>
        TypeBetween typeBetween;

        [Browsable(true)]
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(EnumConfiguration), Description = "The type that can not be between:", Order = 0)]
        public TypeBetween TypeBetween
        {
            get { return typeBetween; }
            set { typeBetween = value; }
        }
        [Browsable(true)]
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(FieldnameConfiguration), Description = "Select the first field name:", Order = 0)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string Field1
        {
            get { return field1; }
            set { field1 = value; }
        }
        [Browsable(true)]
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(FieldnameConfiguration), Description = "Select the second field name:", Order = 1)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string Field2
        {
            get { return field2; }
            set { field2 = value; }
        }
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(BooleanConfiguration), Description = "Calculate auto tolerance:", Order = 2)]
        public bool AutoTolerance
        {
            get { return autoTolerance; }
            set {autoTolerance= value; }
        }
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(BooleanConfiguration), Description = "Does the group contain multi fields?:", Order = 3)]
        public bool MultiFields
        {
            get { return multiFields; }
            set { multiFields = value; } 
        }
        
        /// <summary>
		/// Checks the vertical words.
		/// </summary>
		/// <param name="recField">The rec field.</param>
		/// <param name="recLabel">The rec label.</param>
		/// <returns></returns>
		public bool CheckVerticalWords(Rectangle recField, Rectangle recLabel)
        {
            Rectangle recWord; 

            if (Testmode)
            {
                AddDetail("Checking vertical alignment");
            }

            // After sorting, the band spans from the leftmost edge to the rightmost edge. For
            // example, edges 10, 40, 60, 90 give x = 10 and width 80.
            int[] xCords = new int[] {recLabel.Left,recField.Left,recLabel.Right,recField.Right};

            Array.Sort(xCords);

            int x = xCords[0];
            int width = xCords[3] - x;

            // For example, if recLabel ends at y 120 and recField starts at 200, the band starts
            // at 120 with height 80.
            if (recLabel.Bottom < recField.Top)
            {
                recWord = new Rectangle(x, recLabel.Bottom, width, recField.Top - recLabel.Bottom);
            }
            else if (recField.Bottom < recLabel.Top)
            {
                recWord = new Rectangle(x, recField.Bottom, width, recLabel.Top - recField.Bottom);
            }
            else
            {
                if (Testmode) AddDetail("recLabel bottom not < recfield top and recfield bottom not < reclabel top");
                return false;
            }

            if (Testmode)
            {
                AddDetail("Checking the region between the two fields", recWord);
            }
            // Page is 1-based here; only the words on that page whose regions intersect the band
            // are gathered.
            OcrItem[] result = OcrResults.OcrPages[Page-1].Words.Where(v => v.Region.IntersectsWith(recWord)).ToArray();
            if (result.Length == 0)
            {
                if (Testmode) AddDetail("No items between");
                return false;
            }
            else
            {
                if (Testmode)
                {
                    AddDetail("Found the following items in the region", result);
                }
                int countNoneMatching = 0;
                foreach (var item in result)
                {
                    if (typeBetween == TypeBetween.Amount)
                    {
                        if (item.ConvertAmount(ci).HasValue) countNoneMatching++;
                    }
                    else 
                    {
                        if (!item.ConvertAmount(ci).HasValue) countNoneMatching++;
                    }
                }
                // The comparison is strict, so with the default tolerance of 0 a single counted
                // word is enough to return true.
                if (countNoneMatching > verticalWordTolerance)
                {
                    if(Testmode) AddDetail("The number of items "+result.Length.ToString()+" is bigger than then word tolerence of "+verticalWordTolerance.ToString());
                    return true;
                }
            }
            return false;
        }
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(IntegerConfiguration), Description = "Select the number of words for tolerance", Order = 1)]
        public int VerticalWordTolerance
        {
            get { return verticalWordTolerance; }
            set { verticalWordTolerance = value; }
        }
        /// <summary>
        /// Checks the horizontal words.
        /// </summary>
        /// <param name="recField">The rec field.</param>
        /// <param name="recLabel">The rec label.</param>
        /// <returns></returns>
        public bool CheckHorizontalWords(Rectangle recField, Rectangle recLabel)
        {
            Rectangle recWord;

            if (Testmode)
            {
                AddDetail("Checking horizontal alignment");
            }

            int[] yCords = new int[] { recLabel.Top, recField.Top, recLabel.Bottom, recField.Bottom };
            int height = Math.Min(recField.Height, recLabel.Height);
            Array.Sort(yCords);

            if (recField.Right > recLabel.Right)
            {
                recWord = new Rectangle(recLabel.Right, yCords[0], recField.Left - recLabel.Right, yCords[3] - yCords[0]);
            }
            else
            {
                recWord = new Rectangle(recField.Right, yCords[0], recLabel.Left - recField.Right, yCords[3] - yCords[0]);
            }
            if (Testmode)
            {
                AddDetail("Checking the region between the two fields", recWord);
            }
            OcrItem[] result = OcrResults.OcrPages[Page-1].Words.Where(v => v.Region.IntersectsWith(recWord)).ToArray();
            if (result.Length == 0)
            {
                if (Testmode) AddDetail("No items between");
                return false;
            }
            else
            {
                if (Testmode)
                {
                    AddDetail("Found the following items in the region", result);
                }
                int countNoneMatching = 0;
                foreach (var item in result)
                {
                    if (typeBetween == TypeBetween.Amount)
                    {
                        if (item.ConvertAmount(ci).HasValue) countNoneMatching++;
                    }
                    else
                    {
                        if (!item.ConvertAmount(ci).HasValue) countNoneMatching++;
                    }
                }
                int sum=0;
                foreach (var item3 in result)
                {
                    sum += item3.Region.Width;
                    // The count is fixed before this loop, so the test returns true on the first
                    // word or not at all.
                    if (countNoneMatching > verticalWordTolerance)
                    {
                        if (Testmode)
                        {
                            AddDetail("The item count is bigger than the tolerance of " + verticalWordTolerance.ToString(), "");
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Its body runs once per instance, although Validate calls it on every run.
        /// </summary>
        private void Initialize()
        {

            if (!initialized)
            {

                ci = StaticFunctions.GetCulture(LCID);

                initialized = true;
            }
        }
        /// <summary>
        /// Validates the specified results.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <returns></returns>
        public override bool Validate(RecognitionResult[] results)
        {
            Rectangle rectField1, rectField2;
            RecognitionResult field1Res = null;
            RecognitionResult field2Res = null;

            Initialize();

            // Single mode takes each field through GetRecognitionResult. Multi mode takes the
            // first field with index -1, then passes that result's ArrayIndex so the second lookup
            // is tied to it.
            if (!multiFields)
            {
                if (Testmode)
                {
                    AddDetail("Getting recognition results (single) for the fields '" + field1 + "' '" + field2 + "' ");
                }
                field1Res = GetRecognitionResult(results, field1);
                field2Res = GetRecognitionResult(results, field2);
            }
            else
            {
                if (Testmode)
                {
                    AddDetail("Getting recognition results (multi) for the fields '" + field1 + "' '" + field2 + "' ");
                }
                field1Res = GetMultiRecognitionResult(results, field1, -1);
                // A missing first field in multi mode reports failure through ReturnFailed, while
                // other missing-field cases return true below.
                if(field1Res==null) return ReturnFailed();

                field2Res = GetMultiRecognitionResult(results, field2, field1Res.ArrayIndex);
            }

            

            if (field1Res == null || field2Res == null)
            {
                if (Testmode)
                {
                    AddDetail("Results are empty");
                }
                return true;
            }
            rectField1 = field1Res.Region;
            rectField2 = field2Res.Region;

            bool ret;
            if (Testmode)
            {
                System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle> dict = new System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle>();
                dict.Add("Label '" + field1 + "' Contents: '"+field1Res.Text+"'", rectField1);
                dict.Add("Field '" + field2 + "' Contents: '"+field2Res.Text+"'", rectField2);
                AddDetail("Checking regions for the fields", "", dict);
            }
            // Field1's region is passed as recField and Field2's as recLabel. The vertical check
            // runs only when the horizontal one returns false. Validate returns the result
            // directly, without ReturnSucceed or ReturnFailed.
            ret = CheckHorizontalWords(rectField1, rectField2);
            if (ret)
            {
                return ret;
            }
            ret = CheckVerticalWords(rectField1, rectField2);
            if (ret)
            {
                return ret;
            }

            return ret;
        }


        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return "No Word of a specified type between two fields";
        }
    }
}
