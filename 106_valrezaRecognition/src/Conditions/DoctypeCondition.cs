using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Linq;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Condition to check whether a script is matching two or more doctypes
    /// </summary>
    public class DoctypeCondition : ConditionBase
    {
        private string[] doctypes;

        public override string ToString()
        {
            return "Check whether a doctype is recognized";
        }
        /// <summary>
        /// The doctypes
        /// </summary>
        [SerializeToScript]
        public string[] Doctypes
        {
            get
            {
                return doctypes;
            }
            set
            {
                doctypes = value;
            }
        }

        /// <summary>
        /// Check whether the condition is true or false
        /// </summary>
        public override bool CheckCondition()
        {
            if (doctypes != null && ClassificationResult != null)
            {
                if (ClassificationResult.PageResults != null && ClassificationResult.PageResults.Count >= Page)
                {
                    // Page is 1-based; the Count >= Page guard above keeps Page - 1 within the
                    // list for positive Page values.
                    var docType = ClassificationResult.PageResults[Page - 1].DocType.DocType;

                    // Doctype comparison is exact and case-sensitive; an empty or null recognised
                    // doctype never matches.
                    if (!String.IsNullOrEmpty(docType) && doctypes.Contains(docType))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
