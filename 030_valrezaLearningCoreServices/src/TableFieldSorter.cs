/*
 * Reorders fields so that those whose InternalName appears in the mapper's sorted list come first,
 * in that list's order. Every other field follows in its input order. No field is dropped.
 */
namespace valreza.Learning.Core.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Recognition;

    public class TableFieldSorter : ITableFieldSorter
    {
        #region Constants and Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(TableFieldSorter));

        #endregion

        #region Public Methods and Operators

        public IList<Field> Sort(IList<Field> fieldsToSort)
        {
            var result = new List<Field>();
            // The sorted list is fetched anew on every call.
            List<string> sortedListOfInternalNames = InternalNameFieldMapper.CreateSortedListOfInternalNamesForTable();
            foreach (string sortedListOfInternalName in sortedListOfInternalNames)
            {
                List<Field> fieldsToAdd =
                    fieldsToSort.Where(x => x.InternalName == sortedListOfInternalName).ToList();
                // A duplicate name is logged, but every match is still kept, placed next to the
                // others.
                if (fieldsToAdd.Count > 1)
                {
                    _log.Error("'" + sortedListOfInternalName + "' is not unique");
                }

                foreach (Field field in fieldsToAdd)
                {
                    result.Add(field);
                }
            }

            // Add all the other columns, that are not sorted
            foreach (Field field in fieldsToSort)
            {
                // Contains stops fields already placed in the first loop from being added twice.
                // It uses List equality and scans the result each time.
                if (!result.Contains(field))
                {
                    result.Add(field);
                }
            }

            return result;
        }

        #endregion
    }
}
