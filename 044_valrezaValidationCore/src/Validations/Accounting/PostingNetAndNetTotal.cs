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
    /// Rule ID: 2934
    /// </summary>
    public class PostingNetAndNetTotal : ValidationBase
    {
        public PostingNetAndNetTotal()
        {
            this.Name = nameof(PostingNetAndNetTotal);
            // Marked mandatory, so a failure leads to SetMandatoryFieldsFailed marking the posting
            // net values wrong.
            this.IsMandatory = true;
        }

        /// <summary>
        /// Checks whether all preconditions of the validation are met.
        /// </summary>
        /// <returns>True if all preconditions are met, false otherwise</returns>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The net total is used as the reference, so it must be filled and already safe before
            // the postings are checked against it.
            return !container.NetTotal.IsEmpty && container.NetTotal.IsSafe && container.ContainsTable("AccountingTable");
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

            List<decimal?> postingNetList = accountRows.Rows.Select(v => v.PostingNet.Value).ToList();

            // The postings must add up to the net total within Config.SumTolerance, e.g. 30 + 20
            // against a net of 50.
            if (container.NetTotal.Value.IsSum(postingNetList, Config.SumTolerance))
            {
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                foreach (ValidationInputRow row in accountRows.Rows)
                {
                    // Empty postings are left unmarked here and in SetMandatoryFieldsFailed.
                    if (!row.PostingNet.IsEmpty)
                    {
                        row.PostingNet.Validity = ValidityContainer.SafeByCalculation;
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
                if (!row.PostingNet.IsEmpty)
                {
                    row.PostingNet.Validity = ValidityContainer.WrongByCalculation;
                    row.RowStatesChanged = true;
                }
            }
        }
    }
}
