/*
 * Decides whether configured recognition fields are present, as a condition for the recognition
 * process. CheckCondition chooses between a direct lookup of Field1 and Field2 on the current Page
 * and a count over the Fields list done by CheckFields. CheckFields searches the pre-recognized
 * results first and only then the page results. Style decides whether one match is enough or every
 * field must match, and CheckEachPage widens the page lookup to every OCR page.
 */
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;
using System.Linq;
using valreza.AF.Common;

namespace valreza.Recognition.Recognition.Conditions
{
    [Serializable]
    internal class FieldsAreFilled : valreza.Recognition.Conditions.ConditionBase
    {
        /// <summary>
        /// Names counted by CheckFields; when null, only Field1 and Field2 are looked up directly.
        /// </summary>
        private string[] fields;
        private string field1;
        private string field2;
        /// <summary>
        /// AtLeastOne needs one match; every other value needs all fields to match.
        /// </summary>
        private EmptyStyle emptyStyle;
        private bool checkEachPage;

        public override string ToString()
        {
            return "Check whether fields are filled";
        }

        private bool CheckFields()
        {
            int i = 0;

            // i counts each field at most once, because both searches stop at the first hit.
            foreach (string field in fields)
            {
                bool found = false;

                // A field found in the pre-recognized results skips the page lookup below.
                if (PreReconizedResults != null && PreReconizedResults.Count != 0)
                {
                    foreach (var res in PreReconizedResults)
                    {
                        if (res.Where(x => x.ItemName == field).Any())
                        {
                            i++;
                            found = true;
                            break;
                        }
                    }
                }

                if (!found)
                {
                    if (checkEachPage)
                    {
                        // Stops at the first page holding the field, so a field repeated on three
                        // pages still adds only 1.
                        foreach (var page in ocrResults.OcrPages)
                        {
                            if (Results.ContainsField(field, page.Page))
                            {
                                i++;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (Results.ContainsField(field, Page))
                        {
                            i++;
                        }
                    }
                }
            }

            // For example, Fields {A, B, C} with A pre-recognized, B on page 2 and C absent gives
            // i = 2. That is true under AtLeastOne and false otherwise.
            if (emptyStyle == EmptyStyle.AtLeastOne)
            {
                return i > 0 ? true : false;
            }
            else
            {
                // An empty Fields array gives i = 0, which is false under AtLeastOne but true
                // here, since 0 equals the length.
                return i == fields.Length ? true : false;
            }
        }

        /// <summary>
        /// Field2 is only read when Field1 is also set, so a Field2 given alone is not checked by
        /// itself.
        /// </summary>
        public override bool CheckCondition()
        {
            // Check number fields?
            if (!string.IsNullOrEmpty(field1) && !string.IsNullOrEmpty(field2))
            {
                // All fields have to ba checked
                if (emptyStyle == EmptyStyle.All)
                {
                    // Check if fields are created
                    if (_results.ContainsField(field1, Page) &&
                         _results.ContainsField(field2, Page))
                    {
                        // Under All, both direct fields on the current Page are enough, and Fields
                        // is only consulted when this lookup fails.
                        return true;
                    }

                    // Check multiple fields?
                    if (fields != null)
                    {
                        return CheckFields();
                    }
                }
                else // At least one field has to be checked
                {
                    // Check multiple fields?
                    if (fields != null)
                    {
                        // When not All, a non-null Fields list takes precedence and the direct
                        // either-field lookup below is never reached.
                        return CheckFields();
                    }

                    // Check if fields are created
                    if (_results.ContainsField(field1, Page) ||
                         _results.ContainsField(field2, Page))
                    {
                        return true;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(field1))
            {
                // Check multiple fields?
                if (fields != null)
                {
                    return CheckFields();
                }
                
                // Check if field is created
                if (_results.ContainsField(field1, Page)) return true;                   
            }
         
            // Check multiple fields?
            if (fields != null)
            {
                // Reached when the direct lookups did not return true and no Fields list was used
                // in the branches above.
                return CheckFields();
            }

            // nothing to check
            return false;
        }

        [SerializeToScript()]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        [SerializeToScript()]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Tecked:", 1, typeof(RecognitionField))]
        public string Field1
        {
            get { return field1; }
            set { field1 = value; }
        }

        [SerializeToScript()]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field2
        {
            get { return field2; }
            set { field2 = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "Check all specified fields?:", 0)]
        public EmptyStyle Style
        {
            get { return emptyStyle; }
            set { emptyStyle = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Check each page for fields?:", 0)]
        public bool CheckEachPage
        {
            get { return checkEachPage; }
            set { checkEachPage = value; }
        }
    }
}
