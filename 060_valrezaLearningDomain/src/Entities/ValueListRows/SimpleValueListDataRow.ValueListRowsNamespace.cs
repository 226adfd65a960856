/*
 * Row of a simple value list holding ids, a group flag, a row state starting at Neutral, a name
 * fixed at construction, and string-keyed dynamic column values read through GetValueByName.
 */
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.ValueListRows {
  public class SimpleValueListDataRow {
    private readonly string _nameOfOrganizationvalreZa;

    public int Id { get; set; }
    public int? SupplierId { get; set; }
    public int? ClientId { get; set; }
    public int? GroupId { get; set; }
    public bool IsGroup { get; set; }

    public RowState RowState { get; set; } = RowState.Neutral;

    public string NameOfOrganizationvalreZa => _nameOfOrganizationvalreZa;

    public Dictionary<string, object> DynamicColums { get; set; } = new Dictionary<string, object>();

    public SimpleValueListDataRow(string nameOfOrganizationvalreZa) {
      _nameOfOrganizationvalreZa = nameOfOrganizationvalreZa;
    }

    /// <summary>
    /// Returns null for a missing key or a stored null; any other value that is not a string makes
    /// the cast throw InvalidCastException.
    /// </summary>
    public string GetValueByName(string propertyName) {
      if (DynamicColums.TryGetValue(propertyName, out object value)) {
        return (string)value;
      } else
        return null;
    }
  }
}
