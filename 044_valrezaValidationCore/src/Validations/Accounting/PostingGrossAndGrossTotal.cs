using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Accounting
{
    /// <summary>
    /// Validation ID: 9050
    /// Rule ID: 2937
    /// </summary>
    public class PostingGrossAndGrossTotal : ValidationBase
    {
        public PostingGrossAndGrossTotal()
        {
            this.Name = nameof(PostingGrossAndGrossTotal);
            // Marked mandatory, so a failure leads to SetMandatoryFieldsFailed marking the posting
            // gross values wrong.
            this.IsMandatory = true;
        }

        /// <summary>
        /// Checks whether all preconditions of the validation are met.
        /// </summary>
        /// <returns>True if all preconditions are met, false otherwise</returns>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The gross total is used as the reference, so it must be filled and already safe
            // before the postings are checked against it.
            return !container.Gross.IsEmpty && container.Gross.IsSafe && container.ContainsTable("AccountingTable");
        }

        /// <summary>
        /// Method that is used to execute the actual validation.
        /// No exceptions are expected to be thrown from this method, hence it should never fail!
        /// <remarks>Clean up resource allocation etc. is mandatory.</remarks>
        /// </summary>
        /// <returns>True if successful; otherwise false.</returns>
        protected override bool Validate(ValidationInputContainer container)
        {
            ValidationInputTable accountRows = container.GetLineItemTable("AccountingTable");

            List<decimal?> postingGrossList = accountRows.Rows.Select(v => v.PostingGross.Value).ToList();

            // The postings must add up to the gross total within Config.SumTolerance, e.g. 60 + 40
            // against a gross of 100.
            if (container.Gross.Value.IsSum(postingGrossList, Config.SumTolerance))
            {
                container.Gross.Validity = ValidityContainer.SafeByCalculation;

                foreach (ValidationInputRow row in accountRows.Rows)
                {
                    // Empty postings are left unmarked here and in SetMandatoryFieldsFailed.
                    if (!row.PostingGross.IsEmpty)
                    {
                        row.PostingGross.Validity = ValidityContainer.SafeByCalculation;
                        // Flags the row so the changed state is picked up.
                        row.RowStatesChanged = true;
                    }
                }

                return true;
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            ValidationInputTable accountRows = output.GetLineItemTable("AccountingTable");

            foreach (ValidationInputRow row in accountRows.Rows)
            {
                if (!row.PostingGross.IsEmpty)
                {
                    row.PostingGross.Validity = ValidityContainer.WrongByCalculation;
                    row.RowStatesChanged = true;
                }
            }
        }
    }
}
