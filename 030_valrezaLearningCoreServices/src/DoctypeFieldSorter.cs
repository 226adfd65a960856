using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Sorts the fields of every doctype by the default order of their field definitions
    /// (FieldDefinition.Order); fields without a definition follow in their current order.
    /// </summary>
    public class DoctypeFieldSorter
    {
        public void SortFieldsByDefaultOrder()
        {
            var doctypeService = Kernel.Instance.Get<IDoctypeService>();
            var fieldService = Kernel.Instance.Get<IFieldService>();
            foreach (var doctype in doctypeService.GetDoctypes())
            {
                var sorted = doctypeService.GetDoctypeFields(doctype.Id)
                    .OrderBy(x => fieldService.TryGetField(x.FieldId)?.InternalName?.GetFieldDefinition()?.Order ?? int.MaxValue)
                    .ThenBy(x => x.Priority).ToList();
                for (var priority = 0; priority < sorted.Count; priority++)
                {
                    if (sorted[priority].Priority == priority) continue;
                    sorted[priority].Priority = priority;
                    doctypeService.UpdateDoctypeField(sorted[priority]);
                }
            }
            doctypeService.InitDoctypeFieldCache(true);
        }
    }
}
