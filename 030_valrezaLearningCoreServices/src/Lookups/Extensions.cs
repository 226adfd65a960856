/*
 * Looks up the Field that an output mapping or rule condition points to, resolving IFieldService
 * from the global Ninject kernel on every call.
 */
using valreza.AF.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services.Lookups
{
    public static class Extensions
    {
        public static Field GetField(this OutputMapping mapping)
        {
            var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // Without a field id the mapping yields null rather than a lookup.
            if (mapping.FieldId.HasValue)

                return fieldService.GetField(mapping.FieldId.Value);
            else
                return null;
        }

        public static Field GetField(this RuleCondition mapping)
        {
            var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            // No null check here: an empty FieldId makes Value throw InvalidOperationException.
            return fieldService.GetField(mapping.FieldId.Value);
        }
    }
}
