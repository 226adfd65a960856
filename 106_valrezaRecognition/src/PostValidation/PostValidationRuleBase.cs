/*
 * Base for rules that check field recognition results; each subclass must supply Clone.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.Recognition.PostValidation
{
    public abstract class PostValidationRuleBase : RecognitionObjectBase, IPostValidationRule, ICloneable
    {
        public virtual bool Validate(List<valreza.CaptureThis.Common.Recognition.RecognitionResult> fieldResults)
        {
            // Unoverridden rules fail, which stops StandardPostValidation's rule loop.
            return false;
        }

        public abstract object Clone();
    }
}
