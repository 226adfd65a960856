using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Validation.Core.Input;

using Ninject;

using System;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Orders receipt date, performance date and today: the receipt must be neither in the future
    /// nor after the performance date.
    /// </summary>
    public class InvoiceReceiptDate : NonAmountValidationBase
    {
        public InvoiceReceiptDate()
        {
            Name = "InvoiceReceiptDate";
        }

        [PreConditionDescription("[ReceiptDate] [PerformanceDate]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.PerformanceDate.IsEmpty || container.ReceiptDate.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[ReceiptDate] <= [PerformanceDate] <= [Date]")]
        [CellExampleHeadlineDescription("[ReceiptDate] [PerformanceDate] [Date]")]
        [CellExampleDescription("[SAFE] 01.12.2001 <=01.03.2010 <=01.06.2014; [WRONG] 01.12.2051 <=01.03.2010 <=01.06.2014")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // A future receipt date is reported first; the ordering check against the performance
            // date runs only when this one passes.
            if (container.ReceiptDate.Value.Date > DateTime.Now.Date)
            {
                var msg = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Validation_ReceiptDate_Future, TranslationKeys.Validation_ReceiptDate_Future);
                container.ReceiptDate.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.Calculation, msg);
            }
            else if (container.PerformanceDate.Value.HasValue && container.ReceiptDate.Value.Date > container.PerformanceDate.Value.Value.Date)
            {
                var msg = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Validation_ReceiptDate_Past, TranslationKeys.Validation_ReceiptDate_Past);
                container.ReceiptDate.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.Calculation, msg);
            }
            else
            {
                // Validity Safe kann gesetzt werden, da das hier gelernte Receiptdatum auf jedenfall vor dem heutigem Datum und vor dem Performance Datum liegen muss
                // sonst wäre der IF und ELSE-IF Block letztendlich gegriffen.
                // Das erste IF greift auf keinen Fall wenn die KI versucht Performancedate = Receiptdate zu finden, da wir bei Performance date WISSEN, dass letzteres in der Zukunft
                // dann liegt, und nur dann kann auf Receiptdate = Performancedate geschlussfolgert werden
                container.ReceiptDate.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation);
            }

            return true;
        }
    }
}
