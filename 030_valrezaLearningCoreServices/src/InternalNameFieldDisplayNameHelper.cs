/*
 * Returns the display name of the field with the given internal name through IFieldService, or the
 * internal name itself when no field is found.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using Ninject;


namespace valreza.Learning.Core.Services
{
     public class InternalNameFieldDisplayNameHelper : IInternalNameFieldDisplayNameHelper
    {
        public string GetDisplayNameForInternalNameOfField(string internalNameOfField)
        {
            var  fieldService = Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetFieldByInternalName(internalNameOfField);
            if (field != null)
            {
                return field.DisplayName;
            }

            return internalNameOfField;
        }
    }
}
