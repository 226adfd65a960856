/*
 * Orders fields by the name sequence from InternalNameFieldMapper, then appends the remaining
 * fields in their original order. Every input item is present in the result.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core.Validations
{
    public class SimpleValidationInputFieldSorter
    {
        public IList<ISimpleValidationInputField> Sort(IList<ISimpleValidationInputField> list)
        {
            List<ISimpleValidationInputField> result = new List<ISimpleValidationInputField>();
            IList<string> sortedListOfInternalNamesForTable = InternalNameFieldMapper.CreateSortedListOfInternalNamesForTable();

            foreach (var sortedListOfInternalName in sortedListOfInternalNamesForTable)
            {
                // FirstOrDefault takes only the first field with a given name. Further fields with
                // that name are appended by the second loop.
                var sortedListOfInternalItem = list.FirstOrDefault(x => x.Name == sortedListOfInternalName);

                if (sortedListOfInternalItem != null)
                {
                    result.Add(sortedListOfInternalItem);
                }
            }

            // Fields whose names are not in the mapped sequence keep their relative input order at
            // the end.
            foreach (var item in list)
            {
                if (!result.Contains(item))
                {
                    result.Add(item);
                }
            }
            return result;
            
        }
    }
}
