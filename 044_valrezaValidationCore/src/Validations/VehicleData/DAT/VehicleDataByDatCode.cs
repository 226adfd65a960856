/*
 * Confirms vehicle fields against DAT vehicle records looked up through a DAT code.
 * PreValidationCheck requires an initialized repository, a non-empty DAT code and at least one of
 * doors, displacement, power or basic type. Validate strips spaces from the code and chooses by
 * length: it looks up a 15-character code whole, or splits an 11-character code into four numeric
 * parts. Fields that agree with the records found are marked safe by database, and fields that
 * disagree are left as they are. An unsupported length or an empty lookup makes the validation
 * fail.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core.Validations.VehicleData.DAT
{
    /// <summary>
    /// Validates vehicle data from dat based on (partial) dat code(s)
    /// Vehicle data: doors, displacement (cm³), power(PS), basic type, manufacturer, manufacturer key number, type key number
    /// </summary>
    public class VehicleDataByDATCode : ValidationBase
    {
        public VehicleDataByDATCode()
        {
            this.Name = "VehicleDataByDATCode";
        }

        [PreConditionDescription("[ValidationRepository] [DATECode] [Doors] [EngineDisplacement] [EnginePerformance] [BasicType]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The lookups in Validate go through ValidationRepository, so it must exist and be
            // initialized first.
            if (this.ValidationRepository == null || !this.ValidationRepository.Initialized)
            {
                return false;
            }

            // The Empty sentinel is tested first; a field that differs from it but holds a null or
            // empty string is rejected by the check further down.
            if (container.DATECode.Equals(ValidationInputField<string>.Empty))
            {
                return false;
            }

            //validation should just start if doors or displacement or performance or basic type exists
            if (container.Doors.Equals(ValidationInputField<int?>.Empty) &&
                container.EngineDisplacement.IsEmpty &&
                container.EnginePerformance.IsEmpty &&
                container.BasicType.Equals(ValidationInputField<string>.Empty))
            {
                // Manufacturer is compared later but cannot start the validation on its own.
                return false;
            }

            // A field that is not the Empty sentinel may still carry an empty string, which could
            // not be looked up.
            if (string.IsNullOrEmpty(container.DATECode.Value))
            {
                return false;
            }            

            return true;
        }

        [ValidationDescription("[DATECode] [THEN] [Doors] [EngineDisplacement] [EnginePerformance] [BasicType] [Manufacturer]")]
        [CellExampleHeadlineDescription("[DATECode] [Doors] [EngineDisplacement] [EnginePerformance] [BasicType] [Manufacturer]")]
        [CellExampleDescription("[SAFE]; [WRONG]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Spaces are removed before the length check, so e.g. "01 234 567 890" counts as 11
            // characters.
            var datCodeToValidate = container.DATECode.Value.Replace(" ", "");

            // Any length other than 11 or 15 fails the validation.
            if (datCodeToValidate.Length != 11 && datCodeToValidate.Length != 15)
            {
                return false;
            }

            // A 15-character code is looked up as a whole; an 11-character code goes to
            // GetDataByParts.
            var searchByCode = datCodeToValidate.Length == 15;

            var dbDatas = searchByCode ? this.GetDataByCode(datCodeToValidate) : this.GetDataByParts(datCodeToValidate);

            // No matching record fails the validation.
            if (dbDatas.Count == 0)
                return false;

            // The guards skip empty fields, so a missing value is never compared against the
            // record.
            if (dbDatas.Count == 1)
            {
                // each value that equals the dat data is set to safe, confidence is not changed
                // if not equal for some just continue!                                                    

                if (container.Doors.Equals(ValidationInputField<int?>.Empty) == false && dbDatas[0].Doors == container.Doors.Value)
                {
                    container.Doors.Validity = ValidityContainer.SafeByDatabase;
                }

                if (container.EngineDisplacement.IsEmpty == false && dbDatas[0].Displacement == container.EngineDisplacement.Value)
                {
                    container.EngineDisplacement.Validity = ValidityContainer.SafeByDatabase;
                }

                if (container.EnginePerformance.IsEmpty == false && dbDatas[0].Power == container.EnginePerformance.Value)
                {
                    container.EnginePerformance.Validity = ValidityContainer.SafeByDatabase;
                }

                // String fields also need a non-empty value and are compared ignoring case, so
                // "abc" matches "ABC".
                if (container.BasicType.Equals(ValidationInputField<string>.Empty) == false && string.IsNullOrEmpty(container.BasicType.Value) == false && container.BasicType.Value.Equals(dbDatas[0].BasicType, StringComparison.OrdinalIgnoreCase))
                {
                    container.BasicType.Validity = ValidityContainer.SafeByDatabase;
                }

                if (container.Manufacturer.Equals(ValidationInputField<string>.Empty) == false && string.IsNullOrEmpty(container.Manufacturer.Value) == false && container.Manufacturer.Value.Equals(dbDatas[0].Manufacturer, StringComparison.OrdinalIgnoreCase))
                {
                    container.Manufacturer.Validity = ValidityContainer.SafeByDatabase;
                }
            }
            else
            {
                // With several records a field is confirmed when it equals that field in any
                // record; e.g. records with 3 and 5 doors both confirm a captured 5.
                var doors = dbDatas.Select(v => v.Doors).Distinct();
                if(doors.Any(v => v == container.Doors.Value))
                {
                    container.Doors.Validity = ValidityContainer.SafeByDatabase;
                }
                var displacements = dbDatas.Select(v => v.Displacement).Distinct();
                if(displacements.Any(v=>v == container.EngineDisplacement.Value))
                {
                    container.EngineDisplacement.Validity = ValidityContainer.SafeByDatabase;
                }
                var power = dbDatas.Select(v => v.Power).Distinct();
                if (power.Any(v => v == container.EnginePerformance.Value))
                {
                    container.EnginePerformance.Validity = ValidityContainer.SafeByDatabase;
                }
                var basicType = dbDatas.Select(v => v.BasicType).Distinct();
                // This branch compares the basic type with ==, which is case-sensitive, unlike the
                // OrdinalIgnoreCase comparison used for a single record.
                if (basicType.Any(v => v == container.BasicType.Value))
                {
                    container.BasicType.Validity = ValidityContainer.SafeByDatabase;
                }
                var manufacturer = dbDatas.Select(v => v.Manufacturer).Distinct();
                // Manufacturer is confirmed only when every record shares one manufacturer and it
                // matches, ignoring case.
                if (manufacturer.Count() == 1 && manufacturer.First().Equals(container.Manufacturer.Value, StringComparison.OrdinalIgnoreCase))
                {
                    container.Manufacturer.Validity = ValidityContainer.SafeByDatabase;
                }
            }
            // Success is returned once records were found, even if no field matched.
            return true;
        }

        /// <summary>
        /// Passes the whole space-free 15-character code to the repository.
        /// </summary>
        private List<valreza.Validation.IRepositories.DATVehicleData> GetDataByCode(string datcode)
        {
            return this.ValidationRepository.GetDATVehicleDataByCode(datcode);
        }

        private List<valreza.Validation.IRepositories.DATVehicleData> GetDataByParts(string datcode)
        {
            // The 11 characters split as 2 + 3 + 3 + 3 at offsets 0, 2, 5 and 8; e.g.
            // "01234567890" gives "01", "234", "567" and "890".
            var manufacturerPart = datcode.Substring(0, 2);
            var manufacturerKeyNoPart = datcode.Substring(2, 3);
            var typeKeyNoPart = datcode.Substring(5, 3);
            var multiBaseModelPart = datcode.Substring(8, 3);


            // Each part must parse as an integer, which drops leading zeros, so "01" becomes 1.
            if (int.TryParse(manufacturerPart, out var manPartAsInt) &&
               int.TryParse(manufacturerKeyNoPart, out var manKeyNoPartAsInt) &&
               int.TryParse(typeKeyNoPart, out var typeKeyNoPartAsInt) &&
               int.TryParse(multiBaseModelPart, out var multiBaseModelPartAsInt))
            {
                // The repository takes the parts in the order manufacturer, type key, base model,
                // manufacturer key, which differs from their order in the code.
                return this.ValidationRepository.GetDATVehicleDataByParts(
                    manPartAsInt,
                    typeKeyNoPartAsInt,
                    multiBaseModelPartAsInt,
                    manKeyNoPartAsInt);
            }

            // Validate treats the empty list as no match and fails.
            return new List<valreza.Validation.IRepositories.DATVehicleData>();
            // if one cannot be parsed then no tuple can be formed
        }
    }
}
