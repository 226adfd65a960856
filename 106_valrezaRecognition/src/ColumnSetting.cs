/*
 * Holds the two conditions for one column, a regex string and a mandatory flag, as plain get/set
 * properties over private fields. Each property carries a ShowConfiguration attribute, one as a
 * string entry and one as a boolean entry.
 */
using valreza.AF.Common;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition
{
    /// <summary>
    /// Class to define the conditions of a column
    /// </summary>
    public class ColumnSetting
    {
        private string regex;
        private bool mandatory;

        [ShowConfiguration(typeof(StringConfiguration), "", "", "The Regex")]
        public string Regex
        {
            get => regex;
            set => regex = value;
        }

        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Is the column mandatory?")]
        public bool Mandatory
        {
            get => mandatory;
            set => mandatory = value;
        }
    }
}
