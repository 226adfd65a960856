using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.LearningTool
{
    /// <summary>
    /// A field as an entry of a combo box: shown under the display name chosen for the current
    /// doctype, selected and stored by the field's Id.
    /// </summary>
    public class FieldDisplayNameContainer
    {
        public FieldDisplayNameContainer(Field field, string displayName)
        {
            Field = field;
            DisplayName = displayName;
        }

        public Field Field { get; private set; }

        public int Id
        {
            get { return Field.Id; }
        }

        public string DisplayName { get; private set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
