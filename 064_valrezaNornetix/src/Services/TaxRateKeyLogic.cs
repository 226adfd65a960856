/*
 * Keeps the three tax rate key fields consistent with their net amounts. Each net field, known by
 * a short or a long name, maps to one key field; an empty or near-zero net clears the key and
 * marks it Safe, while a filled net marks the key Unsafe only when the key itself is empty,
 * leaving an existing key alone. Set4All applies this to the current values of all three net
 * fields, and the public Set to a value supplied by the caller.
 */
using Nornetix;
using valreza.CaptureThis.Common.Recognition;
using System;

namespace valreza.Nornetix.Services
{
    public class TaxRateKeyLogic : ProgrammabilityHelper
    {
        public void Set4All()
        {
            Set("Net3");
            Set("Net2");
            Set("Net");
        }

        private void Set(string fieldName)
        {
            object val = GetFieldValue(fieldName);
            bool isEmpty = IsEmpty(val);
            Set(fieldName, isEmpty);
        }

        public void Set(string fieldName, string value, object internalValue)
        {
            bool isEmpty = IsEmpty(value);
            Set(fieldName, isEmpty);
        }

        private void Set(string fieldName, bool isNetValueEmpty)
        {
            string taxRateKey;
            switch (fieldName)
            {
                //Netto 0:
                case "Net3":
                case "Netto 0":
                    taxRateKey = "TaxRateKey3";
                    break;
                //Netto 7:
                case "Net2":
                case "Netto 7":
                    taxRateKey = "TaxRateKey2";
                    break;
                //Netto 19:
                case "Net":
                case "Netto 19":
                    taxRateKey = "TaxRateKey1";
                    break;
                default:
                    // Any other field name changes nothing.
                    return;
            }

            if (isNetValueEmpty)
            {
                SetValue(taxRateKey, string.Empty, ValidityState.Safe);
            }
            else
            {
                object val = GetFieldValue(taxRateKey);
                if (val == null || val == (object)string.Empty)
                {
                    SetValue(taxRateKey, string.Empty, ValidityState.Unsafe);
                }
            }

        }

        private void SetValue(string taxRateKey, string value, ValidityState state)
        {
            SetFieldValue(taxRateKey, value, new ValidityContainer(state, ValiditySource.SourceCode, MatchingValidity.None, null));
        }

        /// <summary>
        /// null or the string.Empty instance counts as empty; otherwise the value is read as a
        /// decimal, and an unparseable value is set to 0.1, so text such as abc counts as filled.
        /// Anything below 0.01 in absolute value counts as empty, e.g. a decimal 0.004 is empty and
        /// 0.01 is not.
        /// </summary>
        private static bool IsEmpty(object val)
        {
            bool result = val == null || val == (object)string.Empty;
            if (!result)
            {
                decimal value;
                if (val is decimal)
                {
                    value = (decimal)val;
                }
                else if (!decimal.TryParse(val.ToString(), out value))
                {
                    value = 0.1m;
                }

                if (Math.Abs(value) < 0.01m)
                {
                    result = true;
                }
            }
            return result;
        }

    }
}
