/*
 * Inherits all behavior from PrototypeValidator; its constructor does nothing beyond calling the
 * base constructor.
 */
namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public class ValidationInputContainerTableMapper : PrototypeValidator
    {
        public ValidationInputContainerTableMapper() 
        {
            
        }
    }
}
