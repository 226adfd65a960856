/*
 * Chooses the WinForms text alignment for a recognition field. Amount or number fields align
 * right; text, date, any other type and a null field all align left.
 */
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.Common
{
    public static class CompletionExtensions
    {
        public static HorizontalAlignment GetHorizontalAlignment(this Field field)
        {
            var align = HorizontalAlignment.Left;
            if (field != null)
            {                
                // This check runs first, so a field that also reports text or date still gets
                // Right.
                if (field.IsAmountOrNumberType())
                {
                    align = HorizontalAlignment.Right;
                }
                else if (field.IsTextType())
                {
                    align = HorizontalAlignment.Left;
                }
                else if (field.IsDateType())
                {
                    align = HorizontalAlignment.Left;
                }
            }

            return align;
        }
    }
}
