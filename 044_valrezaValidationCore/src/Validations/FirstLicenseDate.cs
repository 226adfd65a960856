/*
 * Checks a recognized first-license date against today's date. PreValidationCheck lets the rule
 * run only when the field holds a value, and Validate then rewrites the field's validity from that
 * comparison while always reporting success.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Validates the date of first license.
    /// </summary>
    public class FirstLicenseDate : ValidationBase
    {
        /// <inheritdoc />
        public FirstLicenseDate()
        {
            Name = "FirstLicenseDate";
        }

        /// <inheritdoc />
        [PreConditionDescription("[FirstLicenseDate]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.FirstLicenseDate.IsEmpty)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        [ValidationDescription("[FirstLicenseDate] < [Date]")]
        [CellExampleHeadlineDescription("[FirstLicenseDate] [Date]")]
        [CellExampleDescription("[SAFE] 01.12.2001 <01.06.2014; [WRONG] 01.12.2051 <01.06.2014")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Only calendar days are compared, so the time of day never matters. A date equal to
            // today counts as valid, while a date one day after today sets this flag.
            var mustBeMarkedWrong = false;

            // check, whether first license date is in future
            if (container.FirstLicenseDate.Value.Date > DateTime.Now.Date)
            {
                mustBeMarkedWrong = true;
            }

            // mark field accordingly
            if (mustBeMarkedWrong)
            {
                // A future date gets state Unknown from the rule check, replacing any earlier
                // validity, including one set by the user.
                container.FirstLicenseDate.Validity = new ValidityContainer(
                    ValidityState.Unknown, ValiditySource.RuleCheck, MatchingValidity.Unknown);
            }
            else
            {
                // A validity whose source is the user is kept as it is; any other validity becomes
                // Safe from the rule check.
                if (container.FirstLicenseDate.Validity.Source != ValiditySource.User)
                {
                    container.FirstLicenseDate.Validity = new ValidityContainer(
                        ValidityState.Safe, ValiditySource.RuleCheck, MatchingValidity.Unknown);
                }
            }

            // always return true as not all properties are filled by this rule
            return true;
        }
    }
}
