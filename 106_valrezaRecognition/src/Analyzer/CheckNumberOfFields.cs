/*
 * Removes a configured group of fields when too few have results and none reached Unsafe validity;
 * otherwise copies recognized BillCity1 and BillZipCode1 texts into the result variables. Analyze
 * looks up each listed field on the current page, counts the missing ones and notes whether any
 * reached Unsafe. It then either removes the whole group or stores the two address values, and
 * always returns the base class's Analyze result.
 */
using System;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using Core = valreza.Recognition.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using Ninject;
using RecognitionValidityState = valreza.CaptureThis.Common.Recognition.ValidityState;


namespace valreza.Recognition.Analyzer
{
    [Serializable]
    public class CheckNumberOfFields : AnalyzerBase
    {
        #region properties  
      
        /// <summary>
        /// Names of the fields checked as one group; when this is null or empty, Analyze only calls
        /// the base implementation.
        /// </summary>
        string[] fields = null;

        [SerializeToScript()]
        [valreza.Recognition.Attributes.Configurable(valreza.Recognition.Attributes.ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        /// <summary>
        /// Minimum number of listed fields that must have a result when none of them is at Unsafe
        /// validity or better.
        /// </summary>
        int minFields;

        [SerializeToScript()]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "", "", "The number of fields that must exist:", 0, typeof(RecognitionField))]
        public int MinFields
        {
            get { return minFields; }
            set { minFields = value; }
        }

        #endregion

        public override string ToString()
        {
            return "Check the number of fields";
        }

        /// <summary>
        /// Check the number of fields
        /// </summary>
        /// <returns></returns>
        public override bool Analyze()
        {
            if (fields != null && fields.Length > 0)
            {

                bool validField = false;

                int fieldsNotFound = 0;

                //Ajout pour récupérer les BillZipCode1 et BillCity1
                string billCity1 = null;
                // These texts are captured only while Results.Variables is non-null. When they
                // stay null, the IsNullOrEmpty checks keep the later Variables calls from running.
                string billZipCode1 = null;

                foreach (string fld in fields)
                {
                    RecognitionResult rec = _results.GetResult(fld, Page);


                    // One field at Unsafe validity or better is enough to keep all fields, whatever
                    // MinFields says.
                    if (rec != null && rec.Validity.State >= RecognitionValidityState.Unsafe)
                        validField = true;

                    // Fields with no result count as not found; fields present but below Unsafe
                    // still count towards MinFields.
                    if (rec == null)
                        fieldsNotFound++;
                    else
                    {
                        //Ajout pour récupérer les BillZipCode1 et BillCity1
                        if (Results.Variables != null)
                        {
                            // Matched on the result's ItemName, not on fld; if several results
                            // carry the same name, the last one in field order wins.
                            if (rec.ItemName == "BillCity1")
                            {
                                billCity1 = rec.Text;
                            }
                            if (rec.ItemName == "BillZipCode1")
                            {
                                billZipCode1 = rec.Text;

                            }

                        }
                    }                    
                }


                if (!validField)
                {
                    // Example: four fields, three of them without a result, and MinFields 2 give 4
                    // - 3 = 1, which is below 2. All four are then removed, including the one that
                    // was found. MinFields 0 never removes anything.
                    if ((fields.Length - fieldsNotFound) < minFields)
                    {
                        foreach (string fld in fields)
                        {
                            RemoveRecognitionResult(fld);
                        }
                    }
                    else
                    {
                        //Ajout pour récupérer les BillZipCode1 et BillCity1
                        if (!String.IsNullOrEmpty(billZipCode1) && !Results.Variables.ContainsKey("BillZipCode1"))
                        {
                            // An existing variable is never overwritten; each value is added only
                            // when its key is absent.
                            Results.Variables.Add("BillZipCode1", billZipCode1);
                        }

                        if (!String.IsNullOrEmpty(billCity1) && !Results.Variables.ContainsKey("BillCity1"))
                        {
                            Results.Variables.Add("BillCity1", billCity1);
                        }
                    }
                }
                else
                {
                    //Ajout pour récupérer les BillZipCode1 et BillCity1
                    if (!String.IsNullOrEmpty(billZipCode1) && !Results.Variables.ContainsKey("BillZipCode1"))
                    {
                        // When a field reaches Unsafe or better, the group is kept regardless of
                        // MinFields, and the same add-if-absent rule applies.
                        Results.Variables.Add("BillZipCode1", billZipCode1);
                    }

                    if (!String.IsNullOrEmpty(billCity1) && !Results.Variables.ContainsKey("BillCity1"))
                    {
                        Results.Variables.Add("BillCity1", billCity1);
                    }
                }
            }


            return base.Analyze();
        }
    }
}
