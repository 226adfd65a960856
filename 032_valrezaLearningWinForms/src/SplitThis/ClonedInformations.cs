/*
 * Holds an original field and its split settings next to cloned copies, together with an attached
 * format and a cloned format provider. MustSafe compares the two sides in a fixed order: missing
 * ids first, then the field, then the settings, and finally the format. The format is compared
 * only when a cloned field type has recognition type NotSet. The first difference found returns
 * true, and if none is found the result is false.
 */
using System.Linq;

using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.SplitThis.Configuration;

namespace valreza.Learning.WinForms.SplitThis
{
    public class ClonedInformations
    {
        /// <summary>
        /// Returns the cloned field's name, so the displayed text follows the copy rather than the
        /// original; a null ClonedField throws here.
        /// </summary>
        public override string ToString()
        {
            return ClonedField.Name;
        }

        public Field Field { get; set; }
        public Field ClonedField { get; set; }
        public SplitThisFieldSetting SplitThisSettings { get; set; }
        public SplitThisFieldSetting ClonedFieldSettings { get; set; }
        public Format AttachedFormat { get; set; }
        public IFormatProvider ClonedFormat { get; set; }

        public bool Created { get; set; }
        public bool Copied { get; set; }

        public bool MustSafe
        {
            get
            {
                // An Id below 1, for example 0, returns true before any content comparison runs.
                if (Field.Id < 1)
                    return true;

                // CompareTo here yields a bool that is true when equal, so the negation flags any
                // difference.
                if (!Field.CompareTo(ClonedField))
                    return true;

                if (SplitThisSettings.Id < 1)
                    return true;

                if (!SplitThisSettings.CompareTo(ClonedFieldSettings))
                    return true;

                // Format checks run only if at least one cloned field type has recognition type
                // NotSet; for other types, differing formats never make this true.
                if (ClonedField.FieldTypes.Any(x => x.FieldRecognitionType == FieldRecognitionType.NotSet))
                {
                    // A format on only one side counts as a difference, while both being null
                    // falls through to false.
                    if (AttachedFormat == null && ClonedFormat != null)
                        return true;

                    if (AttachedFormat != null && ClonedFormat == null)
                        return true;

                    if (AttachedFormat != null && ClonedFormat != null)
                    {
                        if (AttachedFormat.FormatProvider == null && ClonedFormat != null)
                            return true;

                        if (AttachedFormat.FormatProvider != null && ClonedFormat == null)
                            return true;

                        if (AttachedFormat.FormatProvider != null && ClonedFormat != null)
                        {
                            if (!AttachedFormat.FormatProvider.CompareTo(ClonedFormat))
                            {
                                return true;
                            }
                        }
                    }


                }

                return false;
            }
        }
    }
}
