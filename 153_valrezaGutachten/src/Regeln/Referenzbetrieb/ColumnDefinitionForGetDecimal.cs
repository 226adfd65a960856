using System.Collections.Generic;

namespace valreza.Gutachten.Regeln.Referenzbetrieb
{
    /// <summary>
    /// Which amounts Translater.Extensions.GetColumnAmount sums: the amount column of the rows of one table
    /// whose key column holds one of the possible keys.
    /// </summary>
    public class ColumnDefinitionForGetDecimal
    {
        public string TableName { get; set; }
        public string ColumnNameForKeys { get; set; }
        public List<string> PossibleKeys { get; set; } = new List<string>();
        public string AmountColumnName { get; set; }
    }
}
