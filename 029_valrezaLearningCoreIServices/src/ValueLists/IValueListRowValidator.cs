using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Core.IServices.ValueLists
{
    /// <summary>
    /// Interface for providing validation of value list rows
    /// </summary>
    public interface IValueListRowValidator
    {
        /// <summary>
        /// Validates the key column of a value list row
        /// </summary>
        /// <param name="valueListRow">row to validate</param>
        /// <param name="valueList">valueList that belongs to the row</param>
        /// <param name="errorMessage">error message</param>
        /// <returns>true if valid, false otherwise</returns>
        bool ValidateKeyColumn(ValueListRow valueListRow, IValueList valueList, out string errorMessage);
    }
}
