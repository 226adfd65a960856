/*
 * Builds a translated status message comparing a service period read from the document with the
 * period from reference data. CreateMessage picks the OK or NOK text and fills it with the
 * translated "service date" label and each period rendered by CombineDates. The translation
 * service is supplied through the constructor.
 */
using System;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.AF.Common.IoC_Kernel;

namespace valreza.Validation.Core.Validations
{
    public class ServicePeriodStatusFormatter
    {
        private readonly ITranslationService _translationService;

        public ServicePeriodStatusFormatter(ITranslationService translationService)
        {
            _translationService = translationService;
        }

        /// <summary>
        /// Reference dates come first in the parameter list, but in the formatted text the document
        /// period fills slots 0 and 1 and the reference period fills slots 2 and 3.
        /// </summary>
        public string CreateMessage(DateTime? refDataServerDateFrom, DateTime? refDataServiceDateTo, DateTime? serviceDateStartFromDocument, DateTime? serviceDateEndFromDocument, bool isOK)
        {
            var serviceDate = _translationService.Translate(TranslationKeys.ServiceDate, TranslationKeys.ServiceDate);
            string message;
            if (isOK)
            {
                message = _translationService.Translate(TranslationKeys.ServicePeriodStatusOK, TranslationKeys.ServicePeriodStatusOK);
            }
            else
            {
                message = _translationService.Translate(TranslationKeys.ServicePeriodStatusNOK, TranslationKeys.ServicePeriodStatusNOK);
            }

            var txt = string.Format(message,
                        serviceDate, CombineDates(serviceDateStartFromDocument, serviceDateEndFromDocument, "N/A") ?? "-",
                        serviceDate, CombineDates(refDataServerDateFrom, refDataServiceDateTo, "N/A") ?? "-"
                        );

            return txt;
        }

        /// <summary>
        /// Four cases. With both dates null it returns textForEmptyDate. With one date it returns
        /// that date. With equal dates it returns a single date. Otherwise it joins the two short
        /// dates with a hyphen. Equals compares the full DateTime, so the same day at different
        /// times yields a range.
        /// </summary>
        public string CombineDates(DateTime? fromDate, DateTime? toDate, string textForEmptyDate = "N/A")
        {
            if (fromDate == null && toDate == null)
                return textForEmptyDate;
            if (fromDate != null && toDate == null)
                return fromDate.Value.ToShortDateString();
            if (fromDate == null && toDate != null)
                return toDate.Value.ToShortDateString();
            if (Equals(fromDate, toDate))
                return toDate.Value.ToShortDateString();
            return $"{fromDate.Value.ToShortDateString()}-{toDate.Value.ToShortDateString()}";
        }
    }
}
