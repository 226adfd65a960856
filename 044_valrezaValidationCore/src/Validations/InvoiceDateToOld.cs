/*
 * Flags an invoice date as wrong when it lies more than Config.MaxDaysInPast days before today.
 * The precondition skips empty invoice dates. Validate compares calendar dates only, with the time
 * of day dropped, and on failure writes a translated message into the field's validity. It returns
 * true whether or not the field was flagged.
 */
#region Namespaces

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
    public class InvoiceDateToOld : NonAmountValidationBase
    {
        public InvoiceDateToOld()
        {
            Name = "InvoiceInvoiceDateToOld";
        }

        [PreConditionDescription("[InvoiceDate]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // An empty invoice date makes the precondition fail, so Validate is only reached with
            // a date present.
            if (container.InvoiceDate.IsEmpty)
                return false;

            return true;
        }

        [ValidationDescription("[InvoiceDate] >= [Date]")]
        [CellExampleHeadlineDescription("[InvoiceDate] [Date]")]
        [CellExampleDescription("[SAFE] 01.12.2016 => 01.06.2016; [WRONG] 01.12.2016 <= 01.06.2001")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: MaxDaysInPast 30, invoice 01.01, today 05.02 gives 31.01 < 05.02, so the
            // date is wrong. A date exactly MaxDaysInPast days old passes, because the comparison
            // is strict.
            if (container.InvoiceDate.Value.Date.AddDays(Config.MaxDaysInPast) < DateTime.Now.Date)
            {
                var translation = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Validation_Date_Past, TranslationKeys.Validation_Date_Past);
        
                container.InvoiceDate.Validity = new ValidityContainer(ValidityState.Wrong, ValiditySource.DataBaseComparisonExact, translation);
            }
            // The result does not carry the outcome; a failure is reported only through the
            // field's Validity.
            return true;
        }
    }
}
