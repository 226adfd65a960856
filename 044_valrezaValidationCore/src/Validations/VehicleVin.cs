/*
 * Confirms the recognized VIN against the vehicle registered under the license plate through the
 * validation repository. The rule needs a repository, a plate already marked safe by database, and
 * non-empty VIN and plate values. A match marks the VIN safe by database, while a mismatch leaves
 * its validity unchanged and still returns true.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Checks whether the given VIN belongs to the vehicle with the given license plate number.
    /// </summary>
    public class VehicleVin : ValidationBase
    {
        /// <inheritdoc />
        public VehicleVin()
        {
            Name = "VehicleVin";
        }

        /// <inheritdoc />
        [PreConditionDescription("[ValidationRepository] [VIN] [LicensePlateNo]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (ValidationRepository == null)
            {
                return false;
            }

            // Both fields must differ from ValidationInputField<string>.Empty and hold non-empty
            // strings, and the plate's validity must equal SafeByDatabase.
            if (container.VIN.Equals(ValidationInputField<string>.Empty)
                || container.LicensePlateNo.Equals(ValidationInputField<string>.Empty)
                || container.LicensePlateNo.Validity != ValidityContainer.SafeByDatabase || string.IsNullOrEmpty(container.LicensePlateNo.Value) || string.IsNullOrEmpty(container.VIN.Value))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        [ValidationDescription("[LicensePlateNo] + [ValidationRepository] [THEN] [VIN]")]
        [CellExampleHeadlineDescription("[LicensePlateNo] [ValidationRepository] [VIN]")]
        [CellExampleDescription("[SAFE] 12345 Found VIN; [WRONG] 45612 ? ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Semicolon-separated plate parts are joined the same way as in the other plate rules;
            // for example, A;B;123 becomes A-B 123.
            var licensePlate = ConvertLicensePlate(container.LicensePlateNo.Value);

            if (ValidationRepository.IsVinOfVehicle(licensePlate, container.VIN.Value))
            {
                container.VIN.Validity = ValidityContainer.SafeByDatabase;
            }

            return true;
        }

        /// <summary>
        /// Two parts are joined with a space, and three with a hyphen and then a space; other
        /// inputs are returned as given.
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
