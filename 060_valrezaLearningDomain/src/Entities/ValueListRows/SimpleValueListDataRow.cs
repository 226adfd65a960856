/*
 * Same shape as the ValueListRows SimpleValueListDataRow but in the ValuelistRows namespace: ids,
 * a group flag, a row state that starts at Neutral, a constructor-fixed name and a dynamic column
 * dictionary.
 */
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.ValuelistRows
{
    /// <summary>
    /// Contains the Matadata of the valuelists
    /// </summary>
    public class SimpleValueListDataRow
    {
        public int Id { get; set; }
        public int? SupplierId { get; set; }
        public int? ClientId { get; set; }
        public int? GroupId { get; set; }
        public bool IsGroup { get; set; }
        public RowState RowState { get; set; } = RowState.Neutral;
        public Dictionary<string, object> DynamicColums { get; set; } = new Dictionary<string, object>();
        private readonly string _nameOfOrganizationvalreZa;
        public string NameOfOrganizationvalreZa { get => _nameOfOrganizationvalreZa; }

        public SimpleValueListDataRow(string nameOfOrganizationvalreZa)
        {
            _nameOfOrganizationvalreZa = nameOfOrganizationvalreZa;
        }

        /// <summary>
        /// With the default dictionary created here, keys are case-sensitive. A missing key or a
        /// stored null gives null, and any other value that is not a string throws on the cast.
        /// </summary>
        public string GetValueByName(string propertyName)
        {
            if (DynamicColums.TryGetValue(propertyName, out var oldValue))
            {
                return (string)oldValue;
            }
            return null;

        }
    }
}
