/*
 * Serializable bundle of settings for locating a text block between a top and a bottom field. It
 * holds regex lists for each field, the X and Y border used for each field, on-line and multi-page
 * switches, height and line-distance tolerances, and per-column conditions. Every property is a
 * plain get/set over a private field marked with SerializeToScript, and most also carry a
 * ShowConfiguration entry. ToString supplies the display name.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;

namespace valreza.Recognition
{
    [Serializable]
    public class TextblockSetting
    {
        #region configuration attributes

        /// <summary>
        /// Specify the name
        /// </summary>
        private string description;

        /// <summary>
        /// Specify the regexes for the top field
        /// All regexes will be combined with "and"
        /// </summary>
        private string[] regexesTop;

        /// <summary>
        /// Specify the regexes for the bottom field
        /// All regexes will be combined with "and"
        /// </summary>
        private string[] regexesBottom;

        /// <summary>
        /// Specify the regexes with values with the 
        /// structure <id><;><value> (1;2;3)
        /// </summary>
        private string[] bottomValues;
        
        // configuration for the regex checks

        private BorderX borderTopX = BorderX.Right;
        /// <summary>
        /// Together with borderTopX, these give the top and bottom fields the same defaults,
        /// BorderX.Right and BorderY.Top, until they are configured.
        /// </summary>
        private BorderY borderTopY = BorderY.Top;
        private BorderX borderBottomX = BorderX.Right;
        private BorderY borderBottomY = BorderY.Top;

        // configuration for the on line option

        private bool onLine = true;
        /// <summary>
        /// Multi-page search is off by default, while onLine above defaults to true.
        /// </summary>
        private bool multiPage = false;
        /// <summary>
        /// Per the HeightTolerance label, this is multiplied by the top field height. The default 4
        /// with a top field 10 units high would give 40.
        /// </summary>
        private int heighttolerance = 4;

        // configuration for the distance
        private int lineDistanceTolerance = 2;

        // configuration for spaltenmitbeschriftung

        private ColumnSetting[] columnSettings;
        #endregion
        /// <summary>
        /// Falls back to "New Setting" when description is null or empty, so an unnamed setting
        /// still shows a readable name.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(description))
            {
                return "New Setting";
            }

            return description;
        }

        #region configuration values

        /// <summary>
        /// Description is the only string property with a ShowConfiguration entry. A non-empty
        /// value also becomes the ToString result.
        /// </summary>
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Specify the name")]
        [SerializeToScript()]
        public string Description
        {
            get => description;
            set => description = value;
        }

        /// <summary>
        /// RegexesTop, RegexesBottom, BottomValues and ColumnSettings carry only SerializeToScript
        /// and no ShowConfiguration. They stay null until assigned.
        /// </summary>
        [SerializeToScript()]
        public string[] RegexesTop
        {
            get => regexesTop;
            set => regexesTop = value;
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(EnumConfiguration), "", "Top field", "Please choose the X border of the top field:", 4)]
        public BorderX BorderTopX
        {
            get => borderTopX;
            set => borderTopX = value;
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(EnumConfiguration), "", "Top field", "Please choose the Y border of the top field:", 5)]
        public BorderY BorderTopY
        {
            get => borderTopY;
            set => borderTopY = value;
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(EnumConfiguration), "", "Bottom field", "Please choose the X border of the top field:", 7)]
        public BorderX BorderBottomX
        {
            get => borderBottomX;
            set => borderBottomX = value;
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(EnumConfiguration), "", "Bottom field", "Please choose the Y border of the bottom field:", 8)]
        public BorderY BorderBottomY
        {
            get => borderBottomY;
            set => borderBottomY = value;
        }

        [SerializeToScript()]
        public string[] RegexesBottom
        {
            get => regexesBottom;
            set => regexesBottom = value;
        }

        [SerializeToScript()]
        public string[] BottomValues
        {
            get => bottomValues;
            set => bottomValues = value;
        }

        /// <summary>
        /// OnLine and HeightTolerance share the "Top/Bottom Field Relation" group, which ties the
        /// on-line switch to its tolerance.
        /// </summary>
        [ShowConfiguration(typeof(BooleanConfiguration), "", "Top/Bottom Field Relation", "Top and bottom field on line", 3)]
        [SerializeToScript()]
        public bool OnLine
        {
            get => onLine;
            set => onLine = value;
        }

        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Multi page search", 10)]
        [SerializeToScript()]
        public bool MultiPage
        {
            get => multiPage;
            set => multiPage = value;
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Top/Bottom Field Relation", "Specify the on line tolerance (multiplied with the top field height)")]
        public int HeightTolerance
        {
            get => heighttolerance;
            set => heighttolerance = value;
        }

        /// <summary>
        /// Defaults to 2. It is grouped on its own, apart from the top/bottom relation settings.
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Line Distance Tolerance in region", "Line Distance Tolerance in region")]
        public int LineDistanceTolerance
        {
            get => lineDistanceTolerance;
            set => lineDistanceTolerance = value;
        }

        [SerializeToScript()]

        public ColumnSetting[] ColumnSettings
        {
            get => columnSettings;
            set => columnSettings = value;
        }

        /// <summary>
        /// Defaults to true, unlike multiPage, and it is serialized and carries a ShowConfiguration
        /// entry like the other boolean flags.
        /// </summary>
        private bool _checkDistance = true;
        /// <summary>
        /// CheckDistance nie setzen bitte
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "Zeilen Abstand ignorieren","Zeilen Abstand ignorieren")]
        public bool CheckDistance
        {
            get => _checkDistance;
            set => _checkDistance = value;
        }
        #endregion
    }
}
