/*
 * Splits a combined seven-character manufacturer key number into its manufacturer and type key
 * parts. This happens only while the type key number is still missing and DATECode holds a value.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.VehicleData.DAT
{
    public class VehicleCorrectHSNTSN : ValidationBase
    {
        public VehicleCorrectHSNTSN()
        {
            Name = "VehicleCorrectHSNTSN";
        }

        /// <inheritdoc />
        [PreConditionDescription("[ManufacturerKeyNo] ![TypeKeyNo] [DATECode]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {   
            // The type key field must equal ValidationInputField<string>.Empty and its value must
            // be empty, so an existing type key is never overwritten.
            if (container.ManufacturerKeyNo.Equals(ValidationInputField<string>.Empty) || 
                !container.TypeKeyNo.Equals(ValidationInputField<string>.Empty))
            {
                return false;
            }

            if (string.IsNullOrEmpty(container.DATECode.Value) || !string.IsNullOrEmpty(container.TypeKeyNo.Value))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        [ValidationDescription("[ManufacturerKeyNo] [THEN] [ManufacturerKeyNo] + [TypeKeyNo]")]
        [CellExampleHeadlineDescription("[ManufacturerKeyNo] [ManufacturerKeyNo] [TypeKeyNo]")]
        [CellExampleDescription("[SAFE]; [WRONG]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            if (container.ManufacturerKeyNo.Value.Length == 7)
            {
                // The type key is taken first because the next line shortens the source. For
                // example, ABCD123 yields type key 123 and manufacturer key ABCD; any other length
                // returns false and changes nothing.
                container.TypeKeyNo.Value = container.ManufacturerKeyNo.Value.Substring(4, 3);
                container.ManufacturerKeyNo.Value = container.ManufacturerKeyNo.Value.Substring(0, 4);
                return true;
            }

            return false;
        }
    }
}
