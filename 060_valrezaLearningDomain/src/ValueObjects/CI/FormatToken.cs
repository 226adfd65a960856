/*
 * Represents the outcome of checking a piece of input text against a format. The abstract base
 * keeps the text and leaves the field category and the OK verdict to subclasses. The
 * special-format subclass reports SpecialFormat and returns the verdict fixed at construction.
 */
namespace valreza.Learning.Domain.ValueObjects.CI
{
    public abstract class FormatMatchResult
    {
        private readonly string _inputText;

        public FormatMatchResult(string text)
        {
            _inputText = text;
        }

        public string InputText { get { return _inputText; } }

        public abstract FieldTypeCategory.FieldTypeCategoryEnum GetFieldTypeCategory();
        /// <summary>
        /// The nullable return allows a result with no verdict, but SpecialFormatMatchResult never
        /// returns null.
        /// </summary>
        public abstract bool? IsOK();
    }

    public class SpecialFormatMatchResult : FormatMatchResult
    {
        private readonly bool _isOk;

        public SpecialFormatMatchResult(string text, bool isOK)
            : base(text)
        {
            this._isOk = isOK;
        }

        public override FieldTypeCategory.FieldTypeCategoryEnum GetFieldTypeCategory()
        {
            return FieldTypeCategory.FieldTypeCategoryEnum.SpecialFormat;
        }

        public override bool? IsOK()
        {
            return _isOk;
        }
    }
}
