using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// Entry of the column-type picker of a value-list column: one per distinct column type, shown
    /// by its name.
    /// </summary>
    public class ValueListColumnTypeContainer
    {
        public ValueListColumnType ValueType { get; set; }

        public string DisplayName { get; set; }

        public override string ToString() => DisplayName;

        public static List<ValueListColumnTypeContainer> GetValueTypes() =>
            Enum.GetValues(typeof(ValueListColumnType)).Cast<ValueListColumnType>().Distinct().OrderBy(t => (int)t)
                .Select(t => new ValueListColumnTypeContainer { ValueType = t, DisplayName = Enum.GetName(typeof(ValueListColumnType), t) })
                .ToList();
    }
}
