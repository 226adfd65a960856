using System;
using System.Collections.Generic;
using valreza.CaptureThis.FormatProvider;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// A format turns recognised text into its internal value and back through its format provider.
    /// </summary>
    [Serializable]
    public class Format : EntityBase
    {
        public virtual IFormatProviderBase FormatProvider { get; set; }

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
    }
}
