using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.CI;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// A format turns recognised text into its internal value and back through its format provider.
    /// </summary>
    [Serializable]
    public class Format : EntityBase
    {
        public virtual IFormatProvider FormatProvider { get; set; }

        public virtual List<OcrNormalization> AttachedOcrNormalizations { get; set; } = new List<OcrNormalization>();

        private string _name;

        /// <summary>
        /// The stored name; without one, the name of the format provider (its formatted sample).
        /// </summary>
        public virtual string Name
        {
            get => _name ?? FormatProvider?.Name;
            set => _name = value;
        }

        public virtual string InternalName { get; set; }

        public virtual string InternalNamePrefix { get; set; }

        public virtual string DisplayNameTranslationCSV { get; set; }

        public virtual bool IsPredefinedFormat { get; set; }

        /// <summary>
        /// The internal name is the prefix followed by the name; a format without a prefix keeps an
        /// internal name it already has. A format without a name throws, or keeps its internal name.
        /// </summary>
        public virtual void RefreshInternalName(bool allowThrowExceptions)
        {
            var name = Name;
            if (string.IsNullOrEmpty(name))
            {
                if (allowThrowExceptions)
                    throw new InvalidOperationException("The format has no name.");
                return;
            }
            if (InternalNamePrefix != null || InternalName == null)
                InternalName = (InternalNamePrefix ?? "") + name;
        }

        /// <summary>
        /// The name shown to the user.
        /// </summary>
        public virtual string DisplayName
        {
            get { return Name; }
        }

        /// <summary>
        /// Runs the format's OCR normalizations on the text, then matches it against the provider.
        /// </summary>
        public virtual FormatResult NormalizeAndCheckForMatch(string text)
        {
            var usedText = FormatProvider.RunNormalizations(text, AttachedOcrNormalizations.Select(c => c.NormalizationProvider));
            return FormatProvider.IsMatch(usedText);
        }

        /// <summary>
        /// A copy with its own format provider and normalization list, so changing the copy leaves this format as it is.
        /// </summary>
        public virtual object Clone()
        {
            var clone = (Format)MemberwiseClone();
            clone.FormatProvider = (IFormatProvider)FormatProvider?.Clone();
            clone.AttachedOcrNormalizations = new List<OcrNormalization>(AttachedOcrNormalizations);
            return clone;
        }
    }
}
