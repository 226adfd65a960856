/*
 * Custom-setting variant of the form search container; both constructors only forward to the base
 * class and add no state.
 */
namespace valreza.Learning.Core.IServices.Completion
{
    public class CustomSettingFormSearchContainer : FormSearchContainerBase
    {
        public CustomSettingFormSearchContainer(int fieldId, string value)
            : base(fieldId, value)
        {

        }

        public CustomSettingFormSearchContainer()
        {

        }
    }
}
