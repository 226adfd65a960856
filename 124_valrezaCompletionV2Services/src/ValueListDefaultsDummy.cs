/*
 * Static pass-through that resolves the value list service from the shared Ninject kernel and
 * returns its default key for a field type and name.
 */
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.CompletionV2.Services
{
    public class ValueListDefaultsDummy
    {
        public static string GetDefaultKeyForFieldType(string internalNameOfFieldtype, string fieldname)
        {
            // Resolved on each call rather than cached, so the lookup follows the kernel's current
            // binding.
            IValueListService service = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            string result = service.GetDefaultKeyForFieldType(internalNameOfFieldtype, fieldname);
            return result;
        }
    }
}
