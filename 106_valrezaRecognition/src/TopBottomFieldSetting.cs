using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using System.ComponentModel;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition
{
    /// <summary>
    /// Settings for one pair of fields, one above the other. Each field has its own list of
    /// expected values and its own list of regular expressions. The public properties are written
    /// to the script through SerializeToScript.
    /// </summary>
    public class TopBottomFieldSetting
    {
        #region Variable declaration

        /// <summary>
        /// The group name which can be specified by the user.
        /// </summary>
        private string description;

        /// <summary>
        /// The values that are found in the top field.
        /// </summary>
        private string[] topValues;

        /// <summary>
        /// The Regular Expression which must match the found value found in the top field.
        /// </summary>
        private string[] regexesTop;

        /// <summary>
        /// The Regular Expression which must match the found value found in the bottom field.
        /// </summary>
        private string[] regexesBottom;

        /// <summary>
        /// The values that are found in the bottom field.
        /// </summary>
        private string[] bottomValues;

        /// <summary>
        /// Flag to look for the values always on line.
        /// </summary>
        private bool onLine = true;

        /// <summary>
        /// Flag if a multi page scan should be processed
        /// </summary>
        private bool multiPage = true;

        /// <summary>
        /// Tolerance in height so that a value can still be validated only when 4 multiplicated of the top value height are equaled
        /// </summary>
        private int heighttolerance = 4;

        #endregion

        /// <summary>
        /// Falls back to "New Setting" when Description is null or empty, so an unnamed setting
        /// still shows a readable label.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Description))
                return "New Setting";
            else
                return Description;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the name of the setting.
        /// </summary>
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Specify the name", 0)]
        [SerializeToScript]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Gets or sets the values which have to be found in the top field.
        /// </summary>
        [SerializeToScript]
        public string[] TopValues
        {
            // No default is set, so this and the other value and regex arrays stay null until
            // assigned. The setter stores the array as given.
            get { return topValues; }
            set { topValues = value; }
        }

        /// <summary>
        /// Gets or sets the Regular Expression which must match the found value found in the top field.
        /// </summary>
        [SerializeToScript]
        public string[] RegexesTop
        {
            get { return regexesTop; }
            set { regexesTop = value; }
        }

        /// <summary>
        /// Gets or sets the Regular Expression which must match the found value found in the bottom field.
        /// </summary>
        [SerializeToScript]
        public string[] RegexesBottom
        {
            get { return regexesBottom; }
            set { regexesBottom = value; }
        }

        /// <summary>
        /// Gets or sets the values which have to be found in the bottom field.
        /// </summary>
        [SerializeToScript]
        public string[] BottomValues
        {
            get { return bottomValues; }
            set { bottomValues = value; }
        }

        /// <summary>
        /// Gets or sets if the top and bottom field have to be on same line.
        /// </summary>
        [ShowConfiguration(typeof(BooleanConfiguration), "", "Top/Bottom Field Relation", "Top and bottom field on line", 5)]
        [SerializeToScript]
        public bool OnLine
        {
            // The default is true, so new settings expect the top and bottom field on the same
            // line.
            get { return onLine; }
            set { onLine = value; }
        }

        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Multi page search", 10)]
        [SerializeToScript]
        public bool MultiPage
        {
            // The default is true, so multi page search is on unless turned off.
            get { return multiPage; }
            set { multiPage = value; }
        }

        /// <summary>
        /// The configuration label describes this as a multiple of the top field height. With the
        /// default 4, a top field 20 high gives a tolerance of 80.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Top/Bottom Field Relation", "Specify the on line tolerance (multiplied with the top field height)", 6)]
        public int HeightTolerance
        {
            get { return heighttolerance; }
            set { heighttolerance = value; }
        }

        #endregion
    }
}
