using System;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Validation;
using valreza.Recognition.Learning;

namespace valreza.Recognition.LineItems
{
    /// <summary>
    /// Finds the value of a learned field from its keyword found on a page
    /// </summary>
    public static class LearningFieldExtensions
    {
        /// <summary>
        /// The value is the short group below the found keyword, in the learned value column
        /// (FieldRegion, moved as far as the keyword moved against its learned Region), within
        /// toleranceX of the page width beside it and toleranceY of the page height below it;
        /// the nearest one that the validator accepts wins.
        /// </summary>
        /// <returns>The value as result of the field, or null</returns>
        public static RecognitionResult GetFieldValueFromKeyword(this LearningFieldInternal field, SinglePageResultReader reader,
            float toleranceX, float toleranceY, OcrItem keyword, IFieldValidator validator)
        {
            if (field == null || reader == null || keyword == null || reader.ShortGroups == null)
                return null;

            Rectangle column = field.FieldRegion != Rectangle.Empty ? field.FieldRegion : field.Region;
            int left = column.Left + (keyword.Region.Left - field.Region.Left);
            int dx = (int)(reader.ImageWidth * toleranceX);
            int dy = (int)(reader.ImageHeight * toleranceY);

            var value = reader.ShortGroups
                .Where(c => c != keyword && !c.Region.IntersectsWith(keyword.Region)
                            && c.Region.Top >= keyword.Region.Top && c.Region.Top - keyword.Region.Bottom <= dy
                            && c.Region.Right >= left - dx && c.Region.Left <= left + column.Width + dx
                            && (validator == null || validator.Validate(c, field.FieldId) != null))
                .OrderBy(c => c.Region.Top - keyword.Region.Bottom)
                .ThenBy(c => Math.Abs(c.Region.Left - left))
                .FirstOrDefault();

            return value == null ? null : value.ToRecognitionResult(field.FieldId, 100);
        }
    }
}
