/*
 * Provides a do-nothing IGroupValidator whose virtual Validate subclasses may override.
 */
using valreza.AF.Core;

namespace valreza.Recognition.Learning
{
    public abstract class GroupValidationBase : IGroupValidator
    {
        #region IGroupValidator Members

        public virtual void Validate()
        {
            
        }

        #endregion
    }
}
