/*
 * Lookup variant of the form search container; its constructors only forward to the base class and
 * add no state.
 */
namespace valreza.Learning.Core.IServices.Completion
{
    public class LookupFormSearchContainer : FormSearchContainerBase
    {
        public LookupFormSearchContainer()
        {

        }
        public LookupFormSearchContainer(int fieldId, string value)
            : base(fieldId, value)
        {
        }
    }
}
