/*
 * File filter mod that collects field value combinations, each pairing a field id with a check
 * value, null and not-null flags and a group-by flag. Entries go in only through
 * AddFieldValueCombination, which allows at most one group-by entry, and come out through
 * FieldValueCombinations as a sorted copy. The mod starts active.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading.FilterMods
{
    public class FieldValueCombinationMod : IFileFilterMod
    {
        private List<FieldValueCombination> _fieldValueCombinations = new List<FieldValueCombination>();
        private string _name;

        public List<FieldValueCombination> FieldValueCombinations()
        {
            // Returns a new list with the group-by entry first, since true sorts above false; the
            // others keep their insertion order because OrderByDescending is stable.
            return _fieldValueCombinations.OrderByDescending(c => c.GroupBy).ToList();
        }

        public void AddFieldValueCombination(int fieldId, string checkValue, bool checkForNull, bool checkForNotNull, bool groupBy)
        {
            // Throws before adding, so a rejected call leaves the list unchanged.
            if (groupBy && _fieldValueCombinations.Any(c => c.GroupBy))
            {
                throw new ArgumentException("Es existiert schon ein eintrag mit group by");
            }

            _fieldValueCombinations.Add(new FieldValueCombination(fieldId, checkValue, checkForNull, checkForNotNull, groupBy));
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        private bool _active = true;
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public FileLoadingModType modType
        {
            get
            {
                return FileLoadingModType.FieldValueCombination;
            }
        }
    }

    public class FieldValueCombination
    {
        public int FieldId { get; set; }
        public string CheckValue { get; set; }
        public bool CheckForNull { get; set; }
        public bool CheckNotForNull { get; set; }
        public bool GroupBy { get; set; }

        public FieldValueCombination(int fieldId, string checkValue, bool checkForNull, bool checkForNotNull, bool groupBy)
        {
            FieldId = fieldId;
            CheckValue = checkValue;
            CheckForNull = checkForNull;
            // The checkForNotNull argument is stored in CheckNotForNull.
            CheckNotForNull = checkForNotNull;
            GroupBy = groupBy;
        }
    }

}
