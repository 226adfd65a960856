/*
 * Derives from PrototypeValidator unchanged; its empty constructor only chains to the base.
 */
namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public class ValidationInputContainerMapper : PrototypeValidator
    {
        public ValidationInputContainerMapper() 
        {

        }
    }
}
