/*
 * Subclasses PrototypeValidator without adding members; construction runs only the base
 * constructor.
 */
namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public class DocumentValidator : PrototypeValidator
    {
        public DocumentValidator() 
        {

        }
    }
}
