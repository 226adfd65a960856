/*
 * Builds a DatabaseSearchCacheFilter that narrows a database search cache to rows matching values
 * already present on the current layout. When the chosen profile enables filtering by field
 * values, each column display setting that names a reference source field is resolved to a value.
 * The value comes first from a field completion control for that field; for two sender contact
 * fields it can instead come from the sender contact control. Each non-blank value becomes one
 * filter column. With the setting off, or with no such columns, an empty filter is returned.
 */
using valreza.AF.Presentation;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Supplier;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System.Linq;
using valreza.CompletionV2.WinForm.Base.BaseControls;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class DatabaseSearchCacheFilterFactory
    {
        public DatabaseSearchCacheFilter Create(IDatabaseSearchCacheList databaseSearchCache)
        {
            // The profile setting defaults to false, so a profile that lacks it gets no filtering
            // at all.
            if (CompletionSession.Instance.ChosenProfile.GetCustomSettingValue(valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.COMPLETION_ACTIVATE_SEARCH_FILTER_BY_FIELD_VALUES, false))
            {
                var columnDisplaySettingsWithReferenceSourceField = databaseSearchCache.ColumnDisplaySettings
                    .Where(x => !string.IsNullOrWhiteSpace(x.Value.ReferenceSourceFieldName)).ToList();

                if (!columnDisplaySettingsWithReferenceSourceField.Any())
                {
                    return new DatabaseSearchCacheFilter();
                }

                var databaseSearchCacheFilter = new DatabaseSearchCacheFilter();

                // Both control lists are gathered once from the current layout and reused for
                // every column below.
                var ctrl = CompletionSession.Instance.CurrentLayout;

                var completionControls = ControlTools.GetListOfControls<IFieldCompletionControl>(ctrl);
                var contactControls = ControlTools.GetListOfControls<IContactControl>(ctrl);

                foreach (var columnDisplaySetting in columnDisplaySettingsWithReferenceSourceField)
                {
                    var referenceFieldName = columnDisplaySetting.Value.ReferenceSourceFieldName;
                    // A control matches if either its internal field name or its field name equals
                    // the reference name; the first match wins.
                    IFieldCompletionControl control = completionControls.FirstOrDefault(x => 
                                                                x.InternalNameOfField == referenceFieldName 
                                                                || x.FieldName == referenceFieldName);

                    var value = "";
                    if (control != null)
                    {
                        // Value-list rows contribute their key rather than their display text, so
                        // the filter compares against stored keys.
                        if (control.CompletionInternalValue is valreza.CaptureThis.Common.Recognition.IValueRow valueRow)
                        {
                            value = valueRow.Key;
                        }
                        else
                        {
                            // Any other value is turned into a string, and null becomes empty.
                            value = control.CompletionInternalValue?.ToString() ?? ""; // generic
                        }
                    }
                    else
                    {
                        // Only these two reference names fall back to the contact control; any
                        // other unmatched reference leaves the value empty, and that column is
                        // skipped.
                        if (referenceFieldName == "SupplierRefId" || referenceFieldName == "SenderNumber2")
                        {
                            // SingleOrDefault throws if more than one sender contact control is
                            // linked to the field.
                            IContactControl contactControl = contactControls.SingleOrDefault(x =>
                                x.AddressType == valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Sender &&
                                (x.LinkedField.InternalName == referenceFieldName || x.LinkedField.Name == referenceFieldName));

                            if (contactControl != null)
                            {
                                ContactContainer contact = contactControl.GetContactData();

                                switch (referenceFieldName)
                                {
                                    case "SupplierRefId":
                                        value = contact.ExternalNumber;
                                        break;
                                    case "SenderNumber2":
                                        value = contact.ExternalNumber2;
                                        break;
                                }

                                // A single leading 'K' or 'D' is stripped, so "K4711" becomes
                                // "4711"; empty values and values with any other first character
                                // stay unchanged.
                                value = !string.IsNullOrEmpty(value) && (value[0] == 'K' || value[0] == 'D') ? value.Substring(1) : value;
                            }
                        }
                    }

                    // Blank values add no column, so fields that could not be resolved do not
                    // restrict the search.
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        databaseSearchCacheFilter.FilterColumns.Add(new DatabaseSearchCacheFilterColumn
                        {
                            ColumnName = columnDisplaySetting.Key, // table column name
                            Value = value,
                            IncludeNullValueInSearch = columnDisplaySetting.Value.IncludeNullValueInSearch
                        });
                    }
                }

                return databaseSearchCacheFilter;
            }
            else
            {
                return new DatabaseSearchCacheFilter();
            }
        }
    }
}
