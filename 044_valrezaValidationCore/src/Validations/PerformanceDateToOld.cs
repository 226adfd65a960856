/*
 * Flags a performance date as wrong when it lies more than Config.MaxDaysInPast days before today.
 * An empty field fails the precondition. Validate also checks for a missing value before comparing
 * calendar dates, and on failure stores a translated message in the field's validity. It returns
 * true in both cases.
 */
#region Using Directives

using System;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using Ninject;

#endregion


namespace valreza.Validation.Core.Validations
{
    public class PerformanceDateToOld : NonAmountValidationBase
    {
        public PerformanceDateToOld()
        {
            Name = "PerformanceDateToOld";
        }

        [PreConditionDescription("[PerformanceDate]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.PerformanceDate.IsEmpty)
                return false;

            return true;
        }

        [ValidationDescription("[PerformanceDate] >= [Date]")]
        [CellExampleHeadlineDescription("[PerformanceDate] [Date]")]
        [CellExampleDescription("[SAFE] 01.12.2016 => 01.06.2016; [WRONG] 01.12.2016 <= 01.06.2001")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: MaxDaysInPast 10, performance date 01.03, today 15.03 gives 11.03 < 15.03,
            // so the date is wrong. A date exactly ten days old passes.
            if (container.PerformanceDate.Value.HasValue && container.PerformanceDate.Value.Value.Date.AddDays(Config.MaxDaysInPast) < DateTime.Now.Date )
            {
                var translation = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Validation_PerformanceDate_Past, TranslationKeys.Validation_PerformanceDate_Past);
                container.PerformanceDate.Validity = new ValidityContainer(ValidityState.Wrong, ValiditySource.DataBaseComparisonExact, translation);
            }

            return true;
        }
    }
}
