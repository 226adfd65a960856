/*
 * Decides whether configured fields are missing from recognition results. CheckCondition goes to
 * CheckFields whenever the Fields list is set. Otherwise it tests Field1 and Field2 against the
 * current page's results under the selected EmptyStyle. CheckFields counts each listed field that
 * is found, either on any page of the pre-recognized results or on the current page, and then
 * turns that count into true or false according to the style.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;
using valreza.Recognition.Conditions;
using valreza.Recognition.ConfigurationForms;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Recognition.Conditions
{
    [Serializable]
    public class FieldsAreEmpty : ConditionBase
    {
        /// <summary>
        /// When this list is non-null it takes over the whole check: every path through
        /// CheckCondition ends in CheckFields, and Field1 and Field2 are ignored.
        /// </summary>
        string[] fields;
        string field1;
        string field2;
        EmptyStyle emptyStyle;

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields { get => fields; set => fields = value; }

        public override string ToString()
        {
            return "Check whether fields are empty";
        }

        private bool CheckFields()
        {
            int counter = 0;
            foreach (var field in fields)
            {
                // Keeps a field already found in the pre-recognized results from being counted
                // again by the current-page lookup, so counter rises at most once per entry of
                // fields.
                bool oldFound = false;
                if(Testmode)
                {
                    AddDetail("Checking field '" + field + "'");
                }
                if (PreReconizedResults != null && PreReconizedResults.Count > 0)
                {
                    foreach (RecognitionResult[] pageResult in PreReconizedResults)
                    {
                        if ((from x in pageResult where x.ItemName == field select x).Any())
                        {
                            counter++;
                            if(Testmode)
                            {
                                AddDetail("Found field '" + field + "'");
                            }
                            oldFound = true;
                            break;
                        }
                    }
                }
                if (oldFound == false)
                {
                    if (_results.ContainsField(field, Page))
                    {
                        if (Testmode)
                        {
                            AddDetail("Found field '" + field + "'");
                        }
                        counter++;
                    }
                }
            }

            // AtLeastOne gives true when at least one field is missing.
            if (emptyStyle == EmptyStyle.AtLeastOne)
            {
                // Example with fields {A, B, C} and only A found: counter is 1, which is below 3,
                // so AtLeastOne returns true, while every other style reaches the check below and
                // returns false. An empty array gives counter 0, which returns false here and true
                // below.
                if (counter >= fields.Length)
                {
                    return false;
                }
                return true;
            }
            if (counter == 0)
            {
                if (Testmode)
                {
                    AddDetail("Found no results. Fields are empty");
                }
                return true;
            }
            return false;
        }

        public override bool CheckCondition()
        {
            if (string.IsNullOrEmpty(field1) == false && string.IsNullOrEmpty(field2) == false)
            {
                if (Fields != null)
                {
                    return CheckFields();
                }

                // All fails only when both fields are present; any other style fails as soon as
                // one of them is present.
                if (emptyStyle == EmptyStyle.All)
                {
                    if (_results.ContainsField(field1, Page) && _results.ContainsField(field2, Page))
                    {
                        return false;
                    }
                }
                else
                {
                    if (_results.ContainsField(field1, Page) || _results.ContainsField(field2, Page))
                    {
                        return false;
                    }
                }
            }
            else if (string.IsNullOrEmpty(field1) == false)
            {
                if (Fields != null)
                {
                    return CheckFields();
                }
                if (_results.ContainsField(field1, Page))
                    return false;
            }
            // Reached when Field1 is empty, since Field2 alone is never tested, or when the
            // Field1/Field2 tests did not fail. With no Fields list the fields then count as
            // empty.
            if (Fields != null)
            {
                return CheckFields();
            }
            return true;
        }

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field1 { get => field1; set => field1 = value; }
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field2 { get => field2; set => field2 = value; }
        [SerializeToScript]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "Check all specified fields?:")]
        public EmptyStyle Style { get => emptyStyle; set => emptyStyle = value; }
   }
}
