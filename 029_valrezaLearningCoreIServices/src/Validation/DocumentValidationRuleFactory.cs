/*
 * Base for rule factories. Category keys the rule dictionary, Priority orders the factories with
 * higher values first, and Create builds a profile's rules.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices.Validation;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Validation
{
    public abstract class DocumentValidationRuleFactory
    {
        public string Category;
        public int Priority;

        public abstract List<DocumentValidationRule> Create(Profile profile);
    }
}
