using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.ImageViewer;
using valreza.ImageViewer;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.LearningTool.UI.Training.FieldConflict
{
    /// <summary>
    /// What the viewer shows of a trained field rule in a field conflict: its keyword and value
    /// regions and an arrow from the keyword to the value.
    /// </summary>
    public static class LearningFieldConflictTools
    {
        public static List<HighlightRegion> GetHighlightRegionsForLearningField(LearningField learningField, Color color)
        {
            var result = new List<HighlightRegion>();
            if (learningField == null) return result;
            if (!learningField.KeywordRegion.IsEmpty)
                result.Add(new HighlightRegion("Keyword_" + learningField.Id, learningField.KeywordRegion, color, learningField.PageNo));
            if (!learningField.ValueRegion.IsEmpty)
                result.Add(new HighlightRegion("Value_" + learningField.Id, learningField.ValueRegion, color, learningField.PageNo));
            return result;
        }

        /// <summary>
        /// The arrow from the middle of the keyword region to the middle of the value region; a
        /// rule without keyword (or value) region gets an empty line.
        /// </summary>
        public static Linie GetLineForLearningField(LearningField learningField, Color color)
        {
            var line = new Linie { Arrow = true, Thickness = 2, Color = color };
            if (learningField == null) return line;
            line.Page = learningField.PageNo;
            var keyword = learningField.KeywordRegion;
            var value = learningField.ValueRegion;
            if (keyword.IsEmpty || value.IsEmpty) return line;
            var from = new Point(keyword.Left + keyword.Width / 2, keyword.Top + keyword.Height / 2);
            var to = new Point(value.Left + value.Width / 2, value.Top + value.Height / 2);
            line.Line = new Rectangle(from.X, from.Y, to.X - from.X, to.Y - from.Y);
            return line;
        }
    }
}
