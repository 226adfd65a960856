/*
 * Checks whether the receiver VAT ID taken from the database appears among the VAT IDs read from
 * the document. The result goes into two places on the container.
 * ReceiverVatIdFromDbFoundOnDocument gets a "True"/"False" value and a validity of unsafe, safe or
 * wrong. ReceiverVatIdFromDatabase itself is marked safe only on a match.
 */
using valreza.AF.Common.Comparer;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Validation;
using System.Linq;

namespace valreza.Validation.Core.Validations
{
    public class ReceiverVatIdDatabaseValidation : NonAmountValidationBase
    {
        public ReceiverVatIdDatabaseValidation()
        {
            Name = nameof(ReceiverVatIdDatabaseValidation);
        }

        /// <summary>
        /// Returns false when no receiver number was recognized.
        /// </summary>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.ReceiverNo.IsEmpty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs Validate directly and discards its boolean result.
        /// </summary>
        public void ValidateFromCompletion(ValidationInputContainer container)
        {
            Validate(container);
        }

        /// <summary>
        /// Never reports an abort.
        /// </summary>
        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // False when the document list is null; otherwise true if any document VAT ID matches
            // the database one under CompareVatIds.
            var containsDbVatId = container.VatIdsFromDocument != null && container.VatIdsFromDocument.Any(c => CompareVatIds(c.Value, container.ReceiverVatIdFromDatabase.Value));

            // bool.ToString gives "True" or "False". The value is written before the
            // empty-database check, so it is set even when the validity below is unsafe.
            container.ReceiverVatIdFromDbFoundOnDocument.Value = containsDbVatId ? true.ToString() : false.ToString();

            if (container.ReceiverVatIdFromDatabase.IsEmpty)
            {
                // An empty database VAT ID gives UnsafeByDatabase, not WrongByDatabase.
                container.ReceiverVatIdFromDbFoundOnDocument.Validity = ValidityContainer.UnsafeByDatabase;

                return false;
            }
            else if (containsDbVatId)
            { 
                container.ReceiverVatIdFromDbFoundOnDocument.Validity = ValidityContainer.SafeByDatabase;
                container.ReceiverVatIdFromDatabase.Validity = ValidityContainer.SafeByDatabase;
                return true;
            }
            else
            {
                container.ReceiverVatIdFromDbFoundOnDocument.Validity = ValidityContainer.WrongByDatabase;
                return false;
            }           
        }

        /// <summary>
        /// Returns false if either side is null or empty. Otherwise it removes blanks from both and
        /// counts a match only when VatIdComparer.CompareExact returns 0.
        /// </summary>
        private bool CompareVatIds(string vatId1, string vatId2)
        {
            if (string.IsNullOrEmpty(vatId1)) return false;

            if (string.IsNullOrEmpty(vatId2)) return false;

            vatId1 = vatId1.RemoveBlanks();
            vatId2 = vatId2.RemoveBlanks();

            bool match = new VatIdComparer().CompareExact(vatId1, vatId2, true) == 0;

            return match;
        }
    }
}
