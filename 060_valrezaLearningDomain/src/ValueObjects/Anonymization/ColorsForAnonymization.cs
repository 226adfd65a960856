/*
 * Shared anonymization colors, held as static readonly fields because a Color value cannot be
 * declared const.
 */
using System.Drawing;

namespace valreza.Learning.Domain.ValueObjects.Anonymization
{
    public static class ColorsForAnonymization
    {
        public static readonly Color Highlight = Color.GreenYellow;
        public static readonly Color AnoynmousSelection = Color.Red;
        public static readonly Color FinalAnoynmous = Color.HotPink;
    }
}
