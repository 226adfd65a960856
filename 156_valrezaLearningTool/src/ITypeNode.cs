/*
 * Interface for tree nodes that pair display text with a field type.
 */
using valreza.AF.Common.Recognition;

namespace valreza.LearningTool
{
    public interface ITypeNode
    {
        string Text { get; set; }
        FieldType FieldType { get; set; }
    }
}
