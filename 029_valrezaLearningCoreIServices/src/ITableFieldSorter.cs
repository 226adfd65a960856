/*
 * Declares one Sort method that takes and returns an IList of Field.
 */
using valreza.Learning.Domain.Entities.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices
{
    public interface ITableFieldSorter
    {
        IList<Field> Sort(IList<Field> fieldsToSort);
    }
}
