/*
 * Holds one column's normalization settings: its index and name in a value list, whether it holds
 * a single value or synonyms (Value unless set), and the function that turns one string into its
 * normalized strings.
 */
using System;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Core.Services.ValueListNormalizedValues
{
    public class ValueListNormalizedValuesColumnConfig
    {
        public int ColumnIdx { get; set; }
        public Func<string, string[]> NormalizeAction { get; set; }
        public string ColumnName { get; set; }
        public ValueListNormalizedValuesColumnType ColumnType { get; set; } = ValueListNormalizedValuesColumnType.Value;

        public override string ToString()
        {
            return $"Name: {ColumnName} | ColumnType: {ColumnType} | ColumnIdx {ColumnIdx}";
        }
    }
}
