/*
 * Holds the recognition column settings for one value list, where each entry ties a column index
 * to a field type and a column description.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class ValueListColumnRecognitionConfigurationList : List<ValueListColumnRecognitionConfiguration>
    {
        public IValueList ValueList { get; set; }

        public override string ToString()
        {
            return "ValueList: " + this.ValueList?.InternalName;
        }
    }

    public class ValueListColumnRecognitionConfiguration
    {
        public ValueListColumnDescription ValueListColumnDescription { get; set; }
        public SpecialFormatFieldType FieldType { get; set; }
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Both FieldType and ValueListColumnDescription must be set, because both are dereferenced
        /// without null checks.
        /// </summary>
        public override string ToString()
        {
            return string.Format("FieldType: {0}, ColumnIndex: {1}, ", this.FieldType.InternalName, this.ColumnIndex) + 
                this.ValueListColumnDescription.ToString();
            
        }
    }
}
