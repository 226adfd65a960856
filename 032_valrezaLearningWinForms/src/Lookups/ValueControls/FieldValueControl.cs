using System.Collections.Generic;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// The value of a field with value lists or of an address field, typed or picked from the
    /// field's search cache.
    /// </summary>
    public class FieldValueControl : SearchValueControlBase
    {
        /// <summary>
        /// The name the control is shown under; null shows the field's own name.
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// True while the shown value was typed by the user rather than loaded.
        /// </summary>
        public bool IsUserInput { get; set; }

        /// <summary>
        /// Whether the value is taken over while the control has no focus.
        /// </summary>
        public bool ProcessIfNotFoused { get; set; }

        /// <summary>
        /// Shows the given value without reporting it as a change.
        /// </summary>
        public void LoadData(string value)
        {
            SetValue(value, CheckType, false);
            IsUserInput = false;
        }

        public void Reset()
        {
            Field = null;
            LoadData(string.Empty);
        }

        protected override IDatabaseSearchCacheList GetSearchCache(ref List<int> clientIds)
        {
            if (Field == null) return null;
            return new DatabaseSearchCacheHelper().GetDatabaseSearchCache(Field, ref clientIds, ProfileId);
        }
    }
}
