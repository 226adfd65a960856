using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using System;

namespace valreza.Learning.Domain.Validation
{
    /// <summary>
    /// Contains convenience methods for handling & setting i.e. default values corresponding to their internal state.
    /// </summary>
    public static class ValidationInputFieldExtension
    {
        /// <summary>
        /// Returns true if the underlying type equals <see cref="decimal"/> or <see cref="Nullable{T}"/> of <see cref="decimal"/>.
        /// </summary>
        /// <param name="field"></param>
        public static bool IsDecimal(this ISimpleValidationInputField field)
        {
            return field.ValueType == typeof(decimal) || field.ValueType == typeof(decimal?);
        }

        /// <summary>
        /// Returns true if the underlying type equals <see cref="DateTime"/> or <see cref="Nullable{T}"/> of <see cref="DateTime"/>.
        /// </summary>
        /// <param name="field"></param>
        public static bool IsDate(this ISimpleValidationInputField field)
        {
            return field.ValueType == typeof(DateTime) || field.ValueType == typeof(DateTime?);
        }

        /// <summary>
        /// Returns true if the underlying type equals <see cref="string"/>.
        /// </summary>
        /// <param name="field"></param>
        public static bool IsString(this ISimpleValidationInputField field)
        {
            return field.ValueType == typeof(string);
        }

        /// <summary>
        /// Returns true if the underlying type equals <see cref="IValueRow"/>.
        /// </summary>
        /// <param name="field"></param>
        public static bool IsValueRow(this ISimpleValidationInputField field)
        {
            return field.ValueType == typeof(IValueRow);
        }

        /// <summary>
        /// Sets a value of your choice for [decimals] only that indicates that the value has been calculated.
        /// </summary>
        /// <param name="target">Value field.</param>
        /// <param name="value">New value.</param>
        /// <param name="tolerance">If the current value is not empty or was recognized by calculation 
        /// and deviates by more or equals than these cents the calculated value is not overwritten.
        /// If a single cent should not exist just use in case of normal comparison instead of tolerance comparison.
        /// <param name="validityIfSimilarOrEmpty">The validity that should be assigned if the value was overwritten or a similar value exists.</param>
        /// </param>
        /// <returns>True if set, non changes or similar is just validated.</returns>
        public static bool SetValueIfEmptyOrValidateIfSimilar(
            this ValidationInputField<decimal?> target, decimal? value, decimal tolerance, ValidityContainer validityIfSimilarOrEmpty = null)
        {
            // An empty field or one filled by validation is always overwritten with the calculated
            // value, whatever the tolerance.
            if (target.IsEmpty || target.RecognitionSource.IsValidation())
            {
                target.Value = value;
                target.RecognitionSource = RecognitionSource.Explicit;

                target.Validity = validityIfSimilarOrEmpty ?? ValidityContainer.SafeByCalculation;
                return true;
            }

            // A value within tolerance keeps the existing value and only raises its validity.
            if (target.Value.IsSimilar(value, tolerance))
            {
                target.Validity = validityIfSimilarOrEmpty ?? ValidityContainer.SafeByCalculation;
                return true;
            }
            
            // important if amount was recognized from ocr and [validity] != SafeByCalculation!
            if (target.RecognitionSource == RecognitionSource.Ocr)
            {
                target.Value = value;
                target.RecognitionSource = RecognitionSource.Explicit;

                target.Validity = validityIfSimilarOrEmpty ?? ValidityContainer.SafeByCalculation;
                return true;
            }

            // i.e. "Textarea"
            if (target.RecognitionSource.IsNoSource())
            {
                target.Value = value;
                target.RecognitionSource = RecognitionSource.Explicit;
                target.Validity = validityIfSimilarOrEmpty ?? ValidityContainer.SafeByCalculation;
                return true;
            }


            return false;
        }
    }
}
