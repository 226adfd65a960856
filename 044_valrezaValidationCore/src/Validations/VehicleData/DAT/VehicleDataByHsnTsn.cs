/*
 * Confirms vehicle fields against DAT records found by manufacturer key number and type key
 * number, for containers that carry no DAT code. PreValidationCheck requires an initialized
 * repository, non-empty key numbers, no DAT code, and at least one of doors, displacement or
 * power. Validate compares doors, displacement, power and manufacturer with the records as the
 * DAT-code validation does, but checks no basic type and notes whether any field was marked safe
 * by database. If at least one field matched, the two key numbers are marked safe by database as
 * well.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System;
using System.Linq;

namespace valreza.Validation.Core.Validations.VehicleData.DAT
{
    public class VehicleDataByHSNTSN : ValidationBase
    {
        public VehicleDataByHSNTSN()
        {
            this.Name = "VehicleDataByHSNTSN";
        }

        [PreConditionDescription("[ValidationRepository] [ManufacturerKeyNo] [TypeKeyNo] ![DATECode] [EngineDisplacement] [EnginePerformance] [Doors]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The lookup in Validate needs an existing, initialized repository.
            if (this.ValidationRepository == null || !this.ValidationRepository.Initialized)
            {
                return false;
            }

            // Both key numbers must differ from the Empty sentinel.
            if (container.ManufacturerKeyNo.Equals(ValidationInputField<string>.Empty) || container.TypeKeyNo.Equals(ValidationInputField<string>.Empty))
            {
                return false;
            }            

            // A non-sentinel field may still hold an empty string, which could not be looked up.
            if (string.IsNullOrEmpty(container.ManufacturerKeyNo.Value) || string.IsNullOrEmpty(container.TypeKeyNo.Value))
            {
                return false;
            }

            //DAT CODE not needed since is also assigned to DATHSN/TSN
            //just search over hsn and tsn
            if (!container.DATECode.Equals(ValidationInputField<string>.Empty) &&
                !string.IsNullOrEmpty(container.DATECode.Value))
            {
                // The DAT-code validation needs a non-empty DAT code and this one rejects it, so
                // the two never both pass their preconditions on the same container.
                return false;
            }

            if (container.Doors.Equals(ValidationInputField<int?>.Empty) &&
                container.EngineDisplacement.IsEmpty &&
                container.EnginePerformance.IsEmpty)
            {
                // Manufacturer alone does not start the validation.
                return false;
            }

            return true;
        }
        [ValidationDescription("[ManufacturerKeyNo] + [TypeKeyNo] + [ValidationRepository] [THEN] [Doors] [EngineDisplacement] [EnginePerformance] [Manufacturer] ")]
        [CellExampleHeadlineDescription("[ManufacturerKeyNo] [TypeKeyNo] [ValidationRepository] [Doors] [EngineDisplacement] [EnginePerformance] [Manufacturer] ")]
        [CellExampleDescription("[SAFE]; [WRONG]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Both key numbers are passed to the repository as strings, without parsing.
            var dbDatas = this.ValidationRepository.GetDATVehicleDataByHSNTSN(container.ManufacturerKeyNo.Value, container.TypeKeyNo.Value);
            // Decides at the end whether the key numbers are marked safe too.
            var anyChange = false;

            // No matching record fails the validation.
            if (dbDatas.Count == 0)
                return false;

            if (dbDatas.Count == 1)
            {
                // each value that equals the dat data is set to safe, confidence is not changed
                // if not equal for some just continue!

                if (container.Doors.Equals(ValidationInputField<int?>.Empty) == false && dbDatas[0].Doors == container.Doors.Value)
                {
                    container.Doors.Validity = ValidityContainer.SafeByDatabase;
                    anyChange = true;
                }                

                if (container.EngineDisplacement.IsEmpty == false && dbDatas[0].Displacement == container.EngineDisplacement.Value)
                {
                    container.EngineDisplacement.Validity = ValidityContainer.SafeByDatabase;
                    anyChange = true;
                }
                
                if (container.EnginePerformance.IsEmpty == false && dbDatas[0].Power == container.EnginePerformance.Value)
                {
                    container.EnginePerformance.Validity = ValidityContainer.SafeByDatabase;
                    anyChange = true;
                }

                // Manufacturer needs a non-empty value and is compared ignoring case.
                if (container.Manufacturer.Equals(ValidationInputField<string>.Empty) == false && string.IsNullOrEmpty(container.Manufacturer.Value) == false && container.Manufacturer.Value.Equals(dbDatas[0].Manufacturer, StringComparison.OrdinalIgnoreCase))
                {
                    container.Manufacturer.Validity = ValidityContainer.SafeByDatabase;
                    anyChange = true;
                }

            }
            else
            {
                // A field is confirmed when any record has the same value; e.g. records with 3 and
                // 5 doors confirm a captured 3.
                var doors = dbDatas.Select(v => v.Doors).Distinct();
                if (doors.Any(v => v == container.Doors.Value))
                {
                    container.Doors.Validity = ValidityContainer.SafeByDatabase;
                    anyChange = true;
                }
                var displacements = dbDatas.Select(v => v.Displacement).Distinct();
                if (displacements.Any(v => v == container.EngineDisplacement.Value))
                {
                    container.EngineDisplacement.Validity = ValidityContainer.SafeByDatabase;
                    anyChange = true;
                }
                var power = dbDatas.Select(v => v.Power).Distinct();
                if (power.Any(v => v == container.EnginePerformance.Value))
                {
                    container.EnginePerformance.Validity = ValidityContainer.SafeByDatabase;
                    anyChange = true;
                }                
                var manufacturer = dbDatas.Select(v => v.Manufacturer).Distinct();
                // Manufacturer is confirmed only when all records share one manufacturer and it
                // matches, ignoring case.
                if (manufacturer.Count() == 1 && manufacturer.First().Equals(container.Manufacturer.Value, StringComparison.OrdinalIgnoreCase))
                {
                    container.Manufacturer.Validity = ValidityContainer.SafeByDatabase;
                    anyChange = true;
                }
            }
            
            // One confirmed field is enough; e.g. matching doors alone marks both key numbers safe
            // by database.
            if(anyChange)
            {
                container.ManufacturerKeyNo.Validity = ValidityContainer.SafeByDatabase;
                container.TypeKeyNo.Validity = ValidityContainer.SafeByDatabase;
            }

            // Returns true whenever records were found, even if anyChange stayed false.
            return true;
        }
    }
}
