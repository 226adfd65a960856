/*
 * Outcome of a validation: a validity flag, an error message and related fields.
 */
using System.Collections.Generic;

namespace valreza.Workflow.Core.Validation
{
    public class ValidationResult
    {        
        /// <summary>
        /// The default is valid with an empty message.
        /// </summary>
        public ValidationResult()
        {
            Valid          = true;
            ErrorMesage    = string.Empty;
            // Both constructors create a list, so DependencyFields starts non-null, unlike in
            // ValidationContext.
            DependencyFields = new List<ValidationField>();
        }

        public ValidationResult(bool validIn, string messageIn)
        {
            Valid          = validIn;
            ErrorMesage    = messageIn;
            DependencyFields = new List<ValidationField>();
        }

        public bool Valid { get; set; }

        public string ErrorMesage { get; set; }

        public List<ValidationField> DependencyFields { get; set; }
    }
}
