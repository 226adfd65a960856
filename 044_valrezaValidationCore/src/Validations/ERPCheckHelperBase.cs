/*
 * Shared helpers for ERP check code: a display name from the translation service resolved from the
 * Ninject kernel, nullable decimal helpers, and logic that turns either an ERP-service recognition
 * result or the worst status in a container into an OK/NOK check status.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation.Service;
using Ninject;
using System;

using VI = valreza.Learning.Domain.Validation.ValidationInputField<string>;

namespace valreza.Validation.Core.Validations
{
    public abstract class ERPCheckHelperBase
    {
        public ITranslationService TranslationService => IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

        /// <summary>
        /// The internal field name is not consulted; the result is always the translation of the
        /// key, with the key passed as both arguments.
        /// </summary>
        protected string FieldToCheckDisplayName(string internalFieldName, string translationKey)
        {
            string result = "";

            // use translation service to find translation key for internal field name, e.g. Vendor, Buyer -> Client number
            if (string.IsNullOrEmpty(result))
            {
                result = TranslationService.Translate(translationKey, translationKey);
            }

            return result;
        }
        /// <summary>
        /// Null on either side gives null, and a zero side returns the other value unchanged with
        /// its sign kept: A=5, B=0 gives 5; A=0, B=-3 gives -3; otherwise A=5, B=8 gives |5-8| = 3.
        /// </summary>
        protected decimal? GetDifference(decimal? valueA, decimal? valueB)
        {
            if (valueA == null) return null;
            if (valueB == null) return null;

            decimal aValue = (decimal)valueA;
            decimal bValue = (decimal)valueB;

            if (bValue == 0) return aValue;
            if (aValue == 0) return bValue;

            decimal difference = Math.Abs(aValue - bValue);
            return difference;
        }

        /// <summary>
        /// Returns the first value that is neither null nor zero, in argument order, e.g. (null, 0,
        /// 7) gives 7; an empty list or all null/zero values give 0.
        /// </summary>
        protected decimal GetNonZeroValue(params decimal?[] values)
        {
            foreach (var value in values)
            {
                if (value != null && value != 0)
                {
                    return (decimal)value;
                }
            }

            return 0;
        }

        protected bool SetOverallResult(VI checkStatus, ERPCheckStatusValidationContainer checkStatusContainer)
        {
            // SetCheckStatus runs first and may rewrite Value; for an ERP-service result Value is
            // left untouched, so an earlier "OK" still counts here.
            return SetCheckStatus(checkStatus, checkStatusContainer) || checkStatus.Value == "OK";
        }

        public static bool SetCheckStatus(VI checkStatus, ERPCheckStatusValidationContainer checkStatusContainer)
        {
            RecognitionResult recognitionResult = checkStatus.RecognitionResult;

            if (recognitionResult?.RecognitionSource == RecognitionSource.ValidationERPService)
            {
                return recognitionResult.Text == "OK";
            }
            else
            {
                // Unknown statuses are left out when picking the worst; a null mapper answer
                // yields NOK with unsafe rather than wrong validity.
                var worst = checkStatusContainer.GetWorst(includeUnknown: false);
                bool? ok = InternalNameSimpleCheckStatusMapper.IsOK(worst);
                if (ok == true)
                {
                    checkStatus.Validity = ValidityContainer.SafeByDatabase;
                    checkStatus.Value = "OK";
                    return true;
                }
                else if (ok == false)
                {
                    checkStatus.Validity = ValidityContainer.WrongByDatabase;
                    checkStatus.Value = "NOK";
                    return false;
                }
                else
                {
                    checkStatus.Validity = ValidityContainer.UnsafeByDatabase;
                    checkStatus.Value = "NOK";
                    return false;
                }
            }
        }
    }
}
