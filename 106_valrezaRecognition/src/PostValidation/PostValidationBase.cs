/*
 * Base for post validations; Validate is an empty hook subclasses override.
 */
namespace valreza.Recognition.PostValidation
{
    public abstract class PostValidationBase : RecognitionObjectBase, IPostValidation
    {
        public virtual void Validate()
        {

        }
    }
}
