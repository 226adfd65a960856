/*
 * Holds one column setting for address data display: the value-list column's name, whether it is
 * selected, and its translated label; Clone copies all three into a new instance, and ToString
 * prints all three for inspection.
 */
using System;

namespace valreza.CaptureThis.Common.Completion
{
    [Serializable]
    public class AddressDataDisplayColumnSetting : ICloneable
    {
        public string ValueListColumnName { get; set; }
        public bool Selected { get; set; }
        public string Translation { get; set; }

        public object Clone()
        {
            return new AddressDataDisplayColumnSetting {Selected = Selected, Translation = Translation, ValueListColumnName = ValueListColumnName};
        }

        public override string ToString()
        {
            return $"ValueListColumnName [{ValueListColumnName}], Selected [{Selected}], Translation [{Translation}]";
        }
    }
}
