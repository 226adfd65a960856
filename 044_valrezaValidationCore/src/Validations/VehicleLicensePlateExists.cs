/*
 * Marks the recognized license plate as confirmed by database when the validation repository knows
 * it. VehicleDataByLicense, VehicleMileage and VehicleVin run only on a plate in that state, so
 * this rule must come before them.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Looks up the license plate in the DAT database.
    /// </summary>
    public class VehicleLicensePlateExists : ValidationBase
    {
        /// <inheritdoc />
        public VehicleLicensePlateExists()
        {
            Name = "VehicleLicensePlateExists";
        }

        /// <inheritdoc />
        [PreConditionDescription("[ValidationRepository] [LicensePlateNo]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // precheck repository
            if (ValidationRepository == null)
            {
                return false;
            }

            // precheck number
            if (container.LicensePlateNo.Equals(ValidationInputField<string>.Empty) || string.IsNullOrEmpty(container.LicensePlateNo.Value))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        [ValidationDescription("[LicensePlateNo] + [ValidationRepository]")]
        [CellExampleHeadlineDescription("[LicensePlateNo] [ValidationRepository]")]
        [CellExampleDescription("[SAFE] 12345 5=12345; [WRONG] 45612 ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Semicolon-separated parts are joined as in the other plate rules; for example,
            // A;B;123 becomes A-B 123.
            var licensePlate = ConvertLicensePlate(container.LicensePlateNo.Value);

            // Only the repository check is made here. A plate the repository does not know keeps
            // its earlier validity, and the method still returns true.
            if (ValidationRepository.LicensePlateExists(licensePlate))
            {
                container.LicensePlateNo.Validity = ValidityContainer.SafeByDatabase;
            }

            return true;
        }

        /// <summary>
        /// Two parts are joined with a space, and three with a hyphen and then a space; any other
        /// count, or no semicolon at all, leaves the string as it was.
        /// </summary>
        private string ConvertLicensePlate(string licensePlate)
        {
            if (licensePlate.IndexOf(';') >= 0)
            {
                var licensePlateArray = licensePlate.Split(';');
                if (licensePlateArray.Length == 2)
                {
                    return licensePlateArray[0] + " " + licensePlateArray[1];
                }
                else if (licensePlateArray.Length == 3)
                {
                    return licensePlateArray[0] + "-" + licensePlateArray[1] + " " + licensePlateArray[2];
                }
            }

            return licensePlate;
        }
    }
}
