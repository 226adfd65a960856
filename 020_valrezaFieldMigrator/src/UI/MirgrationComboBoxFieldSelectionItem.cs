/*
 * Wraps a recognition field for a selection list, shown as "InternalName - DisplayName".
 */
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.FieldMigrator.UI
{
    public class MirgrationComboBoxFieldSelectionItem
    {
        public MirgrationComboBoxFieldSelectionItem(Field field)
        {
            this.Field = field;
        }

        public Field Field { get; }

        public string DisplayValue
        {
            get
            {
                // Rebuilt on every read, so it follows renames of the field; a null field makes
                // this getter throw.
                var displayValue = this.Field.InternalName + " - " + this.Field.DisplayName;
                return displayValue;
            }
        }
    }
}
