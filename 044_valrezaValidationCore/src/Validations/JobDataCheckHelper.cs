/*
 * Declares a subclass of JobNoCheckHelper that adds no members of its own.
 */
using valreza.Learning.Domain;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Validation.Core.Validations
{
    public class JobDataCheckHelper : JobNoCheckHelper
    {
        public JobDataCheckHelper()
        { }
    }
}
