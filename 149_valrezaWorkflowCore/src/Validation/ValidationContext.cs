/*
 * Pairs the field to check with an optional list of fields its check depends on.
 */
using System.Collections.Generic;


namespace valreza.Workflow.Core.Validation
{
    public class ValidationContext
    {
        /// <summary>
        /// Both values start null, so consumers must handle a null DependencyFields list.
        /// </summary>
        public ValidationContext()
        {
            FieldToValidate = null;
            DependencyFields = null;
        }

        public ValidationContext(ValidationField fieldIn, List<ValidationField> dependenciesIn = null)
        {
            FieldToValidate = fieldIn;
            DependencyFields = dependenciesIn;
        }

        public ValidationField FieldToValidate { get; set; }

        public List<ValidationField> DependencyFields { get; set; }
    }
}
