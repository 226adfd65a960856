/*
 * Gives recognition conditions a shared base. CheckCondition reports false unless a subclass
 * overrides it. The GetRecognitionResult overloads find a field's result by searching the
 * pre-recognized result groups first, then falling back to the result set for the current Page,
 * and subclasses call them from their own checks.
 */
using System;
using System.Data;
using System.Linq;

using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common;
using valreza.Recognition.Validation;
using valreza.Recognition.Static;
using valreza.Recognition.Attributes;


namespace valreza.Recognition.Conditions
{
    [Serializable]
    public abstract class ConditionBase: RecognitionObjectBase, ICondition
    {       
        /// <summary>
        /// Default is false, so a condition that does not override this never fires.
        /// </summary>
        public virtual bool CheckCondition()
        {
            return false;
        }


        public RecognitionResult GetRecognitionResult(RecognitionResultSet Results, params string[] fields)
        {
            RecognitionResult RResult = null;

            if (fields != null)
            {
                
                // Fields are tried in the order given, and each field checks both sources before
                // the next one is tried; with fields A and B, an A found only in Results wins over
                // a B found in the pre-recognized groups.
                foreach (string fld in fields)
                {                               
                    if (PreReconizedResults != null && PreReconizedResults.Count > 0)
                    {
                        foreach (var PreResult in PreReconizedResults)
                            if (PreResult.Where(c => c.FieldName == fld).Any())
                            {
                                // Only the first matching result of the first group holding the
                                // field is taken.
                                RResult = PreResult.Where(c => c.FieldName == fld).ElementAt(0);
                                break;
                            }

                        if (RResult != null)
                            break;
                    }

                    if (RResult == null && Results != null)
                    {                        
                        RResult = Results.GetResult(fld, Page);
                        if (RResult != null)
                            break;
                    }
                }
            }

            // Null when fields is null or empty, or when no source holds any of the fields.
            return RResult;
        }

        public RecognitionResult GetRecognitionResult(RecognitionResultSet Results, string field)
        {
            RecognitionResult RResult = null;
            
            
            if (PreReconizedResults != null && PreReconizedResults.Count > 0)
            {
                foreach (var PreResult in PreReconizedResults)
                    if (PreResult.Where(c => c.FieldName == field).Any())
                    {
                        RResult = PreResult.Where(c => c.FieldName == field).ElementAt(0);
                        break;
                    }
            }
            if (RResult == null && Results != null)
                RResult = Results.GetResult(field, Page);

            return RResult;
        }
    }
}
