/*
 * Declares four corner positions, TopLeft through BottomRight, valued zero to three.
 */
namespace valreza.Learning.WinForms.Anonymization
{
    public enum TextPosition
    {
        TopLeft, TopRight, BottomLeft, BottomRight
    }
}
